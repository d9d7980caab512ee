using UnityEngine;

/// <summary>
/// The screen of an event the player has joined (shown with its ActorPvpEventVO): the event's name, the player's
/// credit, lives and combats, and its chest once won; the formation button forms the team of the event's battle, whose
/// start looks for a rival. The combat report pops back to it.
/// </summary>
public class ActivityClassicChallengeView : FullScreenWindowView
{
    public const string UI_RES_NAME = "ActivityClassicChallengePanel";

    private UIText _nameText;
    private UIText _creditText;
    private UIText _lifeText;
    private UIText _combatCountText;
    private UIButton _formatBtn;
    private UIButton _chestBtn;

    public ActorPvpEventVO ActorPvpEventVO { get; private set; }

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        _nameText = uiComponents.texts[0] as UIText;
        _creditText = uiComponents.texts[1] as UIText;
        _lifeText = uiComponents.texts[2] as UIText;
        _combatCountText = uiComponents.texts[3] as UIText;
        _formatBtn = uiComponents.buttons[0] as UIButton;
        _chestBtn = uiComponents.buttons[1] as UIButton;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        if (data is ActorPvpEventVO)
        {
            ActorPvpEventVO = data as ActorPvpEventVO;
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Refresh();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_formatBtn).onClick = OnFormatClick;
        UIEventTrigger.Get(_chestBtn).onClick = OnChestClick;
        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        APIGame.viewModelManager.activityChallengeViewModel.ChangeHandler += OnEventsChanged;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_formatBtn).onClick = null;
        UIEventTrigger.Get(_chestBtn).onClick = null;
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        APIGame.viewModelManager.activityChallengeViewModel.ChangeHandler -= OnEventsChanged;
    }

    // Where the formation button stands (the chosen reward cards fly to it).
    public Vector3 GetFormatBtnPos()
    {
        return _formatBtn.transform.localPosition;
    }

    private void Refresh()
    {
        if (ActorPvpEventVO == null)
        {
            return;
        }
        _nameText.text = ActorPvpEventVO.pvpEvent.name;
        _creditText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_007", ActorPvpEventVO.credit);
        _lifeText.text = ActorPvpEventVO.life + "/" + ActorPvpEventVO.pvpEvent.life;
        _combatCountText.text = ActorPvpEventVO.combatCount.ToString();
        _chestBtn.gameObject.SetActive(ActorPvpEventVO.chest != null);
    }

    // The events changed (a battle's end, a chest opened): the screen shows its event as it is now.
    private void OnEventsChanged()
    {
        IntJsonMap<ActorPvpEventVO> events = APIGame.viewModelManager.activityChallengeViewModel.GetActorPvpEvents();
        ActorPvpEventVO vo;
        if (ActorPvpEventVO != null && events != null && events.TryGetValue(ActorPvpEventVO.eventId, out vo))
        {
            ActorPvpEventVO = vo;
            Refresh();
        }
    }

    // The team of the event's battle, on the event's battlefield.
    private void OnFormatClick(GameObject go)
    {
        FormationVO formation = new FormationVO
        {
            combatType = CombatConstant.COMBAT_TYPE_WEEKLY_EVENT,
            siteId = ActorPvpEventVO.siteId,
            formationType = FormationVO.FormType.Attack,
            buttonType = FormationVO.ButtonType.Start,
        };
        APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", formation);
    }

    // The team is formed: the waiting screen shows while a rival is looked for.
    private void OnCombatFormFinish(object data)
    {
        FormationVO formation = data as FormationVO;
        if (formation != null && formation.combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT)
        {
            APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderWaitView_show");
            APIGame.viewModelManager.activityChallengeViewModel.SendPvpEventMatch(ActorPvpEventVO, formation);
        }
    }

    private void OnChestClick(GameObject go)
    {
        APIGame.viewManager.ShowView<ActivityChestView>(ActorPvpEventVO);
    }
}
