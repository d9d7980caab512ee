using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 战斗场景界面: opened by CombatModule_show with the battle's payload, it starts the battle of that kind in CombatLogic,
/// starts it moving when the loading screen is gone, plays the end before the report, and turns the touches on the
/// board into the board's clicks.
/// </summary>
public class CombatView : BaseView, ICombat
{
    public const string UI_RES_NAME = "CombatPanel";

    // A press held this long on a cell shows the forecast of that cell.
    private const float LONG_CLICK_TIME = 0.5f;
    // The end of the battle waits for the battle's interface to slide away.
    private const float END_ANIMATION_TIME = 0.5f;

    private CombatStartData _combatStartData;
    private bool _touching;
    private bool _longClicked;
    private float _touchTime;
    private Vector3 _touchBeginPos;

    private CombatLogic Logic
    {
        get { return SingletonBase<CombatLogic>.GetInstance(); }
    }

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_SCENE;
    }

    public override void AddListener()
    {
        base.AddListener();
        APIGame.eventManager.Register(EventNotifyType.COMBAT_START_ANIMATION, OnCombatStartAnimation);
        APIGame.eventManager.Register(EventNotifyType.COMBAT_END_ANIMATION, OnCombatEndAnimation);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_START_ANIMATION, OnCombatStartAnimation);
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_END_ANIMATION, OnCombatEndAnimation);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _combatStartData = data as CombatStartData;
        _touching = false;

        CombatLogic logic = Logic;
        logic.FightCamera = APIGame.viewManager.FightCamera;
        logic.FightEffectCamera = APIGame.viewManager.FightCamera;
        logic.FrontUICamera = APIGame.viewManager.FrontUICamera;
        if (APIGame.viewManager.FightContainer != null)
        {
            APIGame.viewManager.FightContainer.gameObject.SetActive(true);
        }

        if (data is CombatStartData)
        {
            logic.StartCombat(data as CombatStartData, this);
        }
        else if (data is MineCombatStartData)
        {
            logic.MineCombat(data as MineCombatStartData, this);
        }
        else if (data is ReplayCombatVO)
        {
            logic.ReplayCombat(data as ReplayCombatVO, this);
        }
        else if (data is ArenaChallengeResult)
        {
            logic.StartArenaCombat(data as ArenaChallengeResult, this);
        }
        else if (data is ActorEndlessDashboard)
        {
            logic.ContinueEndlessCombat(data as ActorEndlessDashboard, this);
        }
        else if (data is LadderCombatData)
        {
            logic.LadderCombat(data as LadderCombatData, this);
        }
        else if (data is CombatPvPDeduceVO)
        {
            logic.LadderDeduceCombat(data as CombatPvPDeduceVO, this);
        }
        else if (data is GuideCombat)
        {
            logic.StartGuideCombat(data as GuideCombat, this);
        }
        else
        {
            Log.Warn("CombatView: no battle for", data);
            return;
        }

        // Without a loading screen to wait for, the battle moves at once.
        LoadingView loadingView = APIGame.viewManager.GetView<LoadingView>();
        if (loadingView == null || !loadingView.gameObject.activeSelf)
        {
            OnCombatStartAnimation(null);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        _touching = false;
        Logic.ClearRole();
        Logic.ClearTrap();
        APIGame.viewManager.HideView<CombatUIView>();
        APIGame.viewManager.HideView<CombatPredictView>();
        // The menus set aside when the battle opened come back.
        APIGame.viewManager.StashPop();
    }

    /// <summary>
    /// The tips button of the battle shows when the battle was started with its hint.
    /// </summary>
    public bool ShowHintBt()
    {
        return _combatStartData != null && _combatStartData.showHint;
    }

    // The loading screen is gone: the interface comes in and the battle starts moving.
    private void OnCombatStartAnimation(object data)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_START_COMBATUI_ANIMATION, null);
        Logic.StartCombatComplete();
    }

    // The battle is over: the interface goes, then the report opens (the event's listeners).
    private void OnCombatEndAnimation(object data)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_END_COMBATUI_ANIMATION, null);
        UnityEvent callBack = data as UnityEvent;
        if (callBack != null)
        {
            Utils.SetTimeout(callBack.Invoke, END_ANIMATION_TIME, true);
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        Logic.OnApplicationPause(pauseStatus);
    }

    // The touches on the board: begin, move and end go to the board's clicks; a long press shows the cell's forecast.
    private void Update()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        CombatLogic logic = Logic;
        if (Input.GetMouseButtonDown(0))
        {
            _touching = true;
            _longClicked = false;
            _touchTime = 0f;
            _touchBeginPos = TouchWorldPosition();
            logic.ClickCombatView(_touchBeginPos, TouchType.Touch_begin);
        }
        else if (_touching && Input.GetMouseButton(0))
        {
            Vector3 position = TouchWorldPosition();
            _touchTime += Time.unscaledDeltaTime;
            logic.ClickCombatView(position, TouchType.Touch_move);
            if (!_longClicked && _touchTime >= LONG_CLICK_TIME && position != -Vector3.one)
            {
                HexCell cell = logic.CombatMap.GetHexCell(position);
                if (cell != null && logic.IsHexHasRole(cell.iCoord))
                {
                    _longClicked = true;
                    logic.OnHexCellLongClick(cell.iCoord);
                }
            }
        }
        else if (_touching && Input.GetMouseButtonUp(0))
        {
            _touching = false;
            if (_longClicked)
            {
                logic.ClickUpEstimate();
                logic.ClickCombatView(-Vector3.one, TouchType.Touch_end);
            }
            else
            {
                logic.ClickCombatView(TouchWorldPosition(), TouchType.Touch_end);
            }
        }
    }

    // The point of the board under the pointer: the fight camera's ray through it meets the board's plane; -one off it.
    private Vector3 TouchWorldPosition()
    {
        Camera camera = Logic.FightCamera;
        HexMap map = Logic.CombatMap;
        if (camera == null || map == null || map.fightCellContainer == null)
        {
            return -Vector3.one;
        }
        Vector3 screen = Input.mousePosition;
        Vector3 near = camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 1f));
        Vector3 far = camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 2f));
        Vector3 direction = far - near;
        Transform board = map.fightCellContainer;
        Vector3 normal = board.TransformPoint(Vector3.up) - board.position;
        float along = Vector3.Dot(direction, normal);
        if (Mathf.Approximately(along, 0f))
        {
            return -Vector3.one;
        }
        float t = Vector3.Dot(board.position - near, normal) / along;
        return t < 0f ? -Vector3.one : near + direction * t;
    }
}
