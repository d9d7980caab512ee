using UnityEngine;

/// <summary>
/// The screen of an event the player has joined (shown with its ActorPvpEventVO): the event's name, the player's
/// credit, lives and combats, and its chest once won. The combat report pops back to it.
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
        UIEventTrigger.Get(_chestBtn).onClick = OnChestClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_chestBtn).onClick = null;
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

    private void OnChestClick(GameObject go)
    {
        APIGame.viewManager.ShowView<ActivityChestView>(ActorPvpEventVO);
    }
}
