/*
 * Shows one story site in a modal dialog: its stage number, a row of stars, the site's awards, and
 * buttons to challenge, view the star rules or close. RefreshData takes a site id, has the story
 * view model select that site and keeps the returned detail. OnEnter fills the stage label, status
 * and award cards from that detail, so RefreshData must run first. Challenge closes the dialog and
 * sends the formation module's show event with the view model's formation data, while info sends
 * the combat module's star-rules event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StorySiteInfoView : MiddleDialog
{
    public const string UI_RES_NAME = "StorySiteInfoPanel";

    private UIButton _challengeButton;
    private UIButton _closeButton;
    private UIButton _infoButton;
    private UIText _challengeText;
    private UIText _stageText;
    private UIText _prizeText;
    private UIText _gotPrizeText;
    private IconText _conditionText;
    private GameObject _awardLayout;
    private GameObject _starLayout;
    private GameObject _awardObj;
    private GameObject _completedObj;
    private GameObject _clickInfoBG;
    private GameObject _awardCardObj;
    private GameObject _conditionVerticalLayout;
    private Image _star1;
    private Image _star2;
    private Image _star3;

    /// <summary>
    /// Set by RefreshData and read by OnEnter and both refresh helpers.
    /// </summary>
    private SiteDetailVO _siteDetail;
    private StoryViewModel _viewModel;
    private AwardHeroCard _awardCard;

    public override void Init()
    {
        base.Init();

        // Assigned after base.Init, so this view type is the one the dialog keeps.
        viewParams.viewType = ViewType.MODAL_DIALOG_MIDDLE;
        InitComponent();
        _challengeText.text = APIGame.LOC_TEXT("BUTTON_016");
        _prizeText.text = APIGame.LOC_TEXT("SITE_TEXT_19");
        _gotPrizeText.text = APIGame.LOC_TEXT("SITE_TEXT_21");

        _viewModel = APIGame.viewModelManager.storyViewModel;

        // The card is added to the prefab's card object once here. RefreshAward reuses it for the
        // first award and takes pool copies of it for the rest.
        _awardCard = _awardCardObj.AddComponent<AwardHeroCard>();
        _awardCard.Initialize();
    }

    private void InitComponent()
    {
        _challengeButton = uiComponents.buttons[0] as UIButton;
        _infoButton = uiComponents.buttons[1] as UIButton;
        _closeButton = uiComponents.buttons[2] as UIButton;

        _challengeText = uiComponents.texts[0] as UIText;
        _stageText = uiComponents.texts[1] as UIText;
        _gotPrizeText = uiComponents.texts[2] as UIText;
        _conditionText = uiComponents.texts[3] as IconText;
        _prizeText = uiComponents.texts[4] as UIText;

        _awardObj = uiComponents.objs[0];
        _completedObj = uiComponents.objs[1];
        _clickInfoBG = uiComponents.objs[2];
        _conditionVerticalLayout = uiComponents.objs[3];
        _awardLayout = uiComponents.objs[4];
        _awardCardObj = uiComponents.objs[5];
        _starLayout = uiComponents.objs[6];

        _star1 = uiComponents.images[0];
        _star2 = uiComponents.images[1];
        _star3 = uiComponents.images[2];
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // data must be a boxed int, because the cast throws for any other type.
        _siteDetail = _viewModel.ChangeSelectedSiteInfo((int)data);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // For chapter 3, site 5 this produces the localized prefix followed by " 3-5".
        _stageText.text = APIGame.LOC_TEXT("SITE_TEXT_20") + " " + _siteDetail.chapterSN + "-" + _siteDetail.siteSN;
        RefreshSiteStatus();
        RefreshAward();
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
    }

    #region Listener
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;

        UIEventTrigger.Get(_challengeButton).onClick = OnClickChallengeButton;

        UIEventTrigger.Get(_infoButton).onClick = OnClickInfoButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_challengeButton).onClick = null;
    }

    private void OnClickChallengeButton(GameObject go)
    {
        OpenFormationView();
    }
    #endregion

    #region Method
    private void RefreshSiteStatus()
    {
        var status = _siteDetail.status;
        // A status of 0 shows the award panel, and any other value shows the completed mark.
        if (status == 0)
        {
            _awardObj.SetActive(true);
            _completedObj.SetActive(false);
        }
        else
        {
            _awardObj.SetActive(false);
            _completedObj.SetActive(true);
        }

        // Star n is lit when status is at least n. For example, status 2 lights the first two
        // stars and leaves the third gray, and status 3 or more lights all three.
        UIUtils.SetSprite(_star1, status <= 0 ? "site_big_star_gray" : "site_big_star");
        UIUtils.SetSprite(_star2, status <= 1 ? "site_big_star_gray" : "site_big_star");
        UIUtils.SetSprite(_star3, status <= 2 ? "site_big_star_gray" : "site_big_star");
    }

    private void RefreshAward()
    {
        List<Award> aList = _siteDetail.awards;
        // With no awards the card is hidden and the method returns before any cards are built.
        if (aList == null || aList.Count == 0)
        {
            _awardCardObj.SetActive(false);
            return;
        }

        GameObjectPool.ClearObject(_awardCard.gameObject);
        for (var i = 0; i < aList.Count; i++)
        {
            // The first award reuses the existing card. Each later award gets a pool copy, which
            // is parented under the award layout and initialized before it is filled.
            if (i == 0)
            {
                var vo = StaticalCardVO.Initialize(aList[i]);
                _awardCard.UpdateAwardPrefab(vo,0.7f);
                // Each lambda captures the vo declared inside its own loop pass, so every card
                // shows the tip for its own award name.
                UIEventTrigger.Get(_awardCard).onClick = (go) =>
                {
                    TipsManager.TipsData tipsData = new TipsManager.TipsData();
                    tipsData.trigger = go;
                    tipsData.direction = TipsDirection.VERTICAL;
                    tipsData.data = vo.name;
                    APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
                };
            }
            else
            {
                GameObject obj = GameObjectPool.GetObject(_awardCard.gameObject).obj;
                AwardHeroCard awardHeroCard = obj.GetComponent<AwardHeroCard>();
                // Passing false keeps the copy's local position, rotation and scale relative to
                // the new parent rather than keeping its world placement.
                awardHeroCard.transform.SetParent(_awardLayout.transform, false);
                awardHeroCard.Initialize();
                var vo = StaticalCardVO.Initialize(aList[i]);
                awardHeroCard.UpdateAwardPrefab(vo,0.7f);
                UIEventTrigger.Get(awardHeroCard).onClick = (go) =>
                {
                    TipsManager.TipsData tipsData = new TipsManager.TipsData();
                    tipsData.trigger = go;
                    tipsData.direction = TipsDirection.VERTICAL;
                    tipsData.data = vo.name;
                    APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
                };
            }
        }
    }

    private void OpenFormationView()
    {
        // The dialog closes first, and then the formation data is read from the view model and
        // sent to the formation module.
        Close(null);
        FormationVO formationVo = _viewModel.GetFormationVo();
        APIGame.moduleManager.DispaterEventToModule("FormationModule",
            "FormationModule_show", formationVo);
    }

    private void OnClickInfoButton(GameObject go)
    {
        APIGame.moduleManager.DispaterEventToModule("CombatModule",
            "CombatModule_StarElucidation_show", null);
    }

    #endregion
}
