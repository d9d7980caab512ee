/*
 * Drives one site panel of the basic-teaching screen. Init binds the button, fills localized
 * labels, attaches a hero card and caches every child graphic. SetSite then reads the actor's
 * status for the given site: it greys or restores the panel, toggles the marker in images[0], and
 * either shows the site's first award or hides it. Click reads the status again and either shows
 * an alert or starts combat for the site. Init must run before SetSite, and SetSite before any
 * click, because both later steps use the cached components and the stored site.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicTeachingSubView : MonoBehaviour {

    private UIComponents uiComponents;

    private Site site;

    private AwardHeroCard heroCard;

    private MaskableGraphic[] imgs;

    public void Init()
    {
        uiComponents = GetComponent<UIComponents>();
        // A click goes to Click, which works on whatever site the last SetSite call stored.
        UIEventTrigger.Get(uiComponents.buttons[0]).onClick = Click;
        uiComponents.texts[3].text = DataHelper.GetLocalTexts()["BASIC_TEACHING_001"].text;
        uiComponents.texts[2].text = DataHelper.GetLocalTexts()["BASIC_TEACHING_002"].text;
        uiComponents.texts[1].text = DataHelper.GetLocalTexts()["BASIC_TEACHING_003"].text;
        (uiComponents.texts[4] as IconText).SetStyle(UITextStyleType.STROKE_AND_SHADOW3);
        (uiComponents.texts[4] as IconText).updateCallBack += TextUpdate;

        heroCard = uiComponents.objs[3].AddComponent<AwardHeroCard>();
        heroCard.Initialize();

        // Passing true also collects inactive children, so SetGrey reaches graphics that are
        // hidden now; graphics created after this call are not in the array.
        imgs = GetComponentsInChildren<MaskableGraphic>(true);
    }

    /// <summary>
    /// Runs through the IconText update callback and gives each inline icon the material of
    /// images[0]. It also turns off raycastTarget so the icons take no pointer raycasts.
    /// </summary>
    private void TextUpdate()
    {
        var images = (uiComponents.texts[4] as IconText).GetImages();

        for (int i = 0; i < images.Count; i++)
        {
            images[i].material = uiComponents.images[0].material;
            images[i].raycastTarget = false;
        }
    }

    /// <param name="_b">true灰色 false 正常色</param>
    private void SetGrey(bool _b)
    {
        // Every cached graphic is greyed or restored through UIUtils, with no per-graphic
        // exceptions.
        if (_b)
        {
            for (int i = 0; i < imgs.Length; i++)
            {
                UIUtils.GreyImage(imgs[i]);
            }
        }
        else
        {
            for (int i = 0; i < imgs.Length; i++)
            {
                UIUtils.UnGreyImage(imgs[i]);
            }
        }

    }

    /// <summary>
    /// Returns true only for the open status; BasicTeachingView uses this to learn whether any of
    /// its sites can still be played.
    /// </summary>
    public bool SetSite(Site _site)
    {
        this.site = _site;

        uiComponents.texts[0].text = site.name;
        // status
        int _status = GameData.actor.GetActorSiteStatus(site.id);
       
        //默认未开启
        if (_status == GameConstant.SITE_STATUS_NOT_OPEN)
        {
            // A site that is not open is greyed with its marker hidden, but its reward is still
            // shown as a preview.
            this.SetGrey(true);
            uiComponents.images[0].gameObject.SetActive(false);
            ShowReward();
            return false;
        }
        else if (_status == GameConstant.SITE_STATUS_OPEN)
        {
            this.SetGrey(false);
            uiComponents.images[0].gameObject.SetActive(true);
            ShowReward();
            return true;
        }
        //已通关
        else
        {
            // Any status other than not-open or open is treated as cleared: the panel is in
            // colour, the marker and the reward are hidden, and objs[0] is shown instead.
            this.SetGrey(false);
            uiComponents.images[0].gameObject.SetActive(false);
            HideReward();
            return false;
        }
    }

    private void ShowReward()
    {
        uiComponents.objs[0].SetActive(false);
        uiComponents.objs[1].SetActive(true);

        // Only the first award is used, so GetSiteAward must return at least one entry.
        Award _award = site.GetSiteAward()[0];

        //hero
        if (_award.targetType == 1)
        {
            uiComponents.objs[3].SetActive(true);
            uiComponents.objs[2].SetActive(false);

            StaticalCardVO _cardVo = StaticalCardVO.Initialize(_award);
            heroCard.UpdatePrafabPlus(_cardVo);
        }
        else
        {
            uiComponents.objs[3].SetActive(false);
            uiComponents.objs[2].SetActive(true);

            // Only targetId 91 and 92 change the style; any other id keeps the style set last,
            // which is STROKE_AND_SHADOW3 from Init when no earlier call changed it.
            if (_award.targetId == 91)
            {
                (uiComponents.texts[4] as IconText).SetStyle(UITextStyleType.STROKE_AND_SHADOW2);
            }
            else if (_award.targetId == 92)
            {
                (uiComponents.texts[4] as IconText).SetStyle(UITextStyleType.STROKE_AND_SHADOW3);
            }

            // $<1> becomes the resource's tiny icon and $<2> the amount, so an amount of 50 reads
            // as the icon followed by "x 50" at size 34.
            uiComponents.texts[4].text = StringUtils.fmt("<img src=$<1> scale=1 /><size=34> x $<2></size>", _award.resource.tinyIcon, _award.amount);
            
        }
		        
    }

    private void HideReward()
    {
        uiComponents.objs[0].SetActive(true);
        uiComponents.objs[1].SetActive(false);
    }

    
    /// <summary>
    /// Reads the status again instead of reusing SetSite's result, so the click acts on the current
    /// status.
    /// </summary>
    private void Click(GameObject go)
    {
        int _status = GameData.actor.GetActorSiteStatus(site.id);
        if (_status == GameConstant.SITE_STATUS_NOT_OPEN)
        {
            TipContent tipContent = TipContent.CreateAlertTip(DataHelper.GetLocalTexts()["BASIC_TEACHING_005"].text, DataHelper.GetLocalTexts()["BASIC_TEACHING_006"].text);
            SmallWindowView.Show(tipContent);
            Log.Debug("not open!");
        }
        else
        {
            GameUtil.StartCombat(site.id);
        }
    }
}
