/// <summary>
/// Shows the end-of-season reward dialog with two chests, one for the season rank reward and one
/// for the group reward, each described by a LadderAwardVO passed in through RefreshData. Init gets
/// the ladder view model and binds the widgets by fixed index. RefreshData then stores both awards
/// and refreshes the captions, the chest animations and the tip texts. A chest counts as unopened
/// while its awardVo is non-null. Clicking its background sends the matching open request, and the
/// success callback clears awardVo, plays the opened animation, hides the tip and closes the dialog
/// through the base class.
/// </summary>
public class LadderSeasonChestView : MiddleDialog
{
    public const string UI_RES_NAME = "LadderSeasonChestPanel";

    private UnityEngine.UI.Text _titleText;
    private UIButton _infoButton;
    private UnityEngine.UI.Image _backgroundImage;
    private UnityEngine.UI.Image _groupBackgroundImage;
    private LadderActivatedViewModel _viewModel;
    protected ChestAnimation _chestAnimation;
    protected ChestAnimation _groupChestAnimation;
    private UIText _seasonChestName;
    private UIText _seasonTipText;
    private UIText _groupChestName;
    private UIText _groupChestTipText;

    private UnityEngine.GameObject _seasonRawImage;
    private UnityEngine.GameObject _groupRawImage;

    /// <summary>
    /// Assigned from the second tuple item in RefreshData. A null awardVo marks the season chest as
    /// having nothing left to open, and UpdateBottomText, UpdateAward and the click handler all
    /// branch on that; groupAwardVo plays the same role for the group chest.
    /// </summary>
    public LadderAwardVO seasonAwardVo;
    public LadderAwardVO groupAwardVo;

    public LadderSeasonChestView()
    {
    }

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.ladderActivatedViewModel;
        InitCompnent();
        InitStaticalLabel();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Expects a three-item tuple whose second and third items are the season and group awards;
        // the first item is not read here. Any other data type makes tuple null, and the next line
        // throws.
        var tuple = data as Tuple<int, LadderAwardVO, LadderAwardVO>;
        seasonAwardVo = tuple.Second;
        groupAwardVo = tuple.Third;
        // Both award fields must be assigned before these calls, since all three updates read
        // seasonAwardVo and groupAwardVo.
        UpdateTitleText(seasonAwardVo.chestName);
        UpdateAward();
        UpdateBottomText();
    }

    /// <summary>
    /// Widgets are taken by position from the prefab's uiComponents lists, so reordering them in
    /// the prefab swaps which field gets which widget. In objs, entries 0 and 2 host the
    /// ChestAnimation components and entries 1 and 3 hold the graphics that UpdateAward tints.
    /// </summary>
    protected void InitCompnent()
    {
        _infoButton = uiComponents.buttons[0] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _seasonTipText = uiComponents.texts[1] as UIText;
        _seasonChestName = uiComponents.texts[2] as UIText;
        _groupChestName = uiComponents.texts[3] as UIText;
        _groupChestTipText = uiComponents.texts[4] as UIText;
        _backgroundImage = uiComponents.images[0];
        _groupBackgroundImage = uiComponents.images[1];
        // Each added ChestAnimation is initialized right away, before UpdateAward calls
        // UpdateAnimation on it.
        _chestAnimation = uiComponents.objs[0].AddComponent<ChestAnimation>();
        _chestAnimation.Initialize();
        _groupChestAnimation = uiComponents.objs[2].AddComponent<ChestAnimation>();
        _groupChestAnimation.Initialize();
        _seasonRawImage = uiComponents.objs[1];
        _groupRawImage = uiComponents.objs[3];
    }

    protected void UpdateTitleText(string chestName)
    {
        _titleText.text = APIGame.LOC_TEXT("SEASON_ENDED_REWARD");
        _seasonChestName.text = APIGame.LOC_TEXT("SEASON_ENDED_REWARD_RANK");
        _groupChestName.text = APIGame.LOC_TEXT("SEASON_ENDED_REWARD_GROUP");
    }

    /// <summary>
    /// Shows each chest's tip only while its award is unopened. It runs again after a successful
    /// open, so that chest's tip disappears once awardVo is cleared.
    /// </summary>
    void UpdateBottomText()
    {
        if (seasonAwardVo.awardVo == null)
        {
            _seasonTipText.gameObject.SetActive(false);
        }
        else
        {
            _seasonTipText.gameObject.SetActive(true);
        }

        if (groupAwardVo.awardVo == null)
        {
            _groupChestTipText.gameObject.SetActive(false);
        }
        else
        {
            _groupChestTipText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Loads each chest's animation by name and picks its state in the callback passed to
    /// UpdateAnimation. An unopened award plays unlocked and restores colour on the
    /// MaskableGraphics under the matching raw-image object; a null award plays idle and darkens
    /// them.
    /// </summary>
    protected virtual void UpdateAward()
    {
        _chestAnimation.UpdateAnimation(seasonAwardVo.chestAnimationName, () =>
        {
            // By default Unity's GetComponentsInChildren also returns components on the object
            // itself and skips inactive children.
            var maskableGraphics = _seasonRawImage.GetComponentsInChildren<UnityEngine.UI.MaskableGraphic>();
            if (seasonAwardVo.awardVo != null)
            {
                _chestAnimation.PlayAnimation(ChestState.unlocked);
                for (int i = 0; i < maskableGraphics.Length; i++)
                {
                    UIUtils.UnGreyImage(maskableGraphics[i]);
                }
            }
            else
            {
                _chestAnimation.PlayAnimation(ChestState.idle);
                for (int i = 0; i < maskableGraphics.Length; i++)
                {
                    UIUtils.DarkImage(maskableGraphics[i]);
                }
            }
        });

        _groupChestAnimation.UpdateAnimation(groupAwardVo.chestAnimationName, () =>
        {
            var maskableGraphics = _groupRawImage.GetComponentsInChildren<UnityEngine.UI.MaskableGraphic>();
            if (groupAwardVo.awardVo != null)
            {
                _groupChestAnimation.PlayAnimation(ChestState.unlocked);
                for (int i = 0; i < maskableGraphics.Length; i++)
                {
                    UIUtils.UnGreyImage(maskableGraphics[i]);
                }
            }
            else
            {
                _groupChestAnimation.PlayAnimation(ChestState.idle);
                for (int i = 0; i < maskableGraphics.Length; i++)
                {
                    UIUtils.DarkImage(maskableGraphics[i]);
                }
            }
        });
    }

    /// <summary>
    /// Both tips share one localization key; only their visibility differs, and UpdateBottomText
    /// sets it.
    /// </summary>
    protected void InitStaticalLabel()
    {
        _seasonTipText.text = APIGame.LOC_TEXT("LADDER_TEXT_48");
        _groupChestTipText.text = APIGame.LOC_TEXT("LADDER_TEXT_48");
    }

    private void OnBackgroundImageClick(UnityEngine.GameObject go)
    {
        // Once the season chest is opened, awardVo is null, so later taps send no further request.
        if (seasonAwardVo.awardVo == null) return;
        // All state changes happen inside the callback given to the request, so the chest stays
        // unopened here until that callback runs.
        _viewModel.SendOpenSeasonChestRequest(() =>
        {
            seasonAwardVo.awardVo = null;
            _chestAnimation.PlayAnimation(ChestState.opened);
            UpdateBottomText();
            CheckClose();
        });
    }

    private void OnGroupBackgroundImageClick(UnityEngine.GameObject obj)
    {
        if (groupAwardVo.awardVo == null) return;
        _viewModel.OpenPvpLadderGroupChest(() =>
        {
            groupAwardVo.awardVo = null;
            _groupChestAnimation.PlayAnimation(ChestState.opened);
            UpdateBottomText();
            CheckClose();
        });
    }

    private void CheckClose()
    {
        // Goes to the base implementation directly, because this class's own Close override has an
        // empty body.
        base.Close();
    }

    /// <summary>
    /// Handlers are assigned rather than added, so each call replaces any earlier onClick, and
    /// RemoveListener clears them by setting null.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_backgroundImage).onClick = OnBackgroundImageClick;
        UIEventTrigger.Get(_groupBackgroundImage).onClick = OnGroupBackgroundImageClick;
        UIEventTrigger.Get(_infoButton).onClick = OnInfoButtonClose;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_backgroundImage).onClick = null;
        UIEventTrigger.Get(_groupBackgroundImage).onClick = null;
        UIEventTrigger.Get(_infoButton).onClick = null;
    }

    private void OnCloseButton(UnityEngine.GameObject obj)
    {
        APIGame.viewManager.HideView<LadderSeasonChestView>();
    }

    private void OnInfoButtonClose(UnityEngine.GameObject obj)
    {
        // Sends the group-reward rules text to CheckInModule's rule popup event; the dialog stays
        // open.
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_NO_LADDER_GROUP_REWARD"));
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
    }

    /// <summary>
    /// Calls to this overload have no effect on the dialog; only CheckClose closes it, after a
    /// chest opens.
    /// </summary>
    public override void Close(UnityEngine.GameObject closeBtnGo = null)
    {
    }
}
