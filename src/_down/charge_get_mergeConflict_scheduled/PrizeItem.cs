/*
 * Tile for a prize entry. InitComponent caches components by index and hides the season, lock, red
 * point and clock. RefreshPrizeItem binds a PrizeInfoVO, or a locked placeholder when given null.
 * It greys or un-greys the visuals by lock state, shows the clock only for status 0, and sets the
 * tile click to pass the VO to openView.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PrizeItem : CustormComponent
{

    public Text prizeName;
    public Text countDownTime;
    public Image prizeImage;
    public Image seasonImage;
    public Image lockImage;

    public Image redPoint;

    public GameObject clock;

    public System.Action<PrizeInfoVO> openView;

    public PrizeInfoVO _prizeInfoVO;

    protected override void InitComponent()

    {
        prizeName = uiComponents.texts[0];
        countDownTime = uiComponents.texts[1];
        prizeImage = uiComponents.images[0];
        redPoint = uiComponents.images[1];
        seasonImage = uiComponents.images[2];
        lockImage = uiComponents.images[3];

        clock = uiComponents.objs[0];

        seasonImage.gameObject.SetActive(false);
        lockImage.gameObject.SetActive(false);
        redPoint.gameObject.SetActive(false);
        clock.SetActive(false);
    }

    public void RefreshPrizeItem(PrizeInfoVO prizeInfoVO)
    {
        if(prizeInfoVO == null)
        {
            // The placeholder is locked, non-season and at status 1, so its clock stays hidden.
            PrizeInfoVO newVo = new PrizeInfoVO();
            newVo.isLock = true;
            newVo.isSeason = false;
            newVo.status = 1;
            _prizeInfoVO = newVo;

            // Removing ClickTip before adding it keeps a single ClickTip subscription however
            // often a null VO is refreshed, so each click shows one toast from it.
            openView -= ClickTip;
            openView += ClickTip;
        }
        else
        {
            _prizeInfoVO = prizeInfoVO;
        }

        lockImage.gameObject.SetActive(_prizeInfoVO.isLock);
        seasonImage.gameObject.SetActive(_prizeInfoVO.isSeason);

        if (_prizeInfoVO.isLock)
        {
            clock.SetActive(false);
            UIUtils.GreyImage(prizeImage);
            UIUtils.GreyImage(prizeName);
            // Expects the name text's parent to carry an Image, which is greyed along with it.
            UIUtils.GreyImage(prizeName.transform.parent.GetComponent<Image>());
            UIUtils.GreyImage(seasonImage);
        }else
        {
            clock.SetActive(false);
            UIUtils.UnGreyImage(prizeImage);
            UIUtils.UnGreyImage(prizeName);
            UIUtils.UnGreyImage(prizeName.transform.parent.GetComponent<Image>());
            UIUtils.UnGreyImage(seasonImage);
        }

        // This sets the final clock state, overriding the values set in the lock branches above.
        if (_prizeInfoVO.status == 0)
        {
            clock.SetActive(true);
        }
        else
        {
            clock.SetActive(false);
        }

        UIEventTrigger.Get(gameObject).onClick = ClickPrizeItem;

    }

    private void ClickPrizeItem(GameObject go)
    {
        if (openView == null)
            return;
        openView(_prizeInfoVO);
    }

    /// <summary>
    /// Requires a bound VO, and shows the clock whatever status is passed.
    /// </summary>
    public void UpdateStatus(int status)
    {
        _prizeInfoVO.status = status;
        clock.SetActive(true);
    }

    public void UpdateTime()
    {
        clock.SetActive(true);
    }

    public void UpdateCheckInStatus(int outStatus)
    {
		// Only status 0 shows the clock, matching RefreshPrizeItem.
		if (outStatus == 0)
		{
			clock.SetActive(true);
		}
		else
		{
			clock.SetActive(false);
		}
		
    }

    private void ClickTip(PrizeInfoVO prizeInfoVO)
    {
        Toast.Show(APIGame.LOC_TEXT("HERO_DETAIL_VIEW_003"), 2f, UITextStyleType.TIP_01);
    }
}
