/*
 * Drives the endless war screen: a horizontal scroll list of degree boxes built from the model,
 * plus the selected chapter's bosses, chest animation and battle, claim and mop-up buttons. Init
 * binds the panel's components and subscribes Refresh to the model's ChangeHandler. Refresh
 * rebuilds the degree list, then a short coroutine picks the model's default chapter. Every
 * selection, whether default, clicked or stepped with the arrow buttons, goes through
 * MoveDegreeItem and ChangeSelectedChapter, which redraw everything from _selectedChapterVo. A
 * degree's box is found at content child index sn - 1, and _IsMopUping blocks the back key while a
 * mop-up request is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using superFunction;
using superTween;

/// <summary>
/// Full-screen modal view whose state lives in the shared endlessWarModel; this class only renders
/// it and forwards player actions to it.
/// </summary>
public class EndlessWarMainView : FullScreenWindowView
{
    public const string UI_RES_NAME = "EndlessWarMainPanel";

    private EndlessWarModel _viewModel;
    private UIText _claimBtnText;
    private UIText _battleBtnText;

    private UIText _difficultyText;

    private UIText _describeText;

    private UIText _moppingUpText;

    private Image _passImage;

    private RawImage _chestImage;

    private GameObject _degreeItem;

    private GameObject _bossList;

    private GameObject _bossItem;

    private ScrollRect _degreeScrollRect;

    private RectTransform _viewport;

    private RectTransform _content;

    private Button _rightBtn;

    private Button _leftBtn;

    private Button _claimBtn;

    private Button _battleBtn;

    private Button _moppingUpBtn;

    private UIButton _memberShipButton;

    private float _nowIndex = 0;

    private float _pages = 0;

    private float _targetPos = 0;

    private float _degreeScrollRectWidth = 0;

    private float _scrollContentWidth = 0;

    /// <summary>
    /// Currently selected degree. It stays null until the first default selection finishes;
    /// MoveDegreeItem reads it as the previous selection to shrink.
    /// </summary>
    private DegreeVO _selectedDegreeVO;

    private FormationVO _selectedFormationVO;

    /// <summary>
    /// Chapter data for the selected degree, set only by ChangeSelectedChapter and read by every
    /// button, chest and boss update and click handler.
    /// </summary>
    private EndlessChapterVO _selectedChapterVo;

    private GameObject _cameraItem;

    private GameObject _boxLight;

    private ChestAnimation _chestAnimation;

    /// <summary>
    /// Name of the animation currently loaded into _chestAnimation. It is compared to avoid
    /// reloading the same animation and is also sent with chest open requests.
    /// </summary>
    private string _chestAnimationName;

    private Image _battleRedPoint;
    private Image _claimRedPoint;
    public bool _LockX = false;

    public bool _LockY = true;

    /// <summary>
    /// Duration in seconds of the content tween that centers a degree box.
    /// </summary>
    public float _AnimTime = 0.15f;

    private Vector3 _centerPosition;

    public bool _Snap = false;

    /// <summary>
    /// Set when a mop-up request is sent and cleared in its completion callback; OnBackKeyHandler
    /// ignores the back key while it is true.
    /// </summary>
    private bool _IsMopUping = false;

    // ------------------------- Overwrite Methods -------------------------
    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        _viewModel = APIGame.viewModelManager.endlessWarModel;
        InitCompnent();
        InitStaticalLabels();
        // This is the view's only path to rebuilding the degree list and reselecting a chapter, so
        // it runs every time the model signals a change.
        _viewModel.ChangeHandler += Refresh;

        //change the title to EndlessWar.
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, (stackTopView) =>
        {
            // The header text changes only when this view becomes the top of the view stack.
            if (stackTopView as BaseView == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("HEADER_TEXT_005"));
            }
        });

        // The bool carried by this event drives MembershipPurchaseCancel, which greys the
        // membership button and disables mop-up while it is true.
        superFunction.SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT", MembershipPurchaseCancel);
    }

    //inits
    public override void OnEnter()
    {
        base.OnEnter();
        // Reset on entry, so a mop-up flag left over from an earlier visit cannot keep blocking
        // the back key.
        _IsMopUping = false;
    }
    public override void Show()
    {
        base.Show();
        // The membership button is hidden for players who already hold the ENDLESS_RAID
        // membership; OnMembershipChange repeats this check.
        if (GameUtil.CheckMemberShip(MembershipParams.ENDLESS_RAID))
        {
            _memberShipButton.gameObject.SetActive(false);
        }
        else
        {
            _memberShipButton.gameObject.SetActive(true);
        }
    }

    // -------------------------  private Methods -------------------------


    //1. InitCompnent
    private void InitCompnent()
    {
        //1.1 compnents
        _difficultyText = uiComponents.texts[0] as UIText;
        // These bindings are by index into uiComponents, so they must follow the order in which
        // the panel lists its elements.
        _describeText = uiComponents.texts[1] as UIText;

        _battleBtnText = uiComponents.texts[2] as UIText;
        _claimBtnText = uiComponents.texts[3] as UIText;
        _moppingUpText = uiComponents.texts[4] as UIText;

        _passImage = uiComponents.images[1];
        _chestImage = uiComponents.objs[5].GetComponent<RawImage>();
        _bossList = uiComponents.objs[0];
        _bossItem = uiComponents.objs[1];
        _degreeItem = uiComponents.objs[2];
        _battleBtn = uiComponents.buttons[0];
        _claimBtn = uiComponents.buttons[1];
        // Stays hidden until UpdateClaimBtn finds a claimable chest.
        _claimBtn.gameObject.SetActive(false);
        _leftBtn = uiComponents.buttons[2];
        _rightBtn = uiComponents.buttons[3];
        _moppingUpBtn = uiComponents.buttons[4];
        _memberShipButton = uiComponents.buttons[5] as UIButton;
        _degreeScrollRect = uiComponents.scrollRects[0];

        _viewport = _degreeScrollRect.viewport;
        _content = _degreeScrollRect.content;
        _boxLight = uiComponents.objs[6];
        // Only UpdateChestShowAnimation turns the light on, and only for an unlocked chest.
        _boxLight.SetActive(false);
        _cameraItem = uiComponents.objs[3];

        // The chest animator is added at runtime and initialised here, before any UpdateAnimation
        // or PlayAnimation call.
        _chestAnimation = _cameraItem.AddComponent<ChestAnimation>();
        _chestAnimation.Initialize();

        _claimRedPoint = uiComponents.images[3];
        _claimRedPoint.gameObject.SetActive(false);
        _battleRedPoint = uiComponents.images[4];
        _battleRedPoint.gameObject.SetActive(false);
    }
    //1.2 set static labels
    private void InitStaticalLabels()
    {
        _battleBtnText.text = APIGame.LOC_TEXT("BUTTON_003");
        _claimBtnText.text = APIGame.LOC_TEXT("BUTTON_015");
        _moppingUpText.text = APIGame.LOC_TEXT("BUTTON_040");
    }

    //Refresh
    private void Refresh()
    {
        //1. update scoll rect
        UpdateDegreeList();

        //2. select default card (pass card)
        StartCoroutine(SelectDefaultChapter());

        //4. check new chapter
        _viewModel.CheckNewChapterHadOpened();
        // The second guide event is deferred with NextFrameCall, so it fires a frame after this
        // dispatch and after the list rebuild.
        SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakFinishEventName", 8);
        Action a = delegate
        {
            SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 13);
        };
        SuperTween.Instance.NextFrameCall(a);
    }

    public void UpdatePassChapterTagImage()
    {
        // The pass tag is visible only when a chapter is selected and its chapterStatus is 1 or
        // more.
        _passImage.gameObject.SetActive(_selectedChapterVo != null && _selectedChapterVo.chapterStatus >= 1);
    }

    private void UpdateDifficultyText(string degree)
    {
        _difficultyText.text = APIGame.LOC_TEXT("ENDLESSWAR_TEXT_01") + " " + degree;
    }

    //update the boss list of the selected chapter
    private void UpdateBossList()
    {
        // Existing children are reused by index, and _bossItem is instantiated only when they run
        // out. For example, with 3 bosses and 5 children, children 0 to 2 are filled and 3 to 4
        // are hidden.
        if (_selectedChapterVo.bosses != null)
        {
            List<BossVO> bosses = _selectedChapterVo.bosses;
            int count = _bossList.transform.childCount;
            int i = 0;
            foreach (BossVO bossVO in bosses)
            {
                GameObject go = i < count ? _bossList.transform.GetChild(i).gameObject : Instantiate(_bossItem, _bossList.transform, false).gameObject;
                BossCard bossCard = go.GetComponent<BossCard>();
                if (bossCard == null)
                    bossCard = go.AddComponent<BossCard>();
                bossCard.Initialize();
                bossCard.UpdatePrafab(bossVO);
                bossCard.ChangeGrey();
                // Cards are shown at 70% scale in both branches.
                go.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                go.SetActive(true);
                // Assigning onClick replaces the handler on reused cards instead of stacking
                // another one.
                UIEventTrigger.Get(go).onClick = OpenBossDetail;
                i += 1;
            }

            for (; i < count; i++)
            {
                _bossList.transform.GetChild(i).gameObject.SetActive(false);
            }
            // Fewer than 10 challenges shows ENDLESSWAR_TEXT_02 with 10 as its parameter; 10 or
            // more switches to ENDLESSWAR_TEXT_05.
            _describeText.text = _selectedChapterVo.challengedAmount < 10 ? APIGame.LOC_TEXT_N("ENDLESSWAR_TEXT_02", 10) : APIGame.LOC_TEXT_N("ENDLESSWAR_TEXT_05");
        }
        else
        {
            // With no boss data, ten placeholder cards are filled through the parameterless
            // UpdatePrafab.
            int count = _bossList.transform.childCount;
            for (int i = 0; i < 10; i++)
            {
                GameObject go = i < count ? _bossList.transform.GetChild(i).gameObject : Instantiate(_bossItem, _bossList.transform, false).gameObject;
                BossCard bossCard = go.GetComponent<BossCard>();
                if (bossCard == null)
                    bossCard = go.AddComponent<BossCard>();
                bossCard.Initialize();
                bossCard.UpdatePrafab();
                go.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                go.SetActive(true);
            }
            _describeText.text = APIGame.LOC_TEXT_N("ENDLESSWAR_TEXT_02", 10);
        }
    }

    //1. scroll rect
    //new degree item
    private void UpdateDegreeList()
    {
        // Boxes are reused or instantiated in the model's degree order. The rest of the view finds
        // a degree's box at child index sn - 1, so that order must hold.
        RectTransform content = _degreeScrollRect.content;
        int count = content.childCount;
        int i = 0;
        List<DegreeVO> degreeVos = _viewModel.GetDegreeVos();
        foreach (DegreeVO degreeVo in degreeVos)
        {
            GameObject go = i < count ? content.GetChild(i).gameObject : Instantiate(_degreeItem, content, false).gameObject;
            game.views.customComponent.DegreeBox degreeBox = go.GetComponent<game.views.customComponent.DegreeBox>();
            if (degreeBox == null)
                degreeBox = go.AddComponent<game.views.customComponent.DegreeBox>();
            degreeBox.Initialize();
            degreeBox.UpdatePrafab(degreeVo, i);
            // The callback is replaced on each refresh, so a reused box never fires twice.
            degreeBox.Callback = OnDegreeItemClick;
            i++;
        }
        if (_selectedDegreeVO == null)
        {
            // Jumps instantly to the left end only before the first selection, so later refreshes
            // keep the player's scroll position.
            _degreeScrollRect.DONormalizedPos(new Vector2(0, 0), 0f);
        }
    }

    //2. auto select default degree while open
    private IEnumerator SelectDefaultChapter()
    {
        // This runs 0.08 seconds after being started, after Refresh has already rebuilt the
        // content children.
        yield return new WaitForSeconds(0.08f);
        // The model returns a 1-based sn, which is turned into a child index; for example, sn 3
        // reads child 2.
        int sn = _viewModel.SelectDefaultChapterSn() - 1;
        Transform degreeItem = _degreeScrollRect.content.GetChild(sn);
        game.views.customComponent.DegreeBox degreeBox = degreeItem.GetComponent<game.views.customComponent.DegreeBox>();
        DegreeVO degreeVo = degreeBox.degreeVo;
        // The box animation runs only when the selection actually changes. The chapter content is
        // still reloaded, so reruns after a chest opens pick up the new state.
        if (_selectedDegreeVO == null || _selectedDegreeVO.sn != degreeVo.sn)
        {
            MoveDegreeItem(degreeVo);
        }
        ChangeSelectedChapter(degreeVo.chapterId);
        UpdateDifficultyText(degreeVo.degrees[degreeVo.sn]);
        _selectedDegreeVO = degreeVo;
    }

    //2. click different degree to change current selected chapter content
    public void OnDegreeItemClick(DegreeVO degreeVo)
    {
        // Locked degrees are ignored silently. A model-wide LOCKED status shows a toast instead of
        // changing the selection.
        if (degreeVo.locked)
        {
            return;
        }
        if (_viewModel.currentStatus == (int)DegreeBtnState.LOCKED)
        {
            Toast.Show(APIGame.LOC_TEXT("ENDLESSWAR_TEXT_12"), 2f, UITextStyleType.POPUP_DETAIL);
            return;
        }
        // Assumes a default selection already exists; clicking the already selected degree changes
        // nothing on screen.
        if (_selectedDegreeVO.sn != degreeVo.sn)
        {
            MoveDegreeItem(degreeVo);
            ChangeSelectedChapter(degreeVo.chapterId);
            UpdateDifficultyText(degreeVo.degrees[degreeVo.sn]);
        }
        _selectedDegreeVO = degreeVo;
    }

    //3. degree item animation
    private void MoveDegreeItem(DegreeVO degreeVo)
    {
        // Runs before _selectedDegreeVO is reassigned, so the field still points at the previous
        // box, which is shrunk before the new one grows and is centered.
        if (_selectedDegreeVO != null)
        {
            GameObject lastAnimation = GetScrollRectChild(_selectedDegreeVO.sn - 1);
            var offSetBackToSmall = GetDegreeItemCompnent(lastAnimation);
            offSetBackToSmall.TweenScaleToSmall();
        }
        GameObject currentAnimation = GetScrollRectChild(degreeVo.sn - 1);
        var offSet = GetDegreeItemCompnent(currentAnimation);
        offSet.TweenScaleToBig();
        
        CenterOnItem(offSet.GetComponent<RectTransform>());
    }

    public void CenterOnItem(RectTransform target)
    {

        // World-space shift that would put the target's position at the viewport's center.
        Vector3 viewportCenter = _viewport.position + (Vector3)_viewport.rect.center;
        Vector3 targetCenter = target.position;
        Vector3 offset = viewportCenter - targetCenter;

        // A positive x means the content must move right. If the gap between the content's left
        // edge and the viewport's left edge is smaller than that shift, the list snaps to its left
        // end instead. For example, an offset of 200 with a 120 gap gives |120| < |200|, so it
        // scrolls to normalized 0. The right side mirrors this with the max edges and normalized
        // 1.
        if (offset.x > 0)
        {
            float ishow = _content.TransformPoint(_content.rect.min).x - (_viewport).TransformPoint(_viewport.rect.min).x;
            if (Math.Abs(ishow) < Math.Abs(offset.x))
            {
                _degreeScrollRect.DONormalizedPos(new Vector2(0, target.position.y), 0.08f);
                return;
            }
        }
        else
        {

            float ishow = _content.TransformPoint(_content.rect.max).x - (_viewport).TransformPoint(_viewport.rect.max).x;
            if (Math.Abs(ishow) < Math.Abs(offset.x))
            {
                _degreeScrollRect.DONormalizedPos(new Vector2(1, target.position.y), 0.08f);
                return;
            }
        }

        // Only x and y are shifted; the content is then tweened to the new position over
        // _AnimTime.
        offset.z = 0;
        Vector3 toPoint = _content.position + offset;
        DOTween.To(() => _content.position, x => _content.position = x, toPoint, _AnimTime);
    }

    //4. change current selected chapter
    private void ChangeSelectedChapter(int chapterId)
    {
        // Every update below reads _selectedChapterVo, so it must be assigned first.
        _selectedChapterVo = _viewModel.GetSelectedEndlessChapterVo(chapterId);
        UpdateClaimBtn();
        UpdateBattleBtn();
        UpdateMoppingUpButton();
        UpdateBossList();
        UpdatePassChapterTagImage();
        UpdateChestShowAnimation();
    }

    //5. left or right button to change degree item 
    private void OnLeftBtnClick(GameObject go)
    {
        ChangeSelectedDegreeItem(-1);
    }


    private void OnRightBtnClick(GameObject go)
    {
        ChangeSelectedDegreeItem(1);
    }

    private void ChangeSelectedDegreeItem(int number)
    {
        if (_selectedDegreeVO == null)
        {
            return;
        }
        // Steps from the selected degree's child index. For example, with sn 4 selected, -1 gives
        // index 2, which is degree sn 3.
        int sn = _selectedDegreeVO.sn - 1 + number;
        // Navigation stops at either end of the list instead of wrapping.
        if (sn < 0 || sn > _degreeScrollRect.content.childCount - 1)
        {
            return;
        }

        GameObject degreeItem = _degreeScrollRect.content.GetChild(sn).gameObject;
        if (degreeItem == null)
        {
            return;
        }
        var degreeVO = degreeItem.GetComponent<game.views.customComponent.DegreeBox>();
        // A locked neighbour stops arrow navigation instead of being skipped.
        if (degreeVO.degreeVo.locked)
        {
            return;
        }
        // Goes through the same path as a tap, including the toast for a model-wide LOCKED status.
        OnDegreeItemClick(degreeVO.degreeVo);
    }

    //GetScrollRectChild
    private GameObject GetScrollRectChild(int index)
    {
        return _degreeScrollRect.content.GetChild(index).gameObject;
    }

    private game.views.customComponent.DegreeBox GetDegreeItemCompnent(GameObject go)
    {
        return go.GetComponent<game.views.customComponent.DegreeBox>();
    }

    //6 claim or battle button status
    private void UpdateClaimBtn()
    {
        var chestStatus = _selectedChapterVo.chestStatus;
        // Only NOT_FINISH_CLEAR shows the claim button, its red point and its handler. Every other
        // state hides the button and clears its handler.
        if (chestStatus == (int)ChestStatus.NOT_FINISH_CLEAR)
        {
            _claimBtn.gameObject.SetActive(true);
            _claimRedPoint.gameObject.SetActive(true);
            UIEventTrigger.Get(_claimBtn).onClick = GetFinishCombatChest;
        }
        else
        {
            _claimBtn.gameObject.SetActive(false);
            _claimRedPoint.gameObject.SetActive(false);
            UIEventTrigger.Get(_claimBtn).onClick = null;
        }
    }

    private void UpdateBattleBtn()
    {
        var status = _selectedChapterVo.status;
        var image = _battleBtn.GetComponent<Image>();
        // Only ATTACT gets the active look. The button stays clickable, so OpenFormationView can
        // explain other states with toasts.
        if (status == (int)DegreeBtnState.ATTACT)
        {
            _battleRedPoint.gameObject.SetActive(true);
            UIUtils.UnGreyImage(image);
            _battleBtnText.SetStyle(UITextStyleType.BUTTON_LABEL);
        }
        else
        {
            _battleRedPoint.gameObject.SetActive(false);
            UIUtils.GreyImage(image);
            _battleBtnText.SetStyle(UITextStyleType.BUTTON_LABEL_DISABLED);
        }
    }

    private void UpdateMoppingUpButton()
    {
        _moppingUpBtn.gameObject.SetActive(true);
        int status = _selectedChapterVo.chapterStatus;
        Image image = _moppingUpBtn.GetComponent<Image>();
        // The active look needs chapterStatus 1, the ENDLESS_RAID membership and ATTACT. Otherwise
        // the button is only greyed and still clickable, so OnMoppingUpButtonClick can show the
        // reason.
        if (status == 1 && GameUtil.CheckMemberShip(MembershipParams.ENDLESS_RAID) && _selectedChapterVo.status == (int)DegreeBtnState.ATTACT)
        {
            UIUtils.UnGreyImage(image);
            _moppingUpText.SetStyle(UITextStyleType.BUTTON_LABEL);
        }
        else
        {
            UIUtils.GreyImage(image);
            _moppingUpText.SetStyle(UITextStyleType.BUTTON_LABEL_DISABLED);
        }
    }

    // update the chest animation for the selected chapter
    private void UpdateChestShowAnimation()
    {
        // The chapter's id and challenge count select the daily award, whose animationName decides
        // which chest animation is loaded.
        EndlessWarChapterDailyAwardVO endlessWarChapterDailyAwardVo = _viewModel.GetDailyAwardVo(_selectedChapterVo.id, _selectedChapterVo.challengedAmount);
        _boxLight.SetActive(false);
        // Maps chestStatus to a chest pose; only NOT_FINISH_CLEAR lights the box.
        Action updateAnimation = () =>
        {
            switch (_selectedChapterVo.chestStatus)
            {
                case (int)ChestStatus.NOT_FINISH_CLEAR:
                    _chestAnimation.PlayAnimation(ChestState.unlocked);
                    _boxLight.SetActive(true);
                    break;
                case (int)ChestStatus.FINISH_CLEAR:
                    _chestAnimation.PlayAnimation(ChestState.empty);
                    break;
                default:
                    _chestAnimation.PlayAnimation(ChestState.idle);
                    break;
            }
        };
        // A new animation is loaded only when none has been loaded yet or the name differs, and
        // the pose is applied in its callback. Otherwise the pose is played at once.
        if (string.IsNullOrEmpty(_chestAnimationName) || endlessWarChapterDailyAwardVo.animationName != _chestAnimationName)
        {
            _chestAnimation.UpdateAnimation(endlessWarChapterDailyAwardVo.animationName, updateAnimation);
        }
        else
        {
            updateAnimation();
        }
        _chestAnimationName = endlessWarChapterDailyAwardVo.animationName;
    }

    //8. chest event
    private void OpenChestBox(GameObject go)
    {
        int chestStatus = _selectedChapterVo.chestStatus;
        // A claimable chest sends the open request and logs a user action with the chapter id and
        // challenge count. Any other state opens the rule view for the selected degree's chapter.
        if (chestStatus == (int)ChestStatus.NOT_FINISH_CLEAR)
        {
            _viewModel.SendOpenChestRequest(_chestAnimationName);
            APIGame.ddnaManager.SendUserAction("endless", "openchest", _selectedChapterVo.id.ToString(), _selectedChapterVo.challengedAmount.ToString(), string.Empty);
        }
        else
        {
            _viewModel.OpenRuleView(_selectedDegreeVO.chapterId);
        }
    }

    //9 get chest if you finish combat
    private void GetFinishCombatChest(GameObject go)
    {
        // Sends the same request as tapping a claimable chest, but without the user action log.
        _viewModel.SendOpenChestRequest(_chestAnimationName);
    }

    private void EndlessWarAwardOpened()
    {
        // Reruns the default selection so the chest and buttons reflect the opened award, then
        // checks for a bonus prompt.
        StartCoroutine(SelectDefaultChapter());
        //open bonus attack view
        OpenBonusView();
    }

    private void OpenBonusView()
    {
        // The alert appears only when the model reports a bonus chance; closing it runs no
        // callback.
        var hadBonusChance = _viewModel.CheckBonusChance();
        if (hadBonusChance)
        {
            TipContent tipContent = TipContent.CreateAlertTip(APIGame.LOC_TEXT("ENDLESSWAR_TEXT_10"), APIGame.LOC_TEXT("ENDLESSWAR_TEXT_11"), APIGame.LOC_TEXT("BUTTON_011")).SetTextStyle(UITextStyleType.DAILYNEWS_TARGET_NAME, UITextStyleType.TOP_CURRENCY);
            SmallWindowView.Show(tipContent, null); 
        }
    }


    //10 battle event
    private void OpenFormationView(GameObject go)
    {
        int status = _selectedChapterVo.status;
        switch (status)
        {
            // LOCKED and FINISH_NO_CHEST show toasts, and FINISH_HAS_CHEST does nothing. ATTACT
            // builds the formation from the first boss, so the chapter must have at least one
            // boss.
            case (int)DegreeBtnState.LOCKED:
                Toast.Show(APIGame.LOC_TEXT("ENDLESSWAR_TEXT_06"), 2f, UITextStyleType.POPUP_DETAIL);
                break;
            case (int)DegreeBtnState.FINISH_NO_CHEST:
                Toast.Show(APIGame.LOC_TEXT("ENDLESSWAR_TEXT_04"), 2f, UITextStyleType.POPUP_DETAIL);
                break;
            case (int)DegreeBtnState.FINISH_HAS_CHEST:
                break;
            case (int)DegreeBtnState.ATTACT:
                List<BossVO> bosses = _selectedChapterVo.bosses;
                BossVO bossVo = bosses[0];
                FormationVO formationVo = bossVo.GetFormationVO();
                APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", formationVo);
                break;
            default:
                Debug.Log("nothing to do !");
                break;
        }

    }

    //10 MOPPINGUP EVENT
    private void OnMoppingUpButtonClick(GameObject go)
    {
        // Non-members get a prompt whose action opens the subscription view for ENDLESS_RAID.
        if (GameUtil.CheckMemberShip(MembershipParams.ENDLESS_RAID))
        {
            // Mop-up needs chapterStatus 1 before the battle status is checked.
            if (_selectedChapterVo.chapterStatus != 1)
            {
                Toast.Show(APIGame.LOC_TEXT("ENDLESSWAR_TEXT_19"), 2f, UITextStyleType.POPUP_DETAIL);
            }
            else
            {
                int status = _selectedChapterVo.status;
                switch (status)
                {
                    case (int)DegreeBtnState.LOCKED:
                        Toast.Show(APIGame.LOC_TEXT("ENDLESSWAR_TEXT_16"), 2f, UITextStyleType.POPUP_DETAIL);
                        break;
                    case (int)DegreeBtnState.FINISH_NO_CHEST:
                        Toast.Show(APIGame.LOC_TEXT("ENDLESSWAR_TEXT_04"), 2f, UITextStyleType.POPUP_DETAIL);
                        break;
                    case (int)DegreeBtnState.FINISH_HAS_CHEST:
                        break;
                    case (int)DegreeBtnState.ATTACT:
                        // The flag is set before the request and cleared in its callback, blocking
                        // the back key until the result alert is shown.
                        _IsMopUping = true;
                        _viewModel.MoppingUpEndless(_selectedChapterVo.id, () =>
                        {
                            _IsMopUping = false;
                            UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("ENDLESSWAR_TEXT_17"), null);
                        });
                        break;
                    default:
                        Debug.Log("nothing to do !");
                        break;
                }
            }
        }
        else
        {
            UIUtils.ShowToDoWindow(APIGame.LOC_TEXT("ENDLESSWAR_TEXT_18"), () =>
            {
                APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.ENDLESS_RAID);
            });
        }

    }

    // -------------------------------------LISTENER FUNCTION---------------------------------------
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_chestImage).onClick = OpenChestBox;
        UIEventTrigger.Get(_battleBtn).onClick = OpenFormationView;
        UIEventTrigger.Get(_leftBtn).onClick = OnLeftBtnClick;
        UIEventTrigger.Get(_rightBtn).onClick = OnRightBtnClick;
        UIEventTrigger.Get(_moppingUpBtn).onClick = OnMoppingUpButtonClick;
        UIEventTrigger.Get(_memberShipButton).onClick = OnMemberButtonClick;
        // Model events are paired with removals in RemoveListener, while ChangeHandler is
        // subscribed once in Init.
        _viewModel.EndlessWarAwardOpened += EndlessWarAwardOpened;
        _viewModel.OnMembershipChange += OnMembershipChange;
        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
    }
    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_chestImage).onClick = null;
        UIEventTrigger.Get(_battleBtn).onClick = null;
        UIEventTrigger.Get(_moppingUpBtn).onClick = null;
        UIEventTrigger.Get(_memberShipButton).onClick = null;
        _viewModel.EndlessWarAwardOpened -= EndlessWarAwardOpened;
        _viewModel.OnMembershipChange -= OnMembershipChange;
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);

    }

    public override void OnBackKeyHandler()
    {
        // The back key is swallowed while a mop-up request is pending.
        if (!_IsMopUping)
        {
            base.OnBackKeyHandler();
        }
    }

    protected void OnCombatFormFinish(object data)
    {
        // Reacts only while this view's object is active. The combat start is handed to the
        // loading view as a UnityEvent and starts with the formation passed in the event data.
        if (this.gameObject.activeSelf == true)
        {
            UnityEngine.Events.UnityEvent u = new UnityEngine.Events.UnityEvent();
            u.AddListener(() =>
            {
                _viewModel.StartCombat(_selectedChapterVo.id, data as FormationVO);
                APIGame.ddnaManager.SendUserAction("endless", "start", _selectedDegreeVO.chapterId.ToString(), string.Empty, string.Empty);
            });
            APIGame.viewManager.ShowView<LoadingView>(u);
        }
    }

    private void OpenBossDetail(GameObject obj)
    {
        BossCard v = obj.GetComponent<BossCard>();
        // Opens the detail view for the monster behind the tapped boss card.
        APIGame.moduleManager.DispaterEventToModule("MercenaryDetailModule", "MercenaryDetailModule_show", v.bossVO.monsterId);
    }

    private void MembershipPurchaseCancel(int _index, bool disable)
    {
        // True greys the membership button and makes mop-up non-interactive; false restores both.
        UIUtils.SetButtonGray(_memberShipButton, disable);
        _moppingUpBtn.interactable = !disable;
    }

    private void OnMemberButtonClick(GameObject obj)
    {
        APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.ENDLESS_RAID);
    }

    private void OnMembershipChange()
    {
        // Re-evaluates the mop-up look for the new membership state and undoes any disabling done
        // by MembershipPurchaseCancel.
        UpdateMoppingUpButton();
        UIUtils.SetButtonGray(_memberShipButton, false);
        _moppingUpBtn.interactable = true;
        if (GameUtil.CheckMemberShip(MembershipParams.ENDLESS_RAID))
        {
            _memberShipButton.gameObject.SetActive(false);
        }
        else
        {
            _memberShipButton.gameObject.SetActive(true);
        }
    }
}
