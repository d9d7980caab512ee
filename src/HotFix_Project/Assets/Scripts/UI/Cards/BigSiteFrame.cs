/*
 * Shows one large map site from a SiteVO, using status as a combined lock and star value. Refresh
 * treats -1 as locked, with the lock icon, a greyed boss head and the locked background. It treats
 * 0 as open with no stars, and positive values as the number of lit stars. Clicks go to
 * OpenSiteDetailView.
 */
using UnityEngine;
using UnityEngine.UI;

public class BigSite : LittleSite
{
    private Image _heroHead;
    private Image _lockedImage;

    //三颗星星
    private Image _startImage1;
    private Image _startImage2;
    private Image _startImage3;

    //亮星星图片
    Sprite _lightStar;
    //灰星星图片
    Sprite _darkStar;

    public override void InitComponent()
    {
        var components = GetComponent<UIComponents>();

        // Image slots are read by fixed index, so the prefab must list background, head, three
        // stars and the lock in this order.
        _background = components.images[0];
        _heroHead = components.images[1];
        _startImage1 = components.images[2];
        _startImage2 = components.images[3];
        _startImage3 = components.images[4];
        _lockedImage = components.images[5];

        UIEventTrigger.Get(this).onClick = OpenSiteDetailView;
    }

    public override void Refresh(SiteVO vo)
    {
        if (vo == null)
        {
            return;
        }

        _siteVo = vo;

        _lockedImage.gameObject.SetActive(vo.status == -1);
        SetBossIcon(vo.headerImage);
        
        if (vo.status == -1)
        {
            SetBackground("map_site_1_0");
            UIUtils.GreyImage(_heroHead);
        }
        else
        {
            UIUtils.UnGreyImage(_heroHead);
            SetBackground(vo.status == 0 ? "map_site_1_1" : "map_site_1_2");
        }

        SetStar(vo.status);
    }

    public void SetStar(int status)
    {
        // Zero or below hides all three stars; otherwise all are shown and star n is lit when
        // status is at least n, so status 2 gives lit, lit, dark.
        if (status <= 0)
        {
            _startImage1.gameObject.SetActive(false);
            _startImage2.gameObject.SetActive(false);
            _startImage3.gameObject.SetActive(false);
        }
        else
        {
            _startImage1.gameObject.SetActive(true);
            _startImage2.gameObject.SetActive(true);
            _startImage3.gameObject.SetActive(true);

            UIUtils.SetSprite(_startImage1, status < 1 ? "icon_star_0" : "icon_star_1");
            UIUtils.SetSprite(_startImage2, status < 2 ? "icon_star_0" : "icon_star_1");
            UIUtils.SetSprite(_startImage3, status < 3 ? "icon_star_0" : "icon_star_1");
        }
    }

    public void SetBossIcon(string headerImage)
    {
        UIUtils.SetSprite(_heroHead, headerImage);
    }
}
