/*
 * Shows one hero slot in the expedition formation panel: a head image and a border image when a
 * hero card is assigned, both hidden when it is not. InitComponent must run before UpdateItem,
 * because UpdateItem reads the image references it caches.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionFormationHeroItem : MonoBehaviour
{
	private UIButton _addButton;
	private Image _headImage;
	private Image _boardImage;
	private UIComponents _uiComponents;

	public HeroCardVO heroCardVo { get; set; }

	public void InitComponent()
	{
		_uiComponents = this.GetComponent<UIComponents>();
		_headImage = _uiComponents.images[0];
		_boardImage = _uiComponents.images[1];
		_addButton = _uiComponents.buttons[0] as UIButton;
		UIEventTrigger.Get(_addButton).onClick = OnAddButtonClick;
	}

	public void UpdateItem(HeroCardVO heroCard)
	{
		heroCardVo = heroCard;
		// Passing null clears the slot. The formation view does this for every slot index beyond
		// the number of heroes chosen so far.
		if (heroCardVo != null)
		{
			_headImage.gameObject.SetActive(true);
			_boardImage.gameObject.SetActive(true);
			heroCardVo.SetIcon(_headImage);
			UIUtils.SetSprite(_boardImage, heroCardVo.borderImage, null);
		}else
		{
			_headImage.gameObject.SetActive(false);
			_boardImage.gameObject.SetActive(false);
		}
	}

	public void OnAddButtonClick(GameObject obj)
	{
		// The add button only reacts on an empty slot, where it shows a hint toast. Filled slots
		// are handled by the formation view's own click handler.
		if (heroCardVo == null)
		{
			Toast.Show(APIGame.LOC_TEXT("EXPEDITION_VIEW_025"), 0.8f, UITextStyleType.TOAST_TIPS);
		}
	}
}
