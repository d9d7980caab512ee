/*
 * Map marker for a site. It hides itself once the site's status is positive and otherwise shows a
 * background and section number chosen by status. Clicks on visible markers go through
 * OpenSiteDetailView, which forwards to ClickCallback or shows a toast for negative statuses.
 */
using UnityEngine;
using UnityEngine.UI;

public class LittleSite : MonoBehaviour
{
	private Text _numText;
	protected Image _background;
	
	protected SiteVO _siteVo;
	
	public System.Action<GameObject, SiteVO> ClickCallback;
	
	public virtual void InitComponent()
	{
		UIComponents uiComponents = GetComponent<UIComponents>();
		_numText = uiComponents.texts[0];
		_background = uiComponents.images[0];
	}
	
	protected void OpenSiteDetailView(GameObject go)
	{
        // A status of 0 or above opens the details; a negative status shows a localized toast for
        // two seconds instead.
        if (_siteVo.status >= 0)
        {
		   ClickCallback(go, _siteVo);
        }
        else
        {
            Toast.Show(APIGame.LOC_TEXT("SITE_TEXT_09") ,2f, UITextStyleType.TIP_01);
        }
		    
	}
	
	public virtual void Refresh(SiteVO vo)
	{
		if(vo == null) return;
		_siteVo = vo;
		// A positive status hides the marker and removes its click handler. Statuses 0 and -1 set
		// their own sprite and number, and any other negative status keeps the previous visuals
		// but still gets the handler.
		if(_siteVo.status > 0)
		{
			gameObject.SetActive(false);
			UIEventTrigger.Get(this).onClick = null;
		}
		else
		{
			gameObject.SetActive(true);
			if(_siteVo.status == 0)
			{
				SetBackground("map_site_2_1");
				SetSection(vo.sn);
				
			}
			else if(_siteVo.status == -1)
			{
				SetBackground("map_site_2_0");
				SetSection(-1);
			}
			UIEventTrigger.Get(this).onClick = OpenSiteDetailView;
		}
	}
	
	protected virtual void SetBackground(string imageName)
	{
		UIUtils.SetSprite(_background, imageName);
	}
	
	public void SetSection(int number = -1)
	{
		// A zero or negative number hides the text, which is why the default of -1 means no
		// section is shown.
		_numText.gameObject.SetActive(number > 0);
		if(number > 0)
			_numText.text = number.ToString();
	}
	
}
