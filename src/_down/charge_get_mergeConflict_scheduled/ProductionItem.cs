/*
 * List entry describing where a production comes from. RefreshProductionItem switches between two
 * layouts. The story layout embeds a BigSite with its click handler cleared and shows the site
 * name, a chapter-site label and a lock image. The other layout shows an avenue image and
 * description. Clicks on the entry pass the ProductionVO to ClickProductionItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductionItem : CustormComponent
{
	private Text _chapterText;
	private Text _siteName;
	private Text _challengeText;
	private Text _challengeNumText;
	private Text _advenueText;
	
	private Image _advenueImage;
	private Image _lockedImage;
	
	private GameObject _storyObj;
	private GameObject _otherObj;
	
	private BigSite _siteItem;
	
	private ProductionVO _productionVO;
	
	public System.Action<ProductionVO> ClickProductionItem;
	
	protected override void InitComponent()
	{
		_chapterText = uiComponents.texts[0];
		_siteName = uiComponents.texts[1];
		_challengeText = uiComponents.texts[2];
		_challengeNumText = uiComponents.texts[3];
		_advenueText = uiComponents.texts[4];
		
		_advenueImage = uiComponents.images[0];
		_lockedImage = uiComponents.images[1];
		
		_storyObj = uiComponents.objs[0];
		_otherObj = uiComponents.objs[1];
		
		_siteItem = uiComponents.objs[2].AddComponent<BigSite>();
	}
	
	public void RefreshProductionItem(ProductionVO vo)
	{
		_productionVO = vo;
		
		_storyObj.SetActive(vo.isFromStory);
		_otherObj.SetActive(!vo.isFromStory);

		UIEventTriggerInScrollRect.Get(this).onClick = OnClickProductionItem;
		
		if(vo.isFromStory)
		{
			// Initialized on each story refresh, before Refresh, so the BigSite's references exist
			// when it is filled.
			_siteItem.InitComponent();
			_siteItem.Refresh(vo.siteVO);
			// Clears any click handler set on the site, so the entry-level handler installed above
			// is the one in effect.
			UIEventTrigger.Get(_siteItem).onClick = null;
			
			_siteName.text = vo.siteName;
			_challengeText.gameObject.SetActive(false);
			_challengeNumText.gameObject.SetActive(false);
			_challengeText.text = APIGame.LOC_TEXT("HERO_PRODUCTION_003");
			
			// Only status -1 shows the lock image.
			if(vo.siteVO.status == -1)
			{
				_lockedImage.gameObject.SetActive(true);
			}
			else
			{
				_lockedImage.gameObject.SetActive(false);
			}
			
			// Builds the localized label followed by chapter-site; for example, chapterSN 2 and
			// siteSN 5 give "<label> 2-5".
			_chapterText.text = APIGame.LOC_TEXT("SITE_TEXT_14") + " " + vo.siteDetailVo.chapterSN + "-" + vo.siteDetailVo.siteSN;
		}
		else
		{
			UIUtils.SetSprite(_advenueImage, vo.avenueImage);
			_advenueText.text = vo.avenuedescribe;
		}	
	}
	
	private void OnClickProductionItem(GameObject go)
	{
		ClickProductionItem(_productionVO);
	}
}
