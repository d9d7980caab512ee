/*
 * Connects a CombatManager, which decides each battle step, to the Unity scene. It owns the hex
 * map view, the RoleBase and TrapBase objects keyed by id, the camera references and the player's
 * board touches. Each Start, Replay and Test entry point builds a fresh CombatManager and resets
 * the per-battle lists. The manager then calls the Handle* methods to spawn, move, animate and
 * buff role views, and views and UI report back through EndAction, EndSerial and the Decision*
 * calls on the manager. Board input is a small state machine: _operationType holds the input mode,
 * GetHexCellType classifies a touched cell against the acting role's reachable tiles and hittable
 * targets, and ClickCombatView turns begin, move and end touches into path previews and decisions.
 * Highlighting is shared between SettingMoveCell, SettingAttackCell and ClearAttackCell through
 * _attackKeys, _currentKey and _attackKey.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using assetManager;
using DG.Tweening;
using gameObjectFactory;
using textureFactory;
using Tools.Hexagon;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;

#endregion

/// <summary>
/// A singleton whose fields are per-battle state: every entry point replaces _combatManager, and
/// EndCombat clears the map, the id dictionaries, the speed setting and auto mode.
/// </summary>
public class CombatLogic : SingletonBase<CombatLogic>
{
    private enum CombatPrepare : byte
    {
        Create_map = 1,
        Create_role = 2,
        Create_trap = 3,
        Sync_position = 4
    }

    /// <summary>
    /// Speed steps for the speed button. Four has the underlying value 3, so OnClick and
    /// SetTimeScale turn it into a Time.timeScale of 3 through their default branch.
    /// </summary>
    public enum CombatSpeedType : byte
    {
        One = 1,
        Two = 2,
        Four = 3
    }

    /// <summary>
    /// Says what a touched cell means in the current input mode, as decided by GetHexCellType;
    /// ApplyLogicByOperationClickType routes a finished touch on it.
    /// </summary>
    private enum OperationClickType : byte
    {
        None = 0,
        Move = 1,
        Attack = 2,
        Attack_Pos = 3,
        Summon_Pos = 4,
        Attack_Touch_AttackKey = 5,
        Show_Hero_Info = 6
    }

    /// <summary>
    /// The input mode of the board. It decides which highlights ApplyLogicByOperationType draws and
    /// how GetHexCellType classifies a cell. In None every tap classifies as None and
    /// ShouldClickHexCellByNone does nothing, which is the state set for the opponent's round in
    /// chapter types 5 and 9.
    /// </summary>
    private enum OperationType : byte
    {
        None = 0,
        MoveAndAttack = 1,
        SelectTarget = 2,
        SelectAttackPos = 3,
        AvailableSummonTiles = 4,
        ShowHeroInfo = 5
    }

    private bool _isPause;

    /// <summary>
    /// View objects for live roles, keyed by the role id used by CombatManager. Many Handle*
    /// methods look roles up here and do nothing when the id is missing.
    /// </summary>
    private readonly Dictionary<int, RoleBase> _rolesDic = new Dictionary<int, RoleBase>();

    /// <summary>
    /// Filled by HandleLoadFormResource and read by HandleTransformRole, which moves the entry's
    /// view into _rolesDic under the same id.
    /// </summary>
    private readonly Dictionary<int, RoleBase> _rolesFormDic = new Dictionary<int, RoleBase>(); // 角色形态字典ParentTemplateId:template

    /// <summary>
    /// Trap views keyed by trap id. HandleSyncRolePosition, HandleSetTemplateRolePosition and
    /// HandlePlayRoleAnimation fall back to this map when the id is not a role.
    /// </summary>
    private readonly Dictionary<int, TrapBase> _propsDic = new Dictionary<int, TrapBase>();

    private bool _isAuto;

    /// <summary>
    /// Set from CombatManager.UltShowValid when OnClick receives type 4.
    /// </summary>
    private bool _isSelectSkilled;

    private CombatManager _combatManager;

    private HexMap _hexMap;

    private CombatStartData _combatInitDataVo;

    private ICombat _icombat;

    /// <summary>
    /// Current speed step. EndCombat puts it back to One, and SetSpeedSprite picks the button
    /// sprite from it.
    /// </summary>
    public CombatSpeedType _timeSpeed = CombatSpeedType.One;

    /// <summary>
    /// Coroutines started by SettingMoveCell or SettingActivityMoveCell for the staggered tile
    /// pop-in. StopMoveCellAnimation stops them on APIGame's instance, the same object that started
    /// them.
    /// </summary>
    private List<Coroutine> _moveCellAnimationRoutines;

    /// <summary>
    /// Set true by HandleCombatOver and the report handlers, and set false again by every entry
    /// point except TestCombat and TestReportCombat.
    /// </summary>
    public bool isGameOver;

    private Canvas _frontUICanvas;


    /// <summary>
    /// Decision data for the role whose turn it is: its id, reachable tiles, hittable targets and
    /// summonable reserve. Touch classification and highlighting read it, and the ult handlers
    /// replace its hittableTargets.
    /// </summary>
    private CombatActionNextExecutorVO _combatActionNextExecutorVo;

    /// <summary>
    /// Coords marked by the last SettingAttackCell run, so that ClearAttackCell resets exactly
    /// those cells even after hittableTargets has been swapped.
    /// </summary>
    private readonly List<ICoord> _attackKeys = new List<ICoord>();

    /// <summary>
    /// Coord of the acting role's cell, set whenever its selection is drawn. Attacks started by
    /// tapping a target directly use it as the origin.
    /// </summary>
    private ICoord _currentKey;

    /// <summary>
    /// Target coord held while the board is in SelectAttackPos mode after a type 1 target was
    /// tapped. Most paths back to MoveAndAttack set it to null.
    /// </summary>
    private ICoord _attackKey;

    private Vector3 _lastTouchPos;

    /// <summary>
    /// Cell under the finger when the touch began. A tap on a target only counts if the touch ends
    /// on this same cell.
    /// </summary>
    private HexCell _firstHexCell;

    /// <summary>
    /// Last cell handled during a drag, so Touch_move only recomputes the path when the finger
    /// enters a new cell. HideWayPoint clears it.
    /// </summary>
    private HexCell _lastHexCell;

    private OperationType _operationType = OperationType.None;

    /// <summary>
    /// Classification of the cell where the current touch began. Move, stand-position, summon and
    /// hero-info actions fire only when the release cell has the same classification.
    /// </summary>
    private OperationClickType _touchBeganCellType = OperationClickType.None;

    /// <summary>
    /// Path-preview markers now on the board, all removed by HideWayPoint.
    /// </summary>
    private List<GameObject> _wayPoints;

    /// <summary>
    /// Time scale for normal speed, restored when a battle ends. Nothing in this class changes it
    /// from 1.
    /// </summary>
    private float _realityTimeScale = 1f;

    private EffectScriptableObject _ultEffectScriptable01;

    private EffectScriptableObject _ultEffectScriptable02;

    /// <summary>
    /// Instances made by HandleAddUltEffectOnRole's asset callbacks and destroyed by
    /// HandleRemoveUltEffectFromRole.
    /// </summary>
    private GameObject _ultEffect01;

    private GameObject _ultEffect02;

    /// <summary>
    /// Tiles of roles whose details can be opened in ShowHeroInfo mode. HandleShowHeroInfoOnCombat
    /// sets it and IsInAliveHeroTiles checks against it.
    /// </summary>
    private List<ICoord> _aliveRoleTiles;

    /// <summary>
    /// True while the ult is armed. It is passed to CombatManager.GetActivityTiles and toggled by
    /// HandleShowUltEffect, HandleCloseUltEffect and HandleClearUltPrepareAndActive.
    /// </summary>
    private bool _useUlt;

    public Camera FightCamera { get; set; }

    public Camera FightEffectCamera { get; set; }

    public Camera FrontUICamera { get; set; }

    /// <summary>
    /// Found by scene object name on first use and then cached. Unity reports a destroyed object as
    /// null, so a new lookup happens once the cached canvas has been destroyed.
    /// </summary>
    public Canvas FrontUiCanvas
    {
        get
        {
            if (_frontUICanvas == null)
            {
                _frontUICanvas = GameObject.Find("FrontUICanvas").GetComponent<Canvas>();
            }

            return _frontUICanvas;
        }
    }

    /// <summary>
    /// The HexMap on the object named FightContainer, resolved lazily like FrontUiCanvas.
    /// HideReachableTitles, HandleDoInitMapBlock and the ring animations read _hexMap directly, so
    /// CombatMap must have been read once before they run.
    /// </summary>
    public HexMap CombatMap
    {
        get
        {
            if (_hexMap == null)
            {
                _hexMap = GameObject.Find("FightContainer").GetComponent<HexMap>();
            }

            return _hexMap;
        }
    }

    public bool IsAuto
    {
        get { return _isAuto; }
    }

    /// <summary>
    /// Every entry point follows this order: create a fresh CombatManager, start it with the mode's
    /// data, keep the ICombat, then give the tile-animation coroutines and the waypoints new lists
    /// and clear isGameOver.
    /// </summary>
    public void StartGuideCombat(GuideCombat guideCombat, ICombat combat)
    {
        _combatManager = new CombatManager();
        _combatManager.StartGuideCombat(guideCombat, combat);
        _icombat = combat;

        _moveCellAnimationRoutines = new List<Coroutine>();
        _wayPoints = new List<GameObject>();
        isGameOver = false;
    }

    /// <summary>
    /// The only entry point that keeps its start data, which ReStartCombat later reuses.
    /// </summary>
    public void StartCombat(CombatStartData initDataVo, ICombat combat)
    {
        _combatManager = new CombatManager();
        _combatManager.StartCombat(initDataVo, combat);
        _combatInitDataVo = initDataVo;
        _icombat = combat;

        _moveCellAnimationRoutines = new List<Coroutine>();
        _wayPoints = new List<GameObject>();
        isGameOver = false;
    }

    public void MineCombat(MineCombatStartData initDataVo, ICombat combat)
    {
        _combatManager = new CombatManager();
        _combatManager.StartMineCombat(initDataVo, combat);
        _icombat = combat;

        _moveCellAnimationRoutines = new List<Coroutine>();
        _wayPoints = new List<GameObject>();
        isGameOver = false;
    }

    public void ReplayCombat(ReplayCombatVO replayCombatVo, ICombat combat)
    {
        _combatManager = new CombatManager();
        _combatManager.StartReplayCombat(replayCombatVo, combat);
        _icombat = combat;

        _moveCellAnimationRoutines = new List<Coroutine>();
        _wayPoints = new List<GameObject>();
        isGameOver = false;
    }

    /// <summary>
    /// Unlike most entry points, this one and TestReportCombat leave isGameOver as it was.
    /// </summary>
    public void TestCombat(ICombat combat)
    {
        _combatManager = new CombatManager();
        _combatManager.TestHero(combat);
        _icombat = combat;

        _moveCellAnimationRoutines = new List<Coroutine>();
        _wayPoints = new List<GameObject>();
    }

    public void TestReportCombat(ICombat combat)
    {
        _combatManager = new CombatManager();
        _combatManager.ReplayReport(combat);
        _icombat = combat;

        _moveCellAnimationRoutines = new List<Coroutine>();
        _wayPoints = new List<GameObject>();
    }

    public void StartArenaCombat(ArenaChallengeResult arenaChallengeResult, ICombat icombat)
    {
        _combatManager = new CombatManager();
        _combatManager.StartArenaCombat(arenaChallengeResult, icombat);
        _icombat = icombat;

        _moveCellAnimationRoutines = new List<Coroutine>();
        _wayPoints = new List<GameObject>();
        isGameOver = false;
    }


    public void ContinueEndlessCombat(ActorEndlessDashboard dashboard, ICombat icombat)
    {
        _combatManager = new CombatManager();
        _combatManager.ContinueEndlessCombat(dashboard, icombat);
        _icombat = icombat;

        _moveCellAnimationRoutines = new List<Coroutine>();
        _wayPoints = new List<GameObject>();
        isGameOver = false;
    }

    public void LadderCombat(LadderCombatData ladderCombatData, ICombat icombat)
    {
        _combatManager = new CombatManager();
        _combatManager.StartLadderCombat(ladderCombatData, icombat);
        _icombat = icombat;

        _moveCellAnimationRoutines = new List<Coroutine>();
        _wayPoints = new List<GameObject>();
        isGameOver = false;
    }

    public void LadderDeduceCombat(CombatPvPDeduceVO deduceData, ICombat icombat)
    {
        _combatManager = new CombatManager();
        _combatManager.LadderDeduceCombat(deduceData, icombat);
        _icombat = icombat;

        _moveCellAnimationRoutines = new List<Coroutine>();
        _wayPoints = new List<GameObject>();
        isGameOver = false;
    }

    /// <summary>
    /// Stops pending tile animations and clears the highlights, hides the hero info panel, and
    /// dispatches RESET_COMBAT_SERIALACTION to the listeners.
    /// </summary>
    public void DecuceLadderCombat()
    {
        HandleResetMapStatus();
        SetHeroInfoState(false);
        APIGame.eventManager.Dispatcher(EventNotifyType.RESET_COMBAT_SERIALACTION, null);
    }

    public bool IsReplay
    {
        get { return (_combatManager != null) && _combatManager.IsReplay(); }
    }

    /// <summary>
    /// Falls back to 1 while no battle has been started.
    /// </summary>
    public int combatType
    {
        get { return _combatManager != null ? _combatManager.combatType : 1; }
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        if (_combatManager != null)
        {
            _combatManager.OnApplicationPause(pauseStatus);
        }
    }

    public bool showHeroInfoAble()
    {
        var a = _combatManager.showHeroInfoAble();
        return a;
    }

    /// <summary>
    /// Destroys every role GameObject and then empties the dictionary. EndCombat, by contrast, only
    /// empties it.
    /// </summary>
    public void ClearRole()
    {
        foreach (var r in _rolesDic)
        {
            var r1 = r.Value;
            Destroy(r1.gameObject);
        }

        _rolesDic.Clear();
    }

    public void ClearTrap()
    {
        foreach (var r in _propsDic)
        {
            var r1 = r.Value;
            Destroy(r1.gameObject);
        }

        _propsDic.Clear();
    }

    /// <summary>
    /// Music and the show request go out only when the combat UI view is missing or hidden, so
    /// repeated calls during a battle do not restart the BGM. Chapter types 5, 8 and 9 get the pvp
    /// track. Whatever the view state, those same types also get a LOADING_VIEW_SET_NAME event
    /// carrying the site id.
    /// </summary>
    public void HandleOpenCombatUIView(Site site)
    {
        CombatUIView combatUiView = APIGame.viewManager.GetView<CombatUIView>();
        if (combatUiView == null || !combatUiView.gameObject.activeSelf)
        {
            if (site.GetBelongChapter().type == 5 || site.GetBelongChapter().type == 8 ||
                site.GetBelongChapter().type == 9)
            {
                APIGame.audioManager.PlayBGM("bgm_pvp", true);
            }
            else
            {
                APIGame.audioManager.PlayBGM("bgm_combat", true);
            }

            APIGame.audioManager.SetBGMVolume(0.3f);
            APIGame.moduleManager.DispaterEventToModule("CombatModule",
                "CombatModule_CombatUI_show", site);
        }

        if (site.GetBelongChapter().type == 5 || site.GetBelongChapter().type == 8 ||
            site.GetBelongChapter().type == 9)
        {
            superFunction.SuperFunction.Instance.DispatchEvent<int>(APIGame.Instance().gameObject,
                "LOADING_VIEW_SET_NAME", site.id);
        }
    }

    /// <summary>
    /// Builds the pair with the defender first when IsDefender is true and the attacker first
    /// otherwise; the second item is always the other side.
    /// </summary>
    public void HandleLadderPlayerInfo()
    {
        var defender = _combatManager.IsDefender;
        Tuple<ActorInfoVO, ActorInfoVO> actorInfo;

        if (defender)
        {
            actorInfo = Tuple.Create(ActorInfoVO.Initialize(LadderUtils.defender),
                ActorInfoVO.Initialize(LadderUtils.attacker));
        }
        else
        {
            actorInfo = Tuple.Create(ActorInfoVO.Initialize(LadderUtils.attacker),
                ActorInfoVO.Initialize(LadderUtils.defender));
        }

        APIGame.eventManager.Dispatcher(EventNotifyType.LADDER_PLAYER_INFO, actorInfo);
    }

    public void StartCombatComplete()
    {
        // Marks the loading animation as finished on the manager. LoodingAnimationOver below reads
        // the flag back and returns false while no manager exists.
        _combatManager.LoodingAnimationOver = true;
    }

    public bool LoodingAnimationOver()
    {
        return _combatManager != null && _combatManager.LoodingAnimationOver;
    }

    public void EndCombatAnimation()
    {
        // 暂无操作
    }

    /// <summary>
    /// Ends the current battle, then starts StartCombat again with the data and ICombat kept from
    /// the last start. After a different entry point, _combatInitDataVo still holds whatever
    /// StartCombat last stored.
    /// </summary>
    public void ReStartCombat()
    {
        EndCombat();
        _combatManager = new CombatManager();
        _combatManager.StartCombat(_combatInitDataVo, _icombat);
    }

    public void EndCombat()
    {
        // Teardown order: stop pending operations and force the manager to end, return speed and
        // Time.timeScale to 1 and turn auto off, clear the map and the id dictionaries, then
        // announce game over. Role and trap GameObjects are not destroyed here; only the
        // dictionary entries go. The last call runs 0.3 s later through Utils.SetTimeout.
        Log.RememberLog(false);
        if (_combatManager != null)
        {
            _combatManager.OperationClear();
            _combatManager.ForceCombatEnd();
        }

        _timeSpeed = CombatSpeedType.One;
        Time.timeScale = 1;
        _isAuto = false;


        CombatMap.Clear();
        _rolesDic.Clear();
        _propsDic.Clear();

        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_GAME_OVER);
        Trigger.Fire("COMBAT_SITE_COMPLETE");

        Log.Debug("EndCombat!!!");

        Utils.SetTimeout(() => { NorrorixApple.CheckShouldAddPaymentProduct(); }, 0.3f);
    }

    public bool IsCombatEnd()
    {
        // The battle counts as ended while no manager exists.
        if (_combatManager == null)
        {
            return true;
        }

        return _combatManager.IsCombatEnd();
    }

    public void AbortEndlessCombat()
    {
        _combatManager.AbortEndlessCombat();
    }

    public void QuiteMineCombat()
    {
        _combatManager.QuiteMineCombat();
    }

    public void QuitReplayCombat()
    {
        _combatManager.QuitReplayCombat();
    }

    public void PVPSurrender()
    {
        _combatManager.SendSurrender();
    }

    public int LadderScore()
    {
        return _combatManager.LadderScore();
    }

    /// <summary>
    /// 该格子上是否有角色
    /// </summary>
    /// <param name="iCoord"></param>
    /// <returns></returns>
    public bool IsHexHasRole(ICoord iCoord)
    {
        // Asks CombatManager by offset coordinates instead of checking _rolesDic. Returns false
        // before a battle starts.
        if (_combatManager != null)
        {
            var roleObject = _combatManager.GetRoleByICoord(iCoord.x, iCoord.y);
            return roleObject != null;
        }

        return false;
    }

    /// <summary>
    /// 长按格子
    /// </summary>
    /// <param name="iCoord"></param>
    public void OnHexCellLongClick(ICoord iCoord)
    {
        if (_combatManager != null)
        {
            _combatManager.ShowEstimateByICoord(iCoord, true);
        }
    }

    /// <summary>
    /// 重压角色格子
    /// </summary>
    /// <param name="iCoord"></param>
    public void OnHexCell3DTouch(ICoord iCoord)
    {
        // Same as the long click, but with the extra true flag passed to ShowEstimateByICoord.
        if (_combatManager != null)
        {
            _combatManager.ShowEstimateByICoord(iCoord, true, true);
        }
    }

    /// <summary>
    /// 查看该坐标格子的角色的详细属性
    /// </summary>
    /// <param name="iCoord"></param>
    public void ShowHeroDetailByICoord(ICoord iCoord)
    {
        // After opening the detail, notifies the guide listener with combatClickEvent, as the
        // committed tap handlers below also do.
        _combatManager.ShowHeroDetailOnICoord(iCoord);
        superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
    }

    public void ClickCombatView(Vector3 touchPos, TouchType touchType)
    {
        // The whole touch flow is ignored while CombatManager has touch disabled. In every phase,
        // -Vector3.one and Vector3.zero are treated as having no valid board position.
        if (!IsCombatTouchEnable())
        {
            return;
        }

        switch (touchType)
        {
            case TouchType.Touch_begin:
                // No cell is recorded on this path, so _firstHexCell keeps the cell from an
                // earlier touch.
                if (touchPos == -Vector3.one)
                {
                    _touchBeganCellType = OperationClickType.None;
                }
                else if (Vector3.zero == touchPos)
                {
                    _touchBeganCellType = OperationClickType.None;
                }
                else
                {
                    var hexCell = GetHexCellByPosition(touchPos);
                    // GetHexCellByPosition returns null off the board or when the guide vetoes the
                    // cell; both fields then keep their previous values.
                    if (hexCell != null)
                    {
                        _touchBeganCellType = GetHexCellType(hexCell);
                        _firstHexCell = hexCell;
                    }
                }

                break;
            case TouchType.Touch_move:
                if (touchPos == -Vector3.one)
                {
                    HideWayPoint();
                    return;
                }
                else if (Vector3.zero == touchPos)
                {
                    HideWayPoint();
                    return;
                }

                var toucnPosCell = GetHexCellByPosition(touchPos);
                var cellClickType = OperationClickType.None;
                // Finger is still over the cell handled last, so there is nothing to redraw.
                if (toucnPosCell == null || toucnPosCell == _lastHexCell)
                {
                    return;
                }

                cellClickType = GetHexCellType(toucnPosCell);
                // The preview depends on where the press began and always starts at the acting
                // role's cell. From a move tile it ends with a target marker; from a
                // stand-position tile it shows only the route. Leaving the matching zone removes
                // the preview.
                if (_touchBeganCellType == OperationClickType.Move)
                {
                    if (cellClickType == OperationClickType.Move)
                    {
                        ShowWayPoint(SafeGetRoleById(_combatActionNextExecutorVo.executorId).belongHexCell.iCoord,
                            toucnPosCell.iCoord, true);
                    }
                    else
                    {
                        HideWayPoint();
                    }
                }
                else if (_touchBeganCellType == OperationClickType.Attack_Pos)
                {
                    if (cellClickType == OperationClickType.Attack_Pos)
                    {
                        ShowWayPoint(SafeGetRoleById(_combatActionNextExecutorVo.executorId).belongHexCell.iCoord,
                            toucnPosCell.iCoord, false);
                    }
                    else
                    {
                        HideWayPoint();
                    }
                }

                _lastHexCell = toucnPosCell;
                break;
            case TouchType.Touch_end:
                if (touchPos == -Vector3.one)
                {
                    HideWayPoint();
                }
                else if (Vector3.zero == touchPos)
                {
                    HideWayPoint();
                }
                else
                {
                    // The preview is removed first; the action is then chosen from the release
                    // cell, and each handler compares it with _touchBeganCellType or _firstHexCell
                    // to reject drags that end somewhere else.
                    HideWayPoint();

                    var toucnPosCell1 = GetHexCellByPosition(touchPos);
                    if (toucnPosCell1 != null)
                    {
                        ApplyLogicByOperationClickType(GetHexCellType(toucnPosCell1), toucnPosCell1);
                    }
                }

                break;
        }
    }

    public void ShakeScreen()
    {
        // Both shake the fight cell container through DOTween. This one lasts 0.1 s with strength
        // on x and y only; DOShakeScreen lasts 0.2 s with uniform strength 1 and 5 vibrations.
        CombatMap.fightCellContainer.DOShakePosition(0.1f, new Vector3(1, 1, 0), 10, 90, false, true);
    }

    public void DOShakeScreen()
    {
        CombatMap.fightCellContainer.DOShakePosition(0.2f, 1, 5, 90, false, true);
    }

    public Vector3 GetStartPos()
    {
        // World position of the acting role's cell; the two methods below give the held target's
        // cell. Each needs its key set by the touch flow before it is called.
        return CombatMap.GetHexCell(_currentKey).transform.position;
    }

    public GameObject getAttackPos()
    {
        return CombatMap.GetHexCell(_attackKey).gameObject;
    }

    public Vector3 GetAttackPos()
    {
        return CombatMap.GetHexCell(_attackKey).transform.position;
    }

    public RoleBase SafeGetRoleById(int roleId)
    {
        // Returns null for unknown ids instead of throwing, which is why callers check the result
        // before use.
        RoleBase role = null;
        _rolesDic.TryGetValue(roleId, out role);
        return role;
    }

    public RoleObject SafeGetRoleObjectById(int roleId)
    {
        // Returns the RoleObject kept by CombatManager, not the view from _rolesDic; null before a
        // battle starts.
        if (_combatManager != null)
        {
            return _combatManager.GetRoleById(roleId);
        }

        return null;
    }

    public TrapBase SafeGetPropById(int propId)
    {
        TrapBase prop = null;
        _propsDic.TryGetValue(propId, out prop);
        return prop;
    }

    public void DeleteRoleById(int roleId)
    {
        // Destroys the view and removes the entry. An unknown id is ignored.
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            Destroy(role.gameObject);
            _rolesDic.Remove(roleId);
        }
    }


    public void DeleteTrapById(int trapId)
    {
        var prop = SafeGetPropById(trapId);
        if (prop != null)
        {
            Destroy(prop.gameObject);
            _propsDic.Remove(trapId);
        }
    }

    public void EndAction(string caller = "")
    {
        // Reports that a visual step finished by letting the manager run its next action. The
        // caller string is passed through to DoAction.
        if (_combatManager != null)
        {
            _combatManager.DoAction(caller);
        }
    }

    public void EndSerial(string caller = "")
    {
        if (_combatManager != null)
        {
            _combatManager.EndSerial(caller);
        }
    }

    public void OnClick(int type)
    {
        // UI button codes: 0 wait, 1 defend, 2 open settings, 3 step the speed, 4 refresh the ult
        // flag and run the dead prediction. Other values, and any click before a battle exists, do
        // nothing.
        if (_combatManager == null)
        {
            return;
        }

        if (type == 0)
        {
            _combatManager.WaitDecision();
        }
        else if (type == 1)
        {
            _combatManager.DefenseDecision();
        }
        else if (type == 2)
        {
            APIGame.moduleManager.DispaterEventToModule("CombatModule",
                "CombatModule_Seting_show", null);
        }
        else if (type == 3)
        {
            // Steps One (1) to Two (2) to Four (3). From Four, 3 + 1 = 4 is above the range and
            // wraps to One.
            _timeSpeed = (CombatSpeedType) (byte) _timeSpeed + 1;
            if ((byte) _timeSpeed > 3)
            {
                _timeSpeed = CombatSpeedType.One;
            }

            switch (_timeSpeed)
            {
                case CombatSpeedType.One:
                    Time.timeScale = _realityTimeScale;
                    break;
                case CombatSpeedType.Two:
                    Time.timeScale = 2f;
                    break;
                // Only Four reaches this branch; its byte value 3 becomes Time.timeScale 3.
                default:
                    Time.timeScale = (byte) _timeSpeed;
                    break;
            }
        }
        else if (type == 4)
        {
            _isSelectSkilled = _combatManager.UltShowValid();
            _combatManager.DeadPredict();
        }
    }

    public void SetTimeScale(byte timeScale)
    {
        // Same mapping as OnClick type 3, but from a raw byte. Values above 3 fall back to One. A
        // value of 0 passes the check, lands in the default branch and sets Time.timeScale to 0.
        _timeSpeed = (CombatSpeedType) timeScale;
        if ((byte) _timeSpeed > 3)
        {
            _timeSpeed = CombatSpeedType.One;
        }

        switch (_timeSpeed)
        {
            case CombatSpeedType.One:
                Time.timeScale = _realityTimeScale;
                break;
            case CombatSpeedType.Two:
                Time.timeScale = 2f;
                break;
            default:
                Time.timeScale = (byte) _timeSpeed;
                break;
        }
    }

    public void OnClickAuto(bool isAuto)
    {
        if (_combatManager == null)
        {
            return;
        }

        // Turning auto on clears the board highlights first. Hero info interaction is enabled only
        // while auto is off; the manager is switched and then the flag is stored.
        if (isAuto)
        {
            CombatMap.ResetMapStatus();
        }

        APIGame.eventManager.Dispatcher(EventNotifyType.HERO_INFO_INTERACTABLE, !isAuto);
        _combatManager.AutoDecistion(isAuto);
        _isAuto = isAuto;
    }

    public void HandleSetAutoButtonStatus(bool isAuto)
    {
        // Syncs the flag and the button from outside without telling the manager.
        _isAuto = isAuto;
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_AUTO_STATUS, isAuto);
    }

    public void UpdateRoleDirection(int roleId, ICoord icoord)
    {
        // Turns the role to face the world position of the cell at icoord.
        var hexCell = CombatMap.GetHexCell(new ICoord(icoord.x, icoord.y));
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.UpdateRoleDirection(hexCell.transform.position);
        }
    }

    public void ResetRoleDirection(int roleId)
    {
        var role = SafeGetRoleById(roleId);

        if (role != null)
        {
            role.ResetRoleDirection();
        }
    }

    public RoleDirection GetRoleDirection(Transform a, Transform b)
    {
        return GetRoleDirection(a.position, b.position);
    }

    public RoleDirection GetRoleDirection(Vector3 a, Vector3 b)
    {
        // Compares screen x through FightCamera, so facing follows what the player sees rather
        // than world axes. If b is right of a on screen the result is RIGHT; equal or smaller x
        // gives LEFT. For example, a at screen x 300 and b at 420 gives RIGHT.
        var a1 = FightCamera.WorldToScreenPoint(a);
        var b1 = FightCamera.WorldToScreenPoint(b);
        var direction = RoleDirection.ROLE_DIRECTION_RIGHT;
        direction = (b1 - a1).x > 0 ? RoleDirection.ROLE_DIRECTION_RIGHT : RoleDirection.ROLE_DIRECTION_LEFT;
        return direction;
    }

    public void WaitOrDenfenseEnd()
    {
        // Clears the highlights and advances the manager after a wait or defend action.
        CombatMap.ResetMapStatus();
        _combatManager.DoAction(string.Empty);
    }

    public void ChangeScale(float scale)
    {
        foreach (var r in _rolesDic)
        {
            r.Value.ModelPos.localScale = Vector3.one * scale;
        }
    }

    public void ShowReachableTilesById(int roleId)
    {
        // Shows another role's activity tiles. The true flag skips the attack highlight pass that
        // would follow the animation.
        CombatMap.ResetMapStatus();
        SettingActivityMoveCell(roleId, true);
    }

    public void ShowReachableTilesByICoord(ICoord iCoord)
    {
        CombatMap.ResetMapStatus();
        if (_combatManager != null)
        {
            var roleObject = _combatManager.GetRoleByICoord(iCoord.x, iCoord.y);
            if (roleObject != null)
            {
                SettingActivityMoveCell(roleObject.roleData.id, true);
            }
        }
    }

    /// <summary>
    /// Clears a preview of another role's range and redraws the acting role's view. When touch is
    /// off in chapter type 5 or 9 and it is not this client's round, the board stays cleared; in
    /// other chapter types it redraws even with touch off.
    /// </summary>
    public void HideReachableTitles()
    {
        CombatMap.ResetMapStatus();
        if (!IsCombatTouchEnable())
        {
            if (ChapterType() == 5 || ChapterType() == 9)
            {
                if (!IsSelfRound())
                {
                    return;
                }
            }
        }

        _hexMap.GetHexCell(_currentKey).HexCellShowType = HexCellShowType.SELECTABLE;
        _operationType = OperationType.MoveAndAttack;
        _attackKey = null;

        // Passes false as isOtherRoleShow, so the attack highlights are drawn after the ring
        // animation ends.
        SettingMoveCell(_combatActionNextExecutorVo.executorId, false);
    }

    public void SetSpeedSprite(Image _img)
    {
        var str = "battle_speed_1";
        switch (_timeSpeed)
        {
            case CombatSpeedType.One:
                str = "battle_speed_1";
                break;
            case CombatSpeedType.Two:
                str = "battle_speed_2";
                break;
            case CombatSpeedType.Four:
                str = "battle_speed_4";
                break;
        }

        UIUtils.SetSprite(_img, str);
    }

    public void BigSkillEffectEnd(BigSkillEffectVO bigSkillVO)
    {
        if (_combatManager != null)
        {
            _combatManager.BigSkillEffectEnd(bigSkillVO);
        }
    }

    public void PassiveSkillEffectEnd(BigSkillEffectVO bigSkillVO)
    {
        if (_combatManager != null)
        {
            _combatManager.PassiveSkillEffectEnd(bigSkillVO);
        }
    }

    /// <summary>
    /// 预览伤害
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="isLong"></param>
    public void ShowEstimate(int roleId, bool isLong = false)
    {
        if (_combatManager != null)
        {
            _combatManager.ShowEstimate(roleId, isLong);
        }
    }

    public void ClickUpEstimate()
    {
        CombatPredictView.ClickUpEstimate();
    }

    public void HandleInitCombatMap(CombatInitMapVO combatInitMapVO, Resource mapResource, bool defenderView)
    {
        // Builds the board from the width, height and cell data of the init VO.
        CombatMap.CreateMap(combatInitMapVO.width, combatInitMapVO.height, combatInitMapVO.data);
    }

    public void HandleAddRoleToMap(Resource roleResource, CombatRoleData roleData)
    {
        // A duplicate id only warns and fires an event named AddRoleToCombatMap followed by the id
        // on the CombatView object, then returns without creating anything.
        if (_rolesDic.ContainsKey(roleData.id))
        {
            Log.Warn("角色已存在--------------------------->", roleData.id);
            superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<CombatView>().gameObject,
                "AddRoleToCombatMap" + roleData.id);
            return;
        }

        var gameObject = GameObjectFactory.Instance.GetGameObject("RoleBase");

        // The pooled object starts at local x -100 with no rotation.
        gameObject.transform.localPosition = new Vector3(-100, 0, 0);
        gameObject.transform.localRotation = Quaternion.identity;
        var r = gameObject.GetComponent<RoleBase>();
        // The pooled prefab may lack the component, so it is added when missing.
        if (r == null)
        {
            r = gameObject.AddComponent<RoleBase>();
        }

        var roleBase = (r as RoleBase);
        // Registered before CreateRole runs, so id lookups in _rolesDic already find it during
        // creation.
        _rolesDic.Add(roleData.id, roleBase);
        roleBase.CreateRole(_combatManager, roleResource, roleData);
    }

    public void HandleLoadFormResource(Resource roleResource, CombatRoleData roleData)
    {
        // Prepares an alternate form as a separate view under the same id and replaces any earlier
        // form stored for that id. Unlike HandleAddRoleToMap, the object's position is not reset
        // here.
        var gameObject = GameObjectFactory.Instance.GetGameObject("RoleBase");

        var r = gameObject.GetComponent<RoleBase>();
        if (r == null)
        {
            r = gameObject.AddComponent<RoleBase>();
        }

        var roleBase = (r as RoleBase);
        _rolesFormDic[roleData.id] = roleBase;
        roleBase.CreateRoleForm(_combatManager, roleResource, roleData);
    }

    public void HandleTransformRole(int roleId)
    {
        // Swaps in the form built by HandleLoadFormResource. The old view is hidden at once and
        // destroyed after 2 s. The form takes over the id in _rolesDic, resyncs its data and
        // receives the form-change end callback. If the old view was playing its death animation,
        // the form plays it too. With no prepared form, the old view is still hidden and destroyed
        // while the id keeps pointing at it.
        var role = SafeGetRoleById(roleId);
        string animationName = string.Empty;
        if (role != null)
        {
            animationName = role.GetAnimationName();
            role.SetRoleVisible(false);
            Destroy(role.gameObject, 2f);
        }

        RoleBase newRole;
        _rolesFormDic.TryGetValue(roleId, out newRole);
        if (newRole != null)
        {
            _rolesDic[roleId] = newRole;
            newRole.SetRoleVisible(true);
            newRole.SyncCombatRoleData(newRole.GetRoleData());
            newRole.RoleAnimationCallBack(Constant.ROLE_SKILL_FORMCHANGE_END);

            if (!string.IsNullOrEmpty(animationName) && animationName == Constant.ROLE_ANIMATION_DIE)
            {
                newRole.PlayAnimationByName(Constant.ROLE_ANIMATION_DIE);
            }
        }
    }

    public void HandleActionLoadResource(Resource roleResource, CombatRoleData roleData)
    {
        // Changes an existing role's form in place. For an unknown id it warns and fires an event
        // named ActionLoadResource followed by the id on the CombatView object, the same pattern
        // used for duplicate adds.
        if (!_rolesDic.ContainsKey(roleData.id))
        {
            Log.Warn("目标角色不存在--------------------------->", roleData.id);
            superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<CombatView>().gameObject,
                "ActionLoadResource" + roleData.id);
            return;
        }

        var role = SafeGetRoleById(roleData.id);
        if (role != null)
        {
            role.ChangeForm(roleResource, roleData);
        }
    }

    public void HandleTransformRoleModel(int roleId)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.TransformRoleModel();
        }
    }

    /// <summary>
    /// 增加陷阱
    /// </summary>
    /// <param name="roleResource"></param>
    /// <param name="trapVO"></param>
    public void HandleAddTrapToMap(Resource roleResource, CombatTrapVO trapVO)
    {
        // A duplicate trap id warns, fires AddTrapToCombatMapOver followed by the id, and returns.
        if (_propsDic.ContainsKey(trapVO.id))
        {
            Log.Warn("陷阱已存在--------------------------->", trapVO.id);
            superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<CombatView>().gameObject,
                "AddTrapToCombatMapOver" + trapVO.id);
            return;
        }

        // Traps reuse the pooled RoleBase prefab but are driven by a TrapBase component, added
        // when missing. World position and rotation are reset first.
        var gameObject = gameObjectFactory.GameObjectFactory.Instance.GetGameObject("RoleBase");
        gameObject.transform.position = Vector3.zero;
        gameObject.transform.rotation = Quaternion.identity;
        var b = gameObject.GetComponent<TrapBase>();
        if (b == null)
        {
            b = gameObject.AddComponent<TrapBase>();
        }

        _propsDic.Add(trapVO.id, b);
        b.Create(_combatManager, roleResource, trapVO);
    }

    public void HandleSetRoleFadeInOut(int roleId, bool visible, float duration = 1f)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.SetRoleFadeInOut(visible, duration);
        }
    }

    public void HandleSetRoleVisible(int roleId, bool visible)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.SetRoleVisible(visible);
        }
    }

    /// <summary>
    /// 改变角色的Scale
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="scale"></param>
    public void HandleSetRoleScale(int roleId, float scale)
    {
        // The scale change is passed on with a fixed 0.2 duration.
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.SetRoleScale(scale, 0.2f);
        }
    }

    /// <summary>
    /// 陷阱激活
    /// </summary>
    /// <param name="trapId"></param>
    /// <param name="visible"></param>
    public void HandleSetTrapVisible(int trapId, bool visible)
    {
        var trap = SafeGetPropById(trapId);
        if (trap != null)
        {
            trap.SetRoleVisible(visible);
        }
    }

    public void HandleSyncHpProcess(int roleId, int hp, int maxHp)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.SyncHpProcess(hp, maxHp);
        }
    }

    public void HandleSyncApProcess(int roleId, int ap, int maxAp)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.SyncApProcess(ap, maxAp);
        }
    }

    public void HandleSyncSerialElementAp(int roleId)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_SYNC_SERIALACTION_ENGRY, roleId);
    }

    public void HandleSetHpApProgressVisible(int roleId, HpApProgressState visible)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.SetHpApProgressVisible(visible);
        }
    }

    public void HandleSetDeadPredictVisible(int roleId, bool visible)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.SetDeadPredictVisible(visible);
        }
    }

    public void HandleSyncRoleData(CombatRoleData syncRoleData)
    {
        var role = SafeGetRoleById(syncRoleData.id);
        if (role != null)
        {
            role.SyncCombatRoleData(syncRoleData);
        }
    }

    public void HandleSyncRolePosition(int takerId, int x, int y)
    {
        // Role ids are tried before trap ids, so a number used by both always resolves to the
        // role.
        var role = SafeGetRoleById(takerId);
        if (role != null)
        {
            role.SyncRolePosition(x, y);
            return;
        }

        var trap = SafeGetPropById(takerId);
        if (trap != null)
        {
            trap.SyncRolePosition(x, y);
        }
    }

    public void HandleSyncTrapPosition(int trapId, int x, int y)
    {
        var prop = SafeGetPropById(trapId);
        if (prop != null)
        {
            prop.SyncRolePosition(x, y);
        }
    }

    /// <summary>
    /// 变身时设置模板对象的位置
    /// </summary>
    /// <param name="takerId"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void HandleSetTemplateRolePosition(int takerId, int x, int y)
    {
        // Same lookup order as HandleSyncRolePosition: role first, then trap.
        var role = SafeGetRoleById(takerId);
        if (role != null)
        {
            role.SetTemplatePosition(x, y);
            return;
        }

        var trap = SafeGetPropById(takerId);
        if (trap != null)
        {
            trap.SetTemplatePosition(x, y);
        }
    }

    public RoleDirection HandleRoleDirection(int roleId)
    {
        // Returns ROLE_DIRECTION_DEFAULT for unknown ids.
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            return role.roleDirection;
        }

        return RoleDirection.ROLE_DIRECTION_DEFAULT;
    }

    public void HandleSetDeadRoleStatus(int roleId, bool isShow)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.SetDeadRoleStatus(isShow);
        }
    }

    public void HandlePlayRoleAnimation(int roleId, string animationName, float normalizedTime = float.NegativeInfinity)
    {
        // Tries roles first, then traps. normalizedTime defaults to negative infinity and is
        // passed through unchanged.
        var buffRoleScript = SafeGetRoleById(roleId);
        if (buffRoleScript != null)
        {
            buffRoleScript.PlayAnimationByName(animationName, normalizedTime);
        }
        else
        {
            var trapRoleScript = SafeGetPropById(roleId);
            if (trapRoleScript != null)
            {
                trapRoleScript.PlayAnimationByName(animationName, normalizedTime);
            }
        }
    }

    public void HandleWaitRoleIdle(int roleId)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.WaitRoleIdle();
        }
    }

    public void HandleStopRoleIdle(int roleId)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StopRoleIdle();
        }
    }

    public void HandleRoleMove(int roleId, float speed, List<CombatMoveEffectVO> path, object process)
    {
        // Turns each path coord into its cell's world position before handing the array to
        // RoleMove. Every coord must exist on the map.
        var pathVector3s = new List<Vector3>();
        var role = SafeGetRoleById(roleId);
        for (var i = 0; i < path.Count; i++)
        {
            var hexCell = CombatMap.GetHexCell(new ICoord(path[i].x, path[i].y));
            pathVector3s.Add(hexCell.transform.position);
        }

        RoleMove(roleId, speed, pathVector3s.ToArray(), process);
    }

    public void HandleMoveWaveByPath(int roleId, string beginPoint, string effectName, List<ICoord> path, float speed,
        BaseProcess skillPro)
    {
        // Unlike HandleRoleMove, positions come from GetCellPostions, which computes them from
        // cell (0,0) and fixed spacing instead of reading each cell's transform.
        var pathVector = new List<Vector3>();
        var role = SafeGetRoleById(roleId);
        for (var i = 0; i < path.Count; i++)
        {
            pathVector.Add(GetCellPostions(new ICoord(path[i].x, path[i].y)));
        }

        if (role != null)
            role.MoveWaveByPath(beginPoint, effectName, pathVector, speed, skillPro);
    }

    /// <summary>
    /// 获取某个Icoord在画布上的position
    /// </summary>
    /// <param name="icoord"></param>
    /// <returns></returns>
    public Vector3 GetCellPostions(ICoord icoord)
    {
        // Positions follow a skewed grid from cell (0,0): x = col * 1.42 - row * 0.71 and z = row
        // * 0.81, both added to that cell's world position, with y copied from it. For (2,1) the
        // offset is x 2.13 and z 0.81.
        var cellWidth = 1.42f;
        var cellHeight = 0.81f;

        HexCell ceenter = null;
        ceenter = CombatMap.GetHexCell(new ICoord(0, 0));
        var posX = (icoord.x * cellWidth - (icoord.y * cellWidth) * 0.5f) + ceenter.transform.position.x;
        var posZ = (icoord.y * cellHeight) + ceenter.transform.position.z;
        var hexCell = CombatMap.GetHexCell(icoord);
        return new Vector3(posX, ceenter.transform.position.y, posZ);
    }

    public void HandleRoleMoveWithStartAndEnd(int roleId, List<CombatMoveEffectVO> path, float walkStartDuration,
        float walkEndDuration, float walkDuration, float walkLoopTime, object process)
    {
        // Like HandleRoleMove, but with separate timings for walk start, loop and end. The role is
        // not null-checked here, so the id must exist.
        var pathVector3s = new List<Vector3>();
        var role = SafeGetRoleById(roleId);
        for (var i = 0; i < path.Count; i++)
        {
            var hexCell = CombatMap.GetHexCell(new ICoord(path[i].x, path[i].y));
            pathVector3s.Add(hexCell.transform.position);
        }

        role.RoleMoveWithStartAndEnd(pathVector3s.ToArray(), walkStartDuration, walkEndDuration, walkDuration,
            walkLoopTime,
            process);
    }

    public void HandlePlayTipsByData(int roleId, SkillTip hpTip, bool immediate = false)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.PlayTipsAndBlood(hpTip, immediate);
        }
    }

    public void HandleCombatOver(CombatActionCombatOverVO overVO)
    {
        // Restores the normal time scale first. It then passes a UnityEvent through
        // COMBAT_END_ANIMATION whose listener opens the battle report, dispatches COMBAT_GAME_OVER
        // and sets isGameOver. The report handlers below share this shape and differ only in the
        // view they open.
        Time.timeScale = _realityTimeScale;
        UnityEvent rcallBack = new UnityEvent();
        rcallBack.AddListener(delegate()
        {
            APIGame.moduleManager.DispaterEventToModule("CombatModule",
                "CombatModule_Report_show", null);
        });
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_END_ANIMATION, rcallBack);
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_GAME_OVER);
        isGameOver = true;
    }

    public void HandleShowCombatReportView(object combatResult)
    {
        Time.timeScale = _realityTimeScale;
        UnityEvent rcallBack = new UnityEvent();
        rcallBack.AddListener(delegate()
        {
            // A CombatResult payload opens the guild expedition report; any other payload goes to
            // the regular report view.
            if (combatResult is CombatResult)
            {
                APIGame.moduleManager.DispaterEventToModule("CombatModule",
                    "CombatModule_GuildExpedition_Report_show", combatResult);
            }
            else
            {
                APIGame.moduleManager.DispaterEventToModule("CombatModule",
                    "CombatModule_Report_show", combatResult);
            }
        });
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_END_ANIMATION, rcallBack);
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_GAME_OVER);
        isGameOver = true;
    }

    /// <summary>
    /// 竞技场战斗结束显示结算页面
    /// </summary>
    /// <param name="combatResult"></param>
    public void HandleShowArenaReportView(object combatResult)
    {
        Time.timeScale = _realityTimeScale;
        UnityEvent rcallBack = new UnityEvent();
        rcallBack.AddListener(delegate()
        {
            APIGame.moduleManager.DispaterEventToModule("CombatModule",
                "CombatModule_ArenaReport_show", combatResult);
        });
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_END_ANIMATION, rcallBack);
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_GAME_OVER);
        isGameOver = true;
    }

    public void HandleShowEndlessReportView(object endlessDashboard)
    {
        Time.timeScale = _realityTimeScale;
        UnityEvent rcallBack = new UnityEvent();
        rcallBack.AddListener(delegate()
        {
            APIGame.moduleManager.DispaterEventToModule("CombatReportModule",
                "EndlesswarCombatModule_Report_show", endlessDashboard);
        });
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_END_ANIMATION, rcallBack);
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_GAME_OVER);
        isGameOver = true;
    }

    /// <summary>
    /// 设置当前角色是谁
    /// </summary>
    /// <param name="nextExecutor"></param>
    public void HandleSetNextExecutor(CombatActionNextExecutorVO nextExecutor)
    {
        // Stores the decision data without touching the board.
        _combatActionNextExecutorVo = nextExecutor;
    }

    public void HandleExecutorRole(CombatActionNextExecutorVO nextExecutor)
    {
        // Starts the player's decision for the next executor: clears the board, hides the hero
        // panel, stores the decision data and draws the animated move range (no data argument).
        // ShouldMoveAndAttack then advances the manager with DoAction. Nothing happens if the
        // executor has no view.
        RoleBase role = SafeGetRoleById(nextExecutor.executorId);
        if (role != null)
        {
            CombatMap.ResetMapStatus();
            SetHeroInfoState(false);
            _combatActionNextExecutorVo = nextExecutor;
            _operationType = OperationType.MoveAndAttack;

            _attackKey = null;
            ApplyLogicByOperationType(_operationType);
        }
    }

    public void HandleShowDefenseEffect(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.CreateWaitAndDenfense("common_defend");
        }
    }

    public void HandleShowWaitEffect(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.CreateWaitAndDenfense("common_wait");
        }
    }

    /// <summary>
    /// 发射远程技能
    /// </summary>
    /// <param name="arrowName"></param>
    /// <param name="attackId"></param>
    /// <param name="beganRoleID"></param>
    /// <param name="endRoleId"></param>
    /// <param name="speed"></param>
    /// <param name="arrowAngle"></param>
    /// <param name="beginPoint"></param>
    /// <param name="endPoint"></param>
    /// <param name="isSkill"></param>
    /// <param name="skillPro"></param>
    /// <param name="arrowShape"></param>
    public void HandleCreateArrow(string arrowName, int attackId, int beganRoleID, int endRoleId, float speed,
        float arrowAngle,
        string beginPoint, string endPoint, bool isSkill,
        BaseProcess skillPro, int arrowShape = 1)
    {
        // The projectile is spawned by the attacker's view but flies from beganRole to endRole,
        // which need not be the attacker. Missing begin or end roles are passed on as null.
        var role = SafeGetRoleById(attackId);
        var beganRole = SafeGetRoleById(beganRoleID); //开始角色(发射方)
        var endRole = SafeGetRoleById(endRoleId);
        if (role != null)
        {
            role.CreateArrow(arrowName, beganRole, endRole, speed, arrowAngle, beginPoint, endPoint, isSkill, skillPro,
                arrowShape);
        }
    }

    /// <summary>
    /// 创建子弹
    /// </summary>
    /// <param name="arrowName"></param>
    /// <param name="attackId"></param>
    /// <param name="beganRoleID"></param>
    /// <param name="endRoleId"></param>
    /// <param name="time"></param>
    /// <param name="delayTime"></param>
    /// <param name="arrowAngle"></param>
    /// <param name="beginPoint"></param>
    /// <param name="endPoint"></param>
    /// <param name="isSkill"></param>
    /// <param name="skillPro"></param>
    /// <param name="arrowShape"></param>
    public void HandleCreateArrow(string arrowName, int attackId, int beganRoleID, int endRoleId, float time,
        float delayTime,
        float arrowAngle,
        string beginPoint, string endPoint, bool isSkill,
        BaseProcess skillPro, int arrowShape = 1)
    {
        // Time-based overload: a flight time and a start delay take the place of the speed.
        var role = SafeGetRoleById(attackId);
        var beganRole = SafeGetRoleById(beganRoleID); //开始角色(发射方)
        var endRole = SafeGetRoleById(endRoleId);
        if (role != null)
        {
            role.CreateArrow(arrowName, beganRole, endRole, time, delayTime, arrowAngle, beginPoint, endPoint, isSkill, skillPro,
                arrowShape);
        }
    }

    /// <summary>
    /// 发射远距离技能
    /// </summary>
    /// <param name="arrowName"></param>
    /// <param name="beganRoleId"></param>
    /// <param name="endRoleId"></param>
    /// <param name="speed"></param>
    /// <param name="beginPoint"></param>
    /// <param name="endPoint"></param>
    /// <param name="isSkill"></param>
    /// <param name="skillPro"></param>
    /// <param name="arrowShape"></param>
    public void HandleCreateArrow(string arrowName, int beganRoleId, int endRoleId, float speed, string beginPoint,
        string endPoint, bool isSkill,
        BaseProcess skillPro, int arrowShape)
    {
        // Here the launching role spawns the projectile itself and is also its starting role.
        var beganRole = SafeGetRoleById(beganRoleId);
        var endRole = SafeGetRoleById(endRoleId);
        if (beganRole != null)
        {
            beganRole.CreateArrow(arrowName, beganRole, endRole, speed, beginPoint, endPoint, isSkill, skillPro,
                arrowShape);
        }
    }

    /// <summary>
    /// 发射远距离技能携带路径
    /// </summary>
    /// <param name="arrowName"></param>
    /// <param name="attackId"></param>
    /// <param name="speed"></param>
    /// <param name="beginPoint"></param>
    /// <param name="path"></param>
    /// <param name="duration"></param>
    /// <param name="isSkill"></param>
    /// <param name="skillPro"></param>
    /// <param name="arrowShape"></param>
    public void HandleCreateArrowWithPath(string arrowName, int attackId, float speed, string beginPoint,
        List<ICoord> path, float duration,
        bool isSkill,
        BaseProcess skillPro, int arrowShape)
    {
        // Path points come from the map's GetHexPosition. The attacker is not null-checked, so the
        // id must exist.
        var paths = GetPositionByICoord(path);
        var role = SafeGetRoleById(attackId);
        role.CreateArrow(arrowName, role, paths, speed, beginPoint, duration, isSkill, skillPro, arrowShape);
    }

    public Vector3[] GetPositionByICoord(List<ICoord> path)
    {
        var paths = new List<Vector3>();
        for (var i = 0; i < path.Count; i++)
        {
            var vector = CombatMap.GetHexPosition(path[i].x, path[i].y);
            paths.Add(vector);
        }

        return paths.ToArray();
    }

    public void HandleLightning(int attackId, int beganRoleID, List<int> pathRoles, string beginPoint, string endPoint,
        float duration,
        BaseProcess skillPro, EmissionBaseType type = EmissionBaseType.lighting)
    {
        // Builds the chain as role views in pathRoles order; unknown ids become null entries in
        // that list.
        var role = SafeGetRoleById(attackId); //发射子弹角色
        var beganRole = SafeGetRoleById(beganRoleID); // 子弹初始的点
        var path = new List<RoleBase>(); //子弹跳动的点
        foreach (var r in pathRoles)
        {
            var beatXPos = SafeGetRoleById(r);
            path.Add(beatXPos);
        }

        if (role != null)
        {
            role.CreateLightning(beganRole, path, beginPoint, endPoint, duration, skillPro, type);
        }
    }

    public void HandleAddBuffToCombatRole(int roleId, string buffCode, string buffPrefabName, float scale)
    {
        // Does nothing for ids that are not in _rolesDic; the buff methods below follow the same
        // rule.
        if (_rolesDic.ContainsKey(roleId))
        {
            RoleBase roleBase;
            _rolesDic.TryGetValue(roleId, out roleBase);

            if (roleBase != null)
            {
                roleBase.AddBuffByName(buffCode, buffPrefabName, scale);
            }
        }
    }

    public void HandleAddBuffToCombatRoleByModel(int roleId, string buffCode, string buffPrefabName,
        string animationName, string point)
    {
        if (_rolesDic.ContainsKey(roleId))
        {
            RoleBase roleBase;
            _rolesDic.TryGetValue(roleId, out roleBase);

            if (roleBase != null)
            {
                roleBase.AddBuffByGameobject(buffCode, buffPrefabName, animationName, point);
            }
        }
    }

    public void PlayerBuffAnimation(int roleId, string key, string animationName)
    {
        if (_rolesDic.ContainsKey(roleId))
        {
            RoleBase roleBase;
            _rolesDic.TryGetValue(roleId, out roleBase);

            if (roleBase != null)
            {
                roleBase.PlayerBuffAnimation(key, animationName);
            }
        }
    }

    public void HandleRemoveBuffToCombatRole(int roleId, string buffCode)
    {
        if (_rolesDic.ContainsKey(roleId))
        {
            RoleBase roleBase;
            _rolesDic.TryGetValue(roleId, out roleBase);
            if (roleBase != null)
            {
                roleBase.RemoveBuffByName(buffCode);
            }
        }
    }

    public void HandleRemoveAllBuffs(int roleId)
    {
        RoleBase roleBase;
        _rolesDic.TryGetValue(roleId, out roleBase);
        if (roleBase != null)
        {
            roleBase.RemoveAllBuff();
        }
    }

    public void HandleShowUltActive(object ultId)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_CAN_USE_BIG_SKILL, ultId);
    }

    public void HandlePlaySkillAnimation(int attackId, int targetId, string animationName, bool needDirection)
    {
        // Sets facing first so the animation plays in the new direction.
        HandleActionRoleDirection(attackId, targetId, needDirection);
        HandlePlayRoleAnimation(attackId, animationName);
    }

    public void HandleActionRoleDirection(int attackId, int targetId, bool needDirection)
    {
        // Self-targeted actions change nothing. Otherwise the attacker faces the target on screen,
        // and an enemy target not in stone state turns to face back only when needDirection is
        // set. Both ids must resolve to views.
        if (attackId != targetId)
        {
            RoleBase role = SafeGetRoleById(attackId);
            RoleBase target = SafeGetRoleById(targetId);
            RoleDirection direction = GetRoleDirection(role.transform, target.transform);
            role.roleDirection = direction;
            if (!target.IsStone() && target.GetRoleData().teamType != role.GetRoleData().teamType)
            {
                if (needDirection)
                {
                    target.roleDirection = ((role.roleDirection != RoleDirection.ROLE_DIRECTION_LEFT)
                        ? RoleDirection.ROLE_DIRECTION_LEFT
                        : RoleDirection.ROLE_DIRECTION_RIGHT);
                }
            }
        }
    }

    public void HandleSetRoleDirection(int roleId, ICoord targetICoord)
    {
        RoleBase role = SafeGetRoleById(roleId);
        HexCell hexCell = CombatMap.GetHexCell(targetICoord);
        RoleDirection direction = GetRoleDirection(role.transform, hexCell.transform);
        role.roleDirection = direction;
    }

    public void HandleSkillBeatBack(int attackId, int targetId, bool beatback)
    {
        // With no beat back, each living role not in stone state takes the direction its own
        // GetRoleDirection reports. With beat back, nothing changes here.
        if (!beatback)
        {
            RoleBase role = SafeGetRoleById(attackId);
            RoleBase target = SafeGetRoleById(targetId);
            if ((role != null) && !role.IsDead() && !role.IsStone())
            {
                role.roleDirection = role.GetRoleDirection();
            }

            if ((target != null) && !target.IsDead() && !target.IsStone())
            {
                target.roleDirection = target.GetRoleDirection();
            }
        }
    }

    public void HandleSkillEffectRoleMove(int roleId, List<ICoord> path, float speed, object process)
    {
        // Converts the path to cell world positions before moving; the trap variant below does the
        // same.
        Vector3[] paths = GetPositionArrayByPath(path.ToArray());
        RoleMoveBySkillEffectPath(roleId, paths, speed, process);
    }

    public void HandleSkillEffectTrapMove(int trapId, List<ICoord> path, float speed)
    {
        Vector3[] paths = GetPositionArrayByPath(path.ToArray());
        TrapMoveBySkillEffectPath(trapId, paths, speed);
    }

    public void HandleSkillEffectRoleMoveToPoint(int roleId, int targetId, string point, float speed)
    {
        RoleBase role = SafeGetRoleById(roleId);
        RoleBase target = SafeGetRoleById(targetId);
        if (role != null)
        {
            role.RoleMoveToPoint(target, point, speed);
        }
    }

    public void HandleSkillHitBack(int takerId, ICoord[] path, float duration, BaseProcess skillPro)
    {
        Vector3[] paths = GetPositionArrayByPath(path);
        RoleBase role = SafeGetRoleById(takerId);
        if (role != null)
        {
            role.SkillHitBack(paths, duration, skillPro);
        }
    }

    public Vector3[] GetPositionArrayByPath(ICoord[] path)
    {
        List<Vector3> paths = new List<Vector3>();
        for (int i = 0; i < path.Length; i++)
        {
            // Each coord must map to an existing cell.
            HexCell cell = CombatMap.GetHexCell(path[i]);
            paths.Add(cell.transform.position);
        }

        return paths.ToArray();
    }

    public void RoleMoveBySkillEffectPath(int roleId, Vector3[] path, float speed, object process)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.RoleMoveBySkillEffectPath(path, speed, process);
        }
    }

    public void TrapMoveBySkillEffectPath(int trapId, Vector3[] path, float speed)
    {
        TrapBase trap = SafeGetPropById(trapId);
        if (trap != null)
        {
            trap.TrapMoveBySkillEffectPath(path, speed);
        }
    }

    public void HandleSkillEffectMoveByPath(int roleId, List<string> effectsName, List<ICoord> path, float duration,
        SkillProcess skillPro)
    {
        // Starts one coroutine per tile with cumulative delays of i * duration; for example 3
        // tiles at 0.2 give 0, 0.2 and 0.4 s. Only the last tile carries isEnd, which reaches the
        // manager through EffectPassHexCell. The coroutines run on APIGame's instance.
        float currentTime = 0f;
        for (int i = 0; i <= path.Count - 1; i++)
        {
            ICoord point = path[i];
            bool isEnd = false;
            if (i == path.Count - 1)
            {
                isEnd = true;
            }

            APIGame.Instance().StartCoroutine(CreatePassRoadEffect(roleId, effectsName, point, currentTime, isEnd,
                skillPro));
            currentTime += duration;
        }
    }

    public IEnumerator CreatePassRoadEffect(int roleId, List<string> effectsName, ICoord iCoord, float duration,
        bool isEnd, SkillProcess skillPro)
    {
        // After its delay, loads every named effect, parents each to the tile on the FightEffect
        // layer and destroys it after 1 s, playing that effect's sounds. The manager is told the
        // tile was passed right after the loads are requested and does not wait for the asset
        // callbacks. A failed load only logs, but its sound is still attempted.
        yield return new WaitForSeconds(duration);

        var hexCell = CombatMap.GetHexCell(iCoord);
        foreach (var effName in effectsName)
        {
            assetManager.AssetManager.Instance.GetAsset<EffectScriptableObject>(effName,
                delegate(EffectScriptableObject effectScriptableObject)
                {
                    if (effectScriptableObject == null)
                    {
                        Debug.LogError(effName + "未找到!");
                    }
                    else
                    {
                        GameObject gameObject = Instantiate(effectScriptableObject.EffectPrefab);
                        gameObject.transform.parent = hexCell.transform;
                        gameObject.transform.localPosition = Vector3.zero;
                        TransfromUtils.SetTransforLayer(gameObject, "FightEffect");
                        Destroy(gameObject, 1f);
                    }

                    HandlePlaySound(roleId, effName);
                });
        }

        HandleEffectPassHexCell(iCoord.x, iCoord.y, isEnd, skillPro);
    }

    public void HandlePlaySound(int roleId, string effectConfigName, bool loop = false)
    {
        // Sound work runs as a coroutine on APIGame's instance so it can wait for configured start
        // times.
        APIGame.Instance().StartCoroutine(OnPlaySound(roleId, effectConfigName, loop));
    }

    public void HandleStopSound(int roleId, string effectConfigName)
    {
        APIGame.Instance().StartCoroutine(OnStopSound(roleId, effectConfigName));
    }

    private IEnumerator OnPlaySound(int roleId, string effectConfigName, bool loop)
    {
        // Waits for the first entry's startTime once, then plays all entries together, so only the
        // first entry's delay is applied. Sounds are keyed by the role id as a string and read the
        // role view's animation resource, so the view must exist.
        var audioList = DataHelper.GetEffectAudios(effectConfigName);
        if (audioList != null && audioList.Count > 0)
        {
            yield return new WaitForSeconds(audioList[0].startTime);
            foreach (var audio in audioList)
            {
                APIGame.audioManager.PlayRoleSoundFx(roleId.ToString(),
                    SafeGetRoleById(roleId).GetRoleResource().animation, audio.audioName, loop);
            }
        }
    }

    private IEnumerator OnStopSound(int roleId, string effectConfigName)
    {
        // Waits one frame, then stops every listed sound under the role's key.
        yield return null;

        var audioList = DataHelper.GetEffectAudios(effectConfigName);
        if (audioList != null && audioList.Count > 0)
        {
            foreach (var audio in audioList)
            {
                APIGame.audioManager.StopSoundFx(roleId.ToString(), audio.audioName);
            }
        }
    }

    public void HandleEffectPassHexCell(int x, int y, bool isEnd, SkillProcess skillPro)
    {
        _combatManager.EffectPassHexCell(x, y, isEnd, skillPro);
    }

    public void HandleCreateSkillEffect(string sfxName, int takerId, BaseProcess skillPro)
    {
        RoleBase role = SafeGetRoleById(takerId);
        if (role != null)
        {
            role.CreateEffect(sfxName, skillPro);
        }
    }

    public void HandleStartStoneGray(int roleId)
    {
        // Stone, time stop and frozen each pair a visual start with pausing all animation, and
        // their stop counterparts resume it.
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StartStoneGray();
            role.PauseAllAnimation();
        }
    }

    public void HandleStopStoneGray(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StopStoneGray();
            role.ResumeAllAnimation();
        }
    }

    public void HandleStartTimeStopped(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StartTimeStop();
            role.PauseAllAnimation();
        }
    }

    public void HandleStopTimeStopped(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StopTimeStop();
            role.ResumeAllAnimation();
        }
    }

    public void HandleStartFrozen(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StartFrozen();
            role.PauseAllAnimation();
        }
    }

    public void HandleStopFrozen(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StopFrozen();
            role.ResumeAllAnimation();
        }
    }

    public void ResumeAllAnimation(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.ResumeAllAnimation();
        }
    }


    public void HandleStartNihility(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StartNihility();
        }
    }

    public void HandleStopNihility(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StopNihility();
        }
    }

    public void HandleStartMirror(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StartMirror();
        }
    }

    public void HandleStopMirror(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StopMirror();
        }
    }

    public void HandleStartSmaller(int roleId, float scale)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StartSmaller(scale);
        }
    }

    public void HandleStopSmaller(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StopSmaller();
        }
    }

    public void HandleDOStartSmaller(int roleId, float scale, float duration)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.DOStartSmaller(scale, duration);
        }
    }

    public void HandleDOResetSmaller(int roleId, float duration)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.DOResetSmaller(duration);
        }
    }

    public void HandleStartCrazy(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StartCrazy();
        }
    }

    public void HandleStopCrazy(int roleId)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.StopCrazy();
        }
    }

    public void HandleShowUltEffect(int roleId,
        Dictionary<string, List<CombatHittableTargetsEntryVO>> ultHittableTargets)
    {
        // Switches the executor to its ult targets. It swaps in ultHittableTargets, clears the
        // previous attack highlights from the old _attackKeys, sets _useUlt, then redraws the move
        // range, the own cell and the attack cells without animation. HandleCloseUltEffect below
        // does the same with the normal targets and _useUlt false.
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_USE_BIG_SKILL_EFFECT, true);
        _operationType = OperationType.MoveAndAttack;
        _combatActionNextExecutorVo.hittableTargets = ultHittableTargets;
        ClearAttackCell();
        _useUlt = true;
        CombatMap.ResetMapStatus();
        SettingMoveCellWithoutAnim(_combatActionNextExecutorVo.executorId);
        SettingCurrentRoleSelect();
        SettingAttackCell();
    }

    public void HandleCloseUltEffect(int roleId,
        Dictionary<string, List<CombatHittableTargetsEntryVO>> hittableTargets)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_USE_BIG_SKILL_EFFECT, false);
        _operationType = OperationType.MoveAndAttack;
        _combatActionNextExecutorVo.hittableTargets = hittableTargets;
        ClearAttackCell();
        _useUlt = false;
        CombatMap.ResetMapStatus();
        SettingMoveCellWithoutAnim(_combatActionNextExecutorVo.executorId);
        SettingCurrentRoleSelect();
        SettingAttackCell();
    }

    public void HandleClearUltPrepareAndActive()
    {
        _useUlt = false;
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_CLEAR_ULT_PREPARE_ACTIVE, true);
    }

    public void HandleAddUltEffectOnRole(int roleId)
    {
        // Loads both ult effect assets and attaches each to the role when its callback arrives,
        // keeping the instances for removal. The first sound loops; the second plays once.
        var f1 = new System.Action<EffectScriptableObject>(delegate(EffectScriptableObject _obj)
        {
            _ultEffect01 = CreateUltEffectToRole(roleId, _obj);
        });
        AssetManager.Instance.GetAsset(Constant.ULT_EFFECT_ASSETS_01, f1);
        var f2 = new System.Action<EffectScriptableObject>(delegate(EffectScriptableObject _obj)
        {
            _ultEffect02 = CreateUltEffectToRole(roleId, _obj);
        });
        AssetManager.Instance.GetAsset(Constant.ULT_EFFECT_ASSETS_02, f2);
        HandlePlaySound(roleId, Constant.ULT_EFFECT_ASSETS_01, true);
        HandlePlaySound(roleId, Constant.ULT_EFFECT_ASSETS_02);
    }

    public void HandleRemoveUltEffectFromRole(int roleId)
    {
        // Destroys whichever instances were created, then stops the sounds of the first asset
        // only.
        if (_ultEffect01 != null)
        {
            Destroy(_ultEffect01);
        }

        if (_ultEffect02 != null)
        {
            Destroy(_ultEffect02);
        }

        HandleStopSound(roleId, Constant.ULT_EFFECT_ASSETS_01);
    }

    /// <summary>
    /// 重置地图状态
    /// </summary>
    public void HandleResetMapStatus()
    {
        // Pending pop-in coroutines are stopped before the reset so none of them re-highlights a
        // cell afterwards.
        StopMoveCellAnimation();
        CombatMap.ResetMapStatus();
    }

    /// <summary>
    /// 显示左边英雄的信息
    /// </summary>
    /// <param name="isOn"></param>
    public void SetHeroInfoState(bool isOn)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.HERO_INFO_IS_ON, isOn);
    }

    public void HandleReleaseDeadlyHook(int attackId, int targetId, ICoord dest)
    {
        // Same facing rules as HandleActionRoleDirection with needDirection always on. Both ids
        // must resolve to views, even when they are equal.
        RoleBase role = SafeGetRoleById(attackId);
        RoleBase target = SafeGetRoleById(targetId);
        if (attackId != targetId)
        {
            RoleDirection direction = GetRoleDirection(role.transform, target.transform);
            role.roleDirection = direction;
            if (!target.IsStone() && target.GetRoleData().teamType != role.GetRoleData().teamType)
            {
                target.roleDirection = ((role.roleDirection != RoleDirection.ROLE_DIRECTION_LEFT)
                    ? RoleDirection.ROLE_DIRECTION_LEFT
                    : RoleDirection.ROLE_DIRECTION_RIGHT);
            }
        }

        role.ReleaseDeadlyHook(target, dest);
    }

    public void HandleInitActionSerial(List<CombatSerialElementVO> serialElement)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_SERIALACTION_INIT, serialElement);
    }

    public void HandleSetActionSerial(List<CombatSerialActionUnitVO> serialActionUnitVO)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_SERIALACTION_STEP, serialActionUnitVO);
    }

    public void HandleResetActionSerialHead(int roleId)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_SERIALACTION_RESETHEAD, roleId);
    }

    public void HandleDoInitMapBlock(List<SiteBarrier> block)
    {
        // Barriers whose coordinates are not on the map are skipped.
        foreach (var siteBarrier in block)
        {
            var cell = _hexMap.GetHexCell(new ICoord(siteBarrier.x, siteBarrier.y));
            if (cell != null)
            {
                cell.AddBlock(siteBarrier);
            }
        }
    }

    public void HandleBigSkillEffect(BigSkillEffectVO bigSkillVO)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_BIG_SKILL, bigSkillVO);
    }

    public void HandlePassiveSkillEffect(BigSkillEffectVO bigSkillVO)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_PASSIVE_SKILL, bigSkillVO);
    }

    public bool IsCombatTouchEnable()
    {
        return (_combatManager != null) && _combatManager.touchUIEnabled;
    }

    public int ChapterType()
    {
        if (_combatManager != null)
        {
            return _combatManager.ChapterType;
        }

        return 0;
    }

    public bool IsSelfRound()
    {
        return _combatManager != null && _combatManager.IsMyRound;
    }

    public bool IsMonsterTemplate(int roleId)
    {
        return _combatManager != null ? _combatManager.IsMonsterTemplate(roleId) : false;
    }

    public ReplayCombatVO ReplayCombatVO()
    {
        if (_combatManager != null)
        {
            return _combatManager.ReplayCombatVO;
        }

        return null;
    }

    public int GetReserveRoleId()
    {
        if (_combatManager != null)
        {
            return _combatManager.GetReserveRoleId();
        }

        return 0;
    }

    /// <summary>
    /// 通知可召唤英灵
    /// </summary>
    /// <param name="reserveMembers"></param>
    /// <param name="showChooseHeroView"></param>
    public void HandleEndlessCanSummon(List<Tuple<CombatInitReserveRoleVO, bool>> reserveMembers,
        bool showChooseHeroView = false)
    {
        // A null list leaves summon selection: the bottom select bar is hidden and the action
        // buttons and turn-order heroes become interactable again.
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_ENDLESS_CAN_SUMMON, reserveMembers);
        if (reserveMembers == null)
        {
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_ENDLESS_SHOW_SELECT_BOTTOM, false);
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INTERACTABLE_BUTTON, true);
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INTERACTABLE_SERIALATION_HERO, true);
        }

        if (showChooseHeroView)
        {
            APIGame.moduleManager.DispaterEventToModule("CombatModule",
                "CombatModule_EndlessBoss_show", reserveMembers);
        }
    }

    public void HandleUpdateEndlessBossStatus(object reportVO)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_UPDATE_ENDLESS_BOSS, reportVO);
    }

    public void PrepareSummonReserveRole(int roldId)
    {
        if (_combatManager != null)
            _combatManager.PrepareSummonReserveRole(roldId);
    }

    public void CombatReportClose(bool reportClose)
    {
        if (_combatManager != null)
            _combatManager.CombatReportClose(reportClose);
    }

    public void LadderEmotion(long actorId, long gameId, string edata)
    {
        if (_combatManager != null)
            _combatManager.LadderEmotion(actorId, gameId, edata);
    }

    public void HandleShowAvailableSummonTile(List<ICoord> availableTiles)
    {
        // Enters summon placement: highlights the given tiles, shows the bottom select bar and
        // disables other controls until a tile is chosen or the mode is cancelled.
        HandleResetMapStatus();
        _operationType = OperationType.AvailableSummonTiles;
        ApplyLogicByOperationType(_operationType, availableTiles);
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_ENDLESS_SHOW_SELECT_BOTTOM, true);
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INTERACTABLE_BUTTON, false);
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INTERACTABLE_SERIALATION_HERO, false);
    }

    public void CancelSummonHero()
    {
        // Undoes summon mode only while it is active, clearing the reserved role with id 0 and
        // re-enabling the controls. In every case it then returns to MoveAndAttack, or to None in
        // chapter type 5 or 9 when it is not this client's round.
        if (_operationType == OperationType.AvailableSummonTiles)
        {
            CombatMap.RecoverSelectStatus();
            SetHeroInfoState(false);
            _combatManager.ReserveRoleId(0);
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_ENDLESS_SHOW_SELECT_BOTTOM, false);
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INTERACTABLE_BUTTON, true);
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INTERACTABLE_SERIALATION_HERO, true);
            superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
        }


        _operationType = OperationType.MoveAndAttack;
        if (_combatManager.ChapterType == 5 ||
            _combatManager.ChapterType == 9)
        {
            if (!_combatManager.IsMyRound)
            {
                _operationType = OperationType.None;
                return;
            }
        }

        _attackKey = null;
        // Passing false rather than null makes ShouldMoveAndAttack redraw at once, without the
        // ring animation.
        ApplyLogicByOperationType(_operationType, false);
    }

    private GameObject CreateBossSummonEffect(Transform transform)
    {
        var obj = GameObjectFactory.Instance.GetGameObject("common_effect_summon_boss");
        obj.transform.SetParent(transform, false);
        obj.transform.localPosition = Vector3.zero;
        TransfromUtils.SetTransforLayer(obj, "Fight");
        return obj;
    }

    private Image GetSummonBossImage(GameObject obj)
    {
        // These child paths must match the hierarchy of the summon effect prefab.
        var img = obj.transform.Find("touxiang/Hero_top (1)/Hero_img").GetComponent<Image>();
        return img;
    }

    private Image GetSummonBossBoard(GameObject obj)
    {
        var img = obj.transform.Find("touxiang/Hero_top (1)/Hero_board").GetComponent<Image>();
        return img;
    }

    public void HandleShowBossSummonEffect(int roleId, HeroCardVO cardVO, BaseProcess reserveProcess)
    {
        // Attaches the boss summon effect to the role and fills its portrait and border from the
        // card. After 1 s the manager is told the effect ended, and the object is destroyed 0.3 s
        // after that.
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            var obj = CreateBossSummonEffect(role.transform);
            var image = GetSummonBossImage(obj);
            cardVO.SetIcon(image);
            var borderImage = GetSummonBossBoard(obj);
            UIUtils.SetSprite(borderImage, cardVO.borderImage);
            APIGame.Instance().StartCoroutine(SummonRoleEffectEnd(obj, 1f, roleId, reserveProcess));
        }
    }

    private GameObject CreateMercenarySummonEffect(Transform transform)
    {
        var obj = GameObjectFactory.Instance.GetGameObject("common_effect_summon_mercenary");
        obj.transform.SetParent(transform, false);
        obj.transform.localPosition = Vector3.zero;
        TransfromUtils.SetTransforLayer(obj, "Fight");
        return obj;
    }

    private Image GetSummonMercenaryImage(GameObject obj)
    {
        var img = obj.transform.Find("GameObject/Hero_top (1)/Hero_img").GetComponent<Image>();
        return img;
    }

    private Image GetSummonMercenaryBoard(GameObject obj)
    {
        var img = obj.transform.Find("GameObject/Hero_top (1)/Hero_board").GetComponent<Image>();
        return img;
    }

    public void HandleShowMercenarySummonEffect(int roleId, HeroCardVO cardVO, BaseProcess reserveProcess)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            var obj = CreateMercenarySummonEffect(role.transform);
            var image = GetSummonMercenaryImage(obj);
            cardVO.SetIcon(image);
            var borderImage = GetSummonMercenaryBoard(obj);
            UIUtils.SetSprite(borderImage, cardVO.borderImage);
            APIGame.Instance().StartCoroutine(SummonRoleEffectEnd(obj, 1f, roleId, reserveProcess));
        }
    }

    private GameObject CreateMonsterSummonEffect(Transform transform)
    {
        var obj = GameObjectFactory.Instance.GetGameObject("common_effect_summon_minion");
        obj.transform.SetParent(transform, false);
        obj.transform.localPosition = Vector3.zero;
        TransfromUtils.SetTransforLayer(obj, "Fight");
        return obj;
    }

    public void HandleShowMonsterSummonEffect(int roleId, BaseProcess reserveProcess)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            var obj = CreateMonsterSummonEffect(role.transform);
            APIGame.Instance().StartCoroutine(SummonRoleEffectEnd(obj, 1f, roleId, reserveProcess));
        }
    }

    private IEnumerator SummonRoleEffectEnd(GameObject obj, float delay, int roleId, BaseProcess reserveProcess)
    {
        // Runs on APIGame's instance. It skips the manager call if the battle is gone but still
        // destroys the effect.
        yield return new WaitForSeconds(delay);
        if (_combatManager != null)
        {
            _combatManager.SummonRoleEffectEnd(roleId, reserveProcess);
        }

        Destroy(obj, 0.3f);
    }

    /// <summary>
    /// 掉落卡牌
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="monsterDropping"></param>
    public void HandleDroppingCard(int roleId, MonsterDropping monsterDropping)
    {
        var role = SafeGetRoleById(roleId);

        // Maps the role's world position to screen space through FightCamera and back into
        // FrontUICamera's world, so the UI drop starts over the role. The role must exist.
        var pos = FightCamera.WorldToScreenPoint(role.transform.position);

        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_DROP_CARD, new DropCardData()
        {
            position = FrontUICamera.ScreenToWorldPoint(pos),
            monsterDropping = monsterDropping
        });
    }

    public void HandleDroppingMoney(int roleId, Money money)
    {
        var role = SafeGetRoleById(roleId);

        var pos = FightCamera.WorldToScreenPoint(role.transform.position);

        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_DROP_GOLD, new DropGoldData()
        {
            position = FrontUICamera.ScreenToWorldPoint(pos),
            money = money
        });
    }

    /// <summary>
    /// 检查是否能查看左边的英雄信息
    /// </summary>
    public void CheckHeroInfoOnCombat()
    {
        // With touch off, outside chapter types 5 and 9 the panel is closed. In 5 and 9 the
        // manager is asked anyway.
        if (!IsCombatTouchEnable())
        {
            if (_combatManager.ChapterType != 5 &&
                _combatManager.ChapterType != 9)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HERO_INFO_IS_ON, false);
                return;
            }
        }

        _combatManager.CheckHeroInfoOnCombat();
    }

    public void HandleShowHeroInfoOnCombat(List<ICoord> aliveRoleTiles)
    {
        HandleResetMapStatus();
        // Keeps the tiles for IsInAliveHeroTiles, then highlights them.
        _aliveRoleTiles = aliveRoleTiles;

        _operationType = OperationType.ShowHeroInfo;
        ApplyLogicByOperationType(_operationType, aliveRoleTiles);
    }

    public void
        HandleShowHeroDetailOnICoord(Tuple<CombatRoleData, CombatEstimateResultRoleVO> data)
    {
        APIGame.moduleManager.DispaterEventToModule("MercenaryDetailModule",
            "MercenaryDetailModule_show",
            data);
    }

    /// <summary>
    /// 获取目标角色在角色的方向
    /// </summary>
    /// <param name="roleICoord"></param>
    /// <param name="targetICoord"></param>
    /// <returns></returns>
    public HexCellDirection GetTargetRoleDirection(ICoord roleICoord, ICoord targetICoord)
    {
        var roleHexcell = CombatMap.GetHexCell(roleICoord);

        var targrtHexcell = CombatMap.GetHexCell(targetICoord);

        // Returns which neighbour slot of the role's cell the target occupies, or DIRECTION_NON if
        // the two are not adjacent.
        var direction = GetHexCellDirection(targrtHexcell.hex, roleHexcell.hex);
        return direction;
    }

    public ArenaChallengeResult GetArenaChallengeResult()
    {
        return _combatManager.arenaChallengeResult;
    }

    public void HandleSyncThinkTime(object data)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.LADDER_SYNC_THINKTIME, data);
    }

    public void SyncTotalThinkTime(long selfTime, long otherTime)
    {
        if (_combatManager != null)
        {
            _combatManager.SyncTotalThinkTime(selfTime, otherTime);
        }
    }

    public void CurrentThinkTimeEnd()
    {
        if (_combatManager != null)
        {
            // Blocks further input when thinking time runs out, then clears the highlights and the
            // hero panel.
            _combatManager.touchUIEnabled = false;
        }

        HandleResetMapStatus();
        SetHeroInfoState(false);
    }

    public void CurrentThinkTimeEndTimeout()
    {
        if (_combatManager != null)
        {
            _combatManager.StartCurrentThinkTimeEndTimeout();
        }
    }

    public void StopOrStarThinkTime(object isStart)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.LADDER_STOP_OR_START_THINKTIME, isStart);
    }

    public void SetSelfRoundStatus(object isSelfRound)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_SET_SELFROUND_STATUS, isSelfRound);
    }

    public void InitLadderTimeCount(object data)
    {
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INIT_LADDER_TIMEOUT, data);
    }

    public ReplayCombatVO GetReplayCombatVo()
    {
        return _combatManager.ReplayCombatVO;
    }

    /// <summary>
    /// 设置Buff的状态
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="buffCode"></param>
    /// <param name="buffState"></param>
    public void HandleSetBuffState(int roleId, string buffCode, BuffState buffState)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.SetBuffState(buffCode, buffState);
        }
    }

    /// <summary>
    /// 设置buff是否在正确在播放
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="buffCode"></param>
    /// <param name="visible"></param>
    public void HandleSetBuffVisible(int roleId, string buffCode, bool visible)
    {
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.SetBuffVisible(buffCode, visible);
        }
    }


    /// <summary>
    /// 角色抛出
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="icoord"></param>
    /// <param name="speed"></param>
    /// <param name="angle"></param>
    /// <param name="skillPro"></param>
    public void HandleRoleThrowOut(int roleId, ICoord icoord, float speed, float angle, BaseProcess skillPro)
    {
        var role = SafeGetRoleById(roleId);
        var toCell = CombatMap.GetHexCell(icoord);
        // When the role or the destination cell is missing, it logs and fires the throw-out end
        // callback itself, so the skill process still receives its end signal.
        if (role != null && toCell != null)
        {
            role.RoleThrowOut(skillPro, toCell.gameObject, speed, angle);
        }
        else
        {
            Log.Error("RoleThrowOut 找不到目标格子");
            _combatManager.RoleThrowCallback(Constant.ROLE_THROW_OUT_END, roleId, skillPro);
        }
    }

    private GameObject CreateUltEffectToRole(int roleId, EffectScriptableObject effectScriptableObject)
    {
        // Returns null when the asset or the role is missing. The parent is a named container
        // under the model, chosen by indexing EffectRoleContainersName with the binding root, or
        // for Bone binding a child found by BoneRoot. That parent's own rotation and scale are
        // reset before the effect is created under it.
        if (effectScriptableObject == null)
        {
            return null;
        }

        RoleBase role;
        _rolesDic.TryGetValue(roleId, out role);
        if (role == null)
        {
            return null;
        }

        var parent = effectScriptableObject.BindingRoot != EffectBindingRoot.Bone
            ? role.Model.transform.Find(GameConstant.EffectRoleContainersName[(int) effectScriptableObject.BindingRoot])
            : TransfromUtils.FindChild(role.transform, effectScriptableObject.BoneRoot);
        parent.transform.localRotation = Quaternion.identity;
        parent.transform.localScale = Vector3.one;
        var effect = Instantiate(effectScriptableObject.EffectPrefab, parent);
        SettingEffectByEffectType(effect.transform, effectScriptableObject.EffectType);

        return effect;
    }

    private void SettingEffectByEffectType(Transform tf, EffectType effectType)
    {
        // Resets the local transform, then sets the layer by type. MOVE also copies the board
        // container's world rotation. None and TOPEFFECT keep the prefab's layer.
        tf.localPosition = Vector3.zero;
        tf.localRotation = Quaternion.identity;
        tf.localScale = Vector3.one;
        switch (effectType)
        {
            case EffectType.None:
                break;
            case EffectType.FIGHT:
                TransfromUtils.SetTransforLayer(tf.gameObject, "Fight");
                break;
            case EffectType.MOVE:
                tf.rotation = CombatLogic.GetInstance().CombatMap.fightCellContainer.rotation;
                TransfromUtils.SetTransforLayer(tf.gameObject, "Fight");
                break;
            case EffectType.FIGHTEFFECT:
                TransfromUtils.SetTransforLayer(tf.gameObject, "FightEffect");
                break;
            case EffectType.TOPEFFECT:
                break;
        }
    }

    private void ApplyLogicByOperationClickType(OperationClickType cellClickType, HexCell touchHexCell)
    {
        // Dispatches a finished touch to the handler for its cell classification.
        switch (cellClickType)
        {
            case OperationClickType.None:
                ShouldClickHexCellByNone(cellClickType, touchHexCell);
                break;
            case OperationClickType.Move:
                ShouldClickHexCellByMove(cellClickType, touchHexCell);
                break;
            case OperationClickType.Attack:
                ShouldClickHexCellByAttack(cellClickType, touchHexCell);
                break;
            case OperationClickType.Attack_Pos:
                ShouldClickHexCellByAttack_Pos(cellClickType, touchHexCell);
                break;
            case OperationClickType.Attack_Touch_AttackKey:
                ShouldClickHexCellByAttackCurAttackKey(cellClickType, touchHexCell);
                break;
            case OperationClickType.Summon_Pos:
                ShouldClickSummonTile(cellClickType, touchHexCell);
                break;
            case OperationClickType.Show_Hero_Info:
                ShouldClickHeroInfo(cellClickType, touchHexCell);
                break;
        }
    }

    private void ShouldClickHexCellByMove(OperationClickType cellClickType, HexCell touchHexCell)
    {
        // A move is committed only when the press also began on a move tile, so a drag from an
        // attack tile onto a move tile does nothing.
        if (cellClickType == _touchBeganCellType)
        {
            _combatManager.DecisionToMoving(touchHexCell.iCoord.x, touchHexCell.iCoord.y);
            superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
        }
    }

    private void ShouldClickHexCellByAttack(OperationClickType cellClickType, HexCell touchCell)
    {
        HexCell cell;
        // Press and release must be on the same target cell. Keys of hittableTargets are "x,y"
        // strings, and the first entry's t decides the outcome. A value of 1 means a stand cell
        // must be picked, so the board switches to SelectAttackPos, marks each candidate's facing
        // and highlights. Values 2, 3 and 4 attack at once from _currentKey. A key with an empty
        // list counts as 0 and does nothing.
        if (_firstHexCell != touchCell)
        {
            return;
        }

        foreach (var key in _combatActionNextExecutorVo.hittableTargets)
        {
            var split = key.Key.Split(',');
            var x = int.Parse(split[0]);
            var y = int.Parse(split[1]);
            if ((x == touchCell.iCoord.x) && (y == touchCell.iCoord.y))
            {
                var value = 0;
                if (key.Value.Count > 0)
                {
                    value = key.Value[0].t;
                }

                if (value == 1)
                {
                    _operationType = OperationType.SelectAttackPos;

                    ApplyLogicByOperationType(_operationType);
                    foreach (var cb in key.Value)
                    {
                        cell = CombatMap.GetHexCell(new ICoord(cb.x, cb.y));
                        var c = CombatMap.GetHexCell(touchCell.iCoord);
                        // Direction is where the candidate cell sits relative to the target; a
                        // candidate at target + directions[3] gets DIRECTION_LEFT.
                        cell.HexCellDirection = GetHexCellDirection(cell.hex, c.hex);
                    }

                    _attackKey = touchCell.iCoord;
                    SettingAttackCell();
                }
                else if (value == 2)
                {
                    _combatManager.DecisionToAttack(_currentKey.x, _currentKey.y, touchCell.iCoord.x,
                        touchCell.iCoord.y);
                    CombatMap.ResetMapStatus();
                }
                else if (value == 3)
                {
                    _combatManager.DecisionToAttack(_currentKey.x, _currentKey.y, touchCell.iCoord.x,
                        touchCell.iCoord.y);
                    CombatMap.ResetMapStatus();
                }
                else if (value == 4)
                {
                    _combatManager.DecisionToAttack(_currentKey.x, _currentKey.y, touchCell.iCoord.x,
                        touchCell.iCoord.y);
                    CombatMap.ResetMapStatus();
                }
                
                break;
            }
        }
        
        
        // Fires whether or not a target matched.
        superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
    }


    private void ShouldClickHexCellByAttack_Pos(OperationClickType cellClickType, HexCell touchHexCell)
    {
        // Attacks from the released stand cell toward the held target, provided the press also
        // began on a stand cell.
        if ((_operationType == OperationType.SelectAttackPos) && (_touchBeganCellType == cellClickType))
        {
            _combatManager.DecisionToAttack(touchHexCell.iCoord.x, touchHexCell.iCoord.y, _attackKey.x, _attackKey.y);
            CombatMap.ResetMapStatus();
            superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
        }
    }

    private void ShouldClickHexCellByAttackCurAttackKey(OperationClickType cellClickType, HexCell touchHexCell)
    {
        // Tapping the held target again attacks from the first stand position listed for it.
        if ((_operationType == OperationType.SelectAttackPos) && (_touchBeganCellType == cellClickType))
        {
            foreach (var key in _combatActionNextExecutorVo.hittableTargets)
            {
                var split = key.Key.Split(',');
                var x = int.Parse(split[0]);
                var y = int.Parse(split[1]);
                if ((touchHexCell.iCoord.x == x) && (touchHexCell.iCoord.y == y))
                {
                    var vo = key.Value[0];
                    _combatManager.DecisionToAttack(vo.x, vo.y, _attackKey.x, _attackKey.y);
                }
            }

            CombatMap.ResetMapStatus();
            superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
        }
    }

    /// <summary>
    /// 没有动作的话0
    /// </summary>
    /// <param name="cellClickType"></param>
    private void ShouldClickHexCellByNone(OperationClickType cellClickType, HexCell touchHexCell)
    {
        // A tap on a cell with no action. In MoveAndAttack it only shows a hint toast, which in
        // chapter types 5 and 9 appears only on this client's round. In stand-position, summon or
        // hero-info mode, a press and release both on such cells cancel the mode. Summon controls
        // are re-enabled, and the board drops back to MoveAndAttack, or to None on the opponent's
        // round in 5 or 9.
        if (_operationType == OperationType.MoveAndAttack)
        {   
            if (_combatManager.ChapterType != 5 &&
                _combatManager.ChapterType != 9)
            {
                Toast.Show(APIGame.LOC_TEXT("COMBAT_VIEW_012"), 0.8f);
            }
            else if (_combatManager.IsMyRound)
            {
                Toast.Show(APIGame.LOC_TEXT("COMBAT_VIEW_012"), 0.8f);
            }
        }

        if ((_operationType == OperationType.SelectAttackPos) ||
            (_operationType == OperationType.AvailableSummonTiles) ||
            (_operationType == OperationType.ShowHeroInfo))
        {
            // 0 here is OperationClickType.None, meaning the press also began on a cell with no
            // action.
            if (_touchBeganCellType == 0)
            {
                CombatMap.RecoverSelectStatus();
                SetHeroInfoState(false);
                if (_operationType == OperationType.AvailableSummonTiles)
                {
                    _combatManager.ReserveRoleId(0);
                    APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_ENDLESS_SHOW_SELECT_BOTTOM, false);
                    APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INTERACTABLE_BUTTON, true);
                    APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INTERACTABLE_SERIALATION_HERO, true);
                    superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
                }
                else if (_operationType == OperationType.ShowHeroInfo)
                {
                    superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
                }

                _operationType = OperationType.MoveAndAttack;

                if (_combatManager.ChapterType == 5 ||
                    _combatManager.ChapterType == 9)
                {
                    if (!_combatManager.IsMyRound)
                    {
                        _operationType = OperationType.None;
                        return;
                    }
                }

                _attackKey = null;
                // false, not null, selects the immediate redraw in ShouldMoveAndAttack.
                ApplyLogicByOperationType(_operationType, false);
            }
        }
    }

    private void ShouldClickSummonTile(OperationClickType cellClickType, HexCell touchHexCell)
    {
        // Places the reserve role on the tile, clears the board and restores the controls that
        // summon mode disabled.
        if ((_operationType == OperationType.AvailableSummonTiles) && (_touchBeganCellType == cellClickType))
        {
            _combatManager.DecisionToSummonReserve(touchHexCell.iCoord.x, touchHexCell.iCoord.y);
            CombatMap.ResetMapStatus();
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_ENDLESS_SHOW_SELECT_BOTTOM, false);
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INTERACTABLE_BUTTON, true);
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_INTERACTABLE_SERIALATION_HERO, true);
            superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
        }
    }

    private void ShouldClickHeroInfo(OperationClickType cellClickType, HexCell touchHexCell)
    {
        if ((_operationType == OperationType.ShowHeroInfo) && (_touchBeganCellType == cellClickType))
        {
            _combatManager.ShowHeroDetailOnICoord(touchHexCell.iCoord);
            superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
        }
    }

    public void ShowHeroDetailById(int roleId)
    {
        _combatManager.ShowHeroDetailByRoleId(roleId);
        superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "combatClickEvent");
    }

    public void ResetHeroInfo()
    {
        // With touch off, only chapter type 5 continues; every other type just closes the panel.
        // The redraw condition parses as (type not 5 and not 9) or IsMyRound, so type 3 always
        // redraws and type 9 redraws only on this client's round.
        if (!IsCombatTouchEnable() && _combatManager.ChapterType != 5)
        {
            APIGame.eventManager.Dispatcher(EventNotifyType.HERO_INFO_IS_ON, false);
            return;
        }

        CombatMap.RecoverSelectStatus();
        if (_combatManager.ChapterType != 5 &&
            _combatManager.ChapterType != 9 ||
            _combatManager.IsMyRound)
        {
            _operationType = OperationType.MoveAndAttack;
            _attackKey = null;
            ApplyLogicByOperationType(_operationType, false);
        }
    }

    private void ApplyLogicByOperationType(OperationType operation, object data = null)
    {
        // data carries mode-specific input: null or a flag for MoveAndAttack, and a List<ICoord>
        // for summon tiles and hero info.
        switch (operation)
        {
            case OperationType.None:
                break;
            case OperationType.MoveAndAttack:
                ShouldMoveAndAttack(data);
                break;
            case OperationType.SelectTarget:
                ShouldSelectTarget();
                break;
            case OperationType.SelectAttackPos:
                ShouldAttackPos(data);
                break;
            case OperationType.AvailableSummonTiles:
                ShouldSummonTitles(data);
                break;
            case OperationType.ShowHeroInfo:
                ShouldShowHeroInfo(data);
                break;
        }
    }

    private void ShouldMoveAndAttack(object data = null)
    {
        // Marks the executor's cell selectable and stores it in _currentKey. Null data plays the
        // ring animation, which draws the attack cells when it ends; any other data draws move and
        // attack cells at once. In both cases the manager is advanced with DoAction right after
        // the drawing is scheduled.
        var role = SafeGetRoleById(_combatActionNextExecutorVo.executorId);
        if (role != null)
        {
            var hexCell = role.belongHexCell;
            _currentKey = hexCell.iCoord;
            hexCell.HexCellShowType = HexCellShowType.SELECTABLE;

            if (data == null)
            {
                SettingMoveCell(_combatActionNextExecutorVo.executorId, false);
            }
            else
            {
                SettingMoveCellWithoutAnim(_combatActionNextExecutorVo.executorId);
                SettingAttackCell();
            }
            
            _combatManager.DoAction(string.Empty);
        }
    }

    private void ShouldSelectTarget()
    {
        // nothing.
    }

    private void ShouldAttackPos(object data)
    {
        // Clears the board and redraws only the move tiles. The caller then sets the facing
        // markers and the target highlight.
        CombatMap.ResetMapStatus();
        SettingMoveCellWithoutAnim(_combatActionNextExecutorVo.executorId);
    }

    private void SettingActiveMoveCellWithoutAnim(int roleId, bool showAttackFull = true)
    {
        // Non-animated form of SettingActivityMoveCell: each activity tile gets its show type at
        // once, and full or half attack tiles are drawn only when showAttackFull is set.
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            var datas = _combatManager.GetActivityTiles(roleId, _useUlt);
            foreach (var vo in datas)
            {
                var cell = CombatMap.GetHexCell(vo);
                if (cell != null)
                {
                    if (vo.t == CombatConstant.ACTIVITY_TILE_TYPE_MOVE)
                    {
                        cell.HexCellShowType = HexCellShowType.WALKABLE;
                    }
                    else if (vo.t == CombatConstant.ACTIVITY_TILE_TYPE_FULL)
                    {
                        if (showAttackFull)
                        {
                            cell.HexCellShowType = HexCellShowType.ATTACK_FULL;
                        }
                    }
                    else if (vo.t == CombatConstant.ACTIVITY_TILE_TYPE_HALF)
                    {
                        if (showAttackFull)
                        {
                            cell.HexCellShowType = HexCellShowType.ATTACK_HALF;
                        }
                    }
                }
            }
        }
    }

    private void SettingMoveCellWithoutAnim(int roleId)
    {
        // Marks the executor's reachable tiles walkable at once. The role lookup only requires the
        // view to exist.
        var role = SafeGetRoleById(roleId);
        if (role != null)
        {
            var datas = _combatActionNextExecutorVo.reachableTiles;
            foreach (var vo in datas)
            {
                var cell = CombatMap.GetHexCell(vo);
                if (cell != null)
                {
                    cell.HexCellShowType = HexCellShowType.WALKABLE;
                }
            }
        }
    }

    private void ShouldSummonTitles(object data)
    {
        // data must be a List<ICoord>; cells not on the map are skipped.
        var availableTiles = data as List<ICoord>;
        foreach (var reachableTiles in availableTiles)
        {
            var cell = CombatMap.GetHexCell(reachableTiles);
            if (cell != null)
            {
                cell.AvailableSummonTile();
            }
        }
    }

    private void ShouldShowHeroInfo(object data)
    {
        // data must be a List<ICoord>, and every coord must be on the map.
        var availableTiles = data as List<ICoord>;
        foreach (var coord in availableTiles)
        {
            var cell = CombatMap.GetHexCell(coord);
            cell.ShowHeroInfo();
        }
    }

    public HexCell GetHexCellByPosition(Vector3 touchPos)
    {
        // Converts the touch point into the board container's local space and reads x and z as
        // layout pixels. The fractional hex is rounded and matched by cube coords q, r and s. The
        // guide listener may veto the cell by clearing canClick through the ref argument, in which
        // case null is returned.
        var rightPos = CombatMap.fightCellContainer.InverseTransformPoint(touchPos);
        var hex = Layout.PixelToHex(CombatMap.pointy, new Point(rightPos.x, rightPos.z));
        var round = FractionalHex.HexRound(hex);
        var cell = CombatMap._cellsList.Find(p => p.hex.q == round.q && p.hex.r == round.r && p.hex.s == round.s);
        if (cell != null)
        {
            var canClick = true;
            superFunction.SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "checkCombatClickEvent", ref canClick,
                cell.iCoord.x, cell.iCoord.y);
            if (canClick == false)
            {
                return null;
            }
        }

        return cell;
    }

    public Vector3 GetHexPos(int _x, int _y)
    {
        // Returns the cell's layout-space position with y 0, not converted through
        // fightCellContainer. The coords must exist on the map.
        var cell = CombatMap._cellsList.Find(p => p.iCoord.x == _x && p.iCoord.y == _y);
        var hex = Layout.HexToPixel(CombatMap.pointy, cell.hex);
        return new Vector3(hex.x, 0, hex.y);
    }

    private OperationClickType GetHexCellType(HexCell hexCell)
    {
        // Checks run in order, so in MoveAndAttack a tile that is both reachable and hittable
        // counts as Move. In SelectAttackPos the held target itself is checked before its stand
        // cells. Anything not matched stays None.
        var cellClickType = OperationClickType.None;
        //[判定]角色移动
        if ((_operationType == OperationType.MoveAndAttack) &&
            IsInMoveDistance(hexCell.iCoord, _combatActionNextExecutorVo.reachableTiles))
        {
            cellClickType = OperationClickType.Move;
        }
        else if ((_operationType == OperationType.MoveAndAttack) &&
                 IsInAttackKey(hexCell.iCoord, _combatActionNextExecutorVo.hittableTargets))
        {
            cellClickType = OperationClickType.Attack;
        }
        else
        {
            if ((_operationType == OperationType.SelectAttackPos) && (_attackKey != null))
            {
                if (IsClickCurrentAttackKey(hexCell.iCoord, _attackKey))
                {
                    cellClickType = OperationClickType.Attack_Touch_AttackKey;
                }
                else if (IsInAttackValue(hexCell.iCoord, _attackKey, _combatActionNextExecutorVo.hittableTargets))
                {
                    cellClickType = OperationClickType.Attack_Pos;
                }
            }
            else if ((_operationType == OperationType.AvailableSummonTiles) &&
                     IsInAvailableSummonTiles(hexCell.iCoord, _combatActionNextExecutorVo.summonableReserve))
            {
                cellClickType = OperationClickType.Summon_Pos;
            }
            else if ((_operationType == OperationType.ShowHeroInfo) && IsInAliveHeroTiles(hexCell.iCoord))
            {
                cellClickType = OperationClickType.Show_Hero_Info;
            }
        }

        return cellClickType;
    }

    private void ShowWayPoint(ICoord start, ICoord dest, bool needFinalTarget)
    {
        // Shows nothing while touch is disabled or the manager returns no path.
        if (!IsCombatTouchEnable())
        {
            return;
        }

        HideWayPoint();
        var movingPathVo = _combatManager.GetMovingPath(dest.x, dest.y);
        if ((movingPathVo == null) || (movingPathVo.path == null) || (movingPathVo.path.Count == 0))
        {
            Log.Warn("movingPathVo is null");
            return;
        }

        // The path list returned by GetMovingPath is changed in place so that it begins at the
        // start cell.
        movingPathVo.path.Insert(0, start);
        HexCell beginHexCell = null;
        HexCell endHexCell = null;
        if (movingPathVo.roleWalkType == WayPointType.fly)
        {
            beginHexCell = CombatMap.GetHexCell(movingPathVo.path[0]);
            endHexCell = CombatMap.GetHexCell(movingPathVo.path[movingPathVo.path.Count - 1]);
            if ((beginHexCell == null) || (endHexCell == null))
            {
                return;
            }

            // Markers split the straight line into equal steps, one per hex of distance. For a
            // distance of 4 they sit at 1/4, 2/4 and 3/4 of the way; a distance of 1 gives none.
            var distance = Hex.Distance(beginHexCell.hex, endHexCell.hex);
            var directionV3 = Vector3.zero;
            var planDistance = Vector3.Distance(beginHexCell.transform.position, endHexCell.transform.position) /
                               distance;
            var destinationPos = (endHexCell.transform.position - beginHexCell.transform.position).normalized;
            for (var index = 1; index < distance; index++)
            {
                directionV3 = destinationPos * (index * planDistance) + beginHexCell.transform.position;
                CreateWayPoint(directionV3, WayPointType.fly);
            }
        }
        else
        {
            // Walking paths get a marker at each step's midpoint and one on every intermediate
            // cell, but none on the start cell. For start, A, B that is start-A midpoint, A, and
            // A-B midpoint.
            for (var i = 0; i < movingPathVo.path.Count - 1; i++)
            {
                beginHexCell = CombatMap.GetHexCell(movingPathVo.path[i]);
                endHexCell = CombatMap.GetHexCell(movingPathVo.path[i + 1]);
                if ((beginHexCell == null) || (endHexCell == null))
                {
                    continue;
                }

                // 起点不要路径点
                if (i != 0)
                {
                    CreateWayPoint(beginHexCell.transform.position, movingPathVo.roleWalkType);
                }

                CreateWayPoint(
                    ((endHexCell.transform.position - beginHexCell.transform.position) / 2f) +
                    beginHexCell.transform.position, movingPathVo.roleWalkType);
            }
        }

        if (needFinalTarget)
        {
            beginHexCell = CombatMap.GetHexCell(dest);
            CreateWayPoint(beginHexCell.transform.position, WayPointType.target);
        }
    }

    private void HideWayPoint()
    {
        // Also resets _lastHexCell so the next drag event is processed even on the same cell.
        for (int i = 0; i < _wayPoints.Count; i++)
        {
            Destroy(_wayPoints[i]);
        }

        _wayPoints.Clear();
        _lastHexCell = null;
    }

    private void CreateWayPoint(Vector3 pos, WayPointType wayPointType)
    {
        // Parented to the board container without keeping world position, then placed at the given
        // world position. The sprite arrives through TextureFactory's callback, which captures
        // obj. Types other than target, Walk and fly get no sprite.
        var obj = GameObjectFactory.Instance.GetGameObject("PointWay");
        obj.transform.SetParent(CombatMap.fightCellContainer, false);
        obj.transform.position = pos;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
        _wayPoints.Add(obj);
        var f = new System.Action<Sprite>(delegate(Sprite _sp)
        {
            obj.GetComponentInChildren<SpriteRenderer>().sprite = _sp;
        });
        if (wayPointType == WayPointType.target)
        {
            TextureFactory.Instance.GetTexture("battle_clickpoint", f);
        }
        else if (wayPointType == WayPointType.Walk)
        {
            TextureFactory.Instance.GetTexture("battle_road_point", f);
        }
        else if (wayPointType == WayPointType.fly)
        {
            TextureFactory.Instance.GetTexture("battle_fly_point", f);
        }
    }

    private void SettingMoveCell(int roleId, bool isOtherRoleShow = false, bool showAttackFull = true)
    {
        // Animates the acting role's reachable tiles outward in rings, starting from its cell.
        // Previous pop-in coroutines are stopped first.
        StopMoveCellAnimation();
        RoleBase role = this.SafeGetRoleById(roleId);
        if (role != null)
        {
            var reachable = new Dictionary<string, HexCell>(); // can move
            var activity = new Dictionary<string, CombatActivityTileVO>(); // can move & hive
            var reachableTiles = _combatActionNextExecutorVo.reachableTiles;
            foreach (var icoord1 in reachableTiles)
            {
                var hexCell = CombatMap.GetHexCell(icoord1);
                if (hexCell != null)
                {
                    var key = icoord1.x + "_" + icoord1.y;
                    reachable[key] = hexCell;
                }
            }

            var cell = role.belongHexCell;
            var ring = 1;
            var duration = 0.02f;
            var currentDuration = 0f;
            // Built locally and stored in the field only after the loop.
            var _moveCellAnimationRoutines = new List<Coroutine>();
            while (true)
            {
                // Walks outward ring by ring until the map has no cells at that distance. Cells in
                // ring r are scheduled at 0.02 * r s, so ring 3 appears at 0.06 s.
                var cellByDistance = _hexMap.GetHexCellByDistance(cell, ring);
                if (cellByDistance.Count <= 0)
                {
                    // The attack highlight follows once the farthest ring's delay has passed. The
                    // per-cell random jitter of up to 0.1 s is not part of that wait.
                    if (!isOtherRoleShow)
                    {
                        _moveCellAnimationRoutines.Add(
                            APIGame.Instance().StartCoroutine(StartSettingAttackCell(currentDuration)));
                    }

                    break;
                }

                for (int i = 0; i < cellByDistance.Count; i++)
                {
                    var key = cellByDistance[i].iCoord.x + "_" + cellByDistance[i].iCoord.y;
                    if (reachable.ContainsKey(key))
                    {
                        _moveCellAnimationRoutines.Add(APIGame.Instance().StartCoroutine(StartMoveCellAnimation(
                            cellByDistance[i], (int) CombatConstant.ACTIVITY_TILE_TYPE_MOVE, showAttackFull,
                            (duration * ring))));
                        currentDuration = Mathf.Max((duration * ring), currentDuration);
                    }
                }

                ring++;
            }

            this._moveCellAnimationRoutines = _moveCellAnimationRoutines;
        }
    }

    private void SettingActivityMoveCell(int roleId, bool isOtherRoleShow = false, bool showAttackFull = true)
    {
        // Same ring animation, but tiles and their types come from CombatManager.GetActivityTiles,
        // which receives _useUlt, so attack-range tiles can show as full or half.
        StopMoveCellAnimation();
        RoleBase role = this.SafeGetRoleById(roleId);
        if (role != null)
        {
            Dictionary<string, HexCell> reachable = new Dictionary<string, HexCell>(); // can move
            Dictionary<string, CombatActivityTileVO> activity = new Dictionary<string, CombatActivityTileVO>(); // can move & hive
            var combatActivityTiles = _combatManager.GetActivityTiles(roleId, _useUlt);
            foreach (var vo in combatActivityTiles)
            {
                var icoord = new ICoord(vo.x, vo.y);
                var hexCell = CombatMap.GetHexCell(icoord);
                if (hexCell != null)
                {
                    var key = vo.x + "_" + vo.y;
                    reachable[key] = hexCell;
                    activity[key] = vo;
                }
            }

            var cell = role.belongHexCell;
            var ring = 1;
            var duration = 0.02f;
            var currentDuration = 0f;
            var _moveCellAnimationRoutines = new List<Coroutine>();
            while (true)
            {
                var cellByDistance = _hexMap.GetHexCellByDistance(cell, ring);
                if (cellByDistance.Count <= 0)
                {
                    if (!isOtherRoleShow)
                    {
                        _moveCellAnimationRoutines.Add(
                            APIGame.Instance().StartCoroutine(StartSettingAttackCell(currentDuration)));
                    }

                    break; //跳出循环
                }

                for (int i = 0; i < cellByDistance.Count; i++)
                {
                    var key = cellByDistance[i].iCoord.x + "_" + cellByDistance[i].iCoord.y;
                    if (reachable.ContainsKey(key))
                    {
                        var type = activity[key].t; //movement type
                        _moveCellAnimationRoutines.Add(APIGame.Instance().StartCoroutine(
                            StartMoveCellAnimation(cellByDistance[i], type, showAttackFull, (duration * ring))));
                        currentDuration = Mathf.Max((duration * ring), currentDuration);
                    }
                }

                ring++;
            }

            this._moveCellAnimationRoutines = _moveCellAnimationRoutines;
        }
    }

    private IEnumerator StartMoveCellAnimation(HexCell hexCell, int type, bool showAttackFull, float delay)
    {
        // Waits its ring delay plus a random 0 to 0.1 s so a ring does not appear all at once. It
        // then sets the show type and pops the tile sprite from zero to its stored _oldVector3
        // scale over 0.1 s. Attack types are skipped when showAttackFull is false, but the pop
        // still plays.
        yield return new WaitForSeconds(delay);

        yield return new WaitForSeconds(Random.Range(0.0f, 0.1f));

        if (type == CombatConstant.ACTIVITY_TILE_TYPE_MOVE)
        {
            hexCell.HexCellShowType = HexCellShowType.WALKABLE;
        }
        else if (type == CombatConstant.ACTIVITY_TILE_TYPE_FULL)
        {
            if (showAttackFull)
            {
                hexCell.HexCellShowType = HexCellShowType.ATTACK_FULL;
            }
        }
        else if (type == CombatConstant.ACTIVITY_TILE_TYPE_HALF)
        {
            if (showAttackFull)
            {
                hexCell.HexCellShowType = HexCellShowType.ATTACK_HALF;
            }
        }


        hexCell.spriteRenderer.transform.localScale = Vector3.zero;
        hexCell.spriteRenderer.transform.DOScale(hexCell._oldVector3, 0.1f);
    }

    private IEnumerator StartSettingAttackCell(float delay)
    {
        yield return new WaitForSeconds(delay);
        SettingAttackCell();
    }

    private void StopMoveCellAnimation()
    {
        // Stops the coroutines on APIGame's instance, which started them. The list itself is not
        // cleared.
        if (_moveCellAnimationRoutines == null)
        {
            return;
        }

        foreach (var routine in _moveCellAnimationRoutines)
        {
            APIGame.Instance().StopCoroutine(routine);
        }
    }

    private void SettingAttackCell()
    {
        // Rebuilds the attack highlights from hittableTargets. The first entry's t picks the
        // marker: 1 TARGET, 2 TARGET_2, 3 TARGET_1, 4 TARGET_3, and an empty list counts as 0 with
        // TARGET. In MoveAndAttack, 3 shows as ATTACK_HALF, 4 as ATTACKABLE_FRIEND and everything
        // else as ATTACKABLE.
        _attackKeys.Clear();
        foreach (KeyValuePair<string, List<CombatHittableTargetsEntryVO>> key in _combatActionNextExecutorVo
            .hittableTargets)
        {
            string[] split = key.Key.Split(',');
            ICoord iCoord = new ICoord(int.Parse(split[0]), int.Parse(split[1]));
            int num = 0;
            if (key.Value.Count > 0)
            {
                num = ((CombatHittableTargetsEntryVO) key.Value[0]).t;
            }

            HexCellDirection direction = HexCellDirection.DIRECTION_TARGET;
            switch (num)
            {
                case 1:
                    direction = HexCellDirection.DIRECTION_TARGET;
                    break;
                case 2:
                    direction = HexCellDirection.DIRECTION_TARGET_2;
                    break;
                case 3:
                    direction = HexCellDirection.DIRECTION_TARGET_1;
                    break;
                case 4:
                    direction = HexCellDirection.DIRECTION_TARGET_3;
                    break;
            }

            // Outside MoveAndAttack, target cells are drawn plain without a marker. The exception
            // is the held target in SelectAttackPos, which keeps its attack look below.
            CombatMap.GetHexCell(iCoord).HexCellDirection = ((_operationType != OperationType.MoveAndAttack)
                ? HexCellDirection.DIRECTION_NON
                : direction);
            if (_operationType == OperationType.MoveAndAttack)
            {
                if (num == 3)
                {
                    CombatMap.GetHexCell(iCoord).HexCellShowType = HexCellShowType.ATTACK_HALF;
                }
                else if (num == 4)
                {
                    CombatMap.GetHexCell(iCoord).HexCellShowType = HexCellShowType.ATTACKABLE_FRIEND;
                }
                else
                {
                    CombatMap.GetHexCell(iCoord).HexCellShowType = HexCellShowType.ATTACKABLE;
                }
            }
            else
            {
                CombatMap.GetHexCell(iCoord).HexCellShowType = HexCellShowType.NORMAL;
            }

            if ((_attackKey != null) && ((_attackKey.x == iCoord.x) && (_attackKey.y == iCoord.y)) &&
                (_operationType == OperationType.SelectAttackPos))
            {
                if (num == 3)
                {
                    CombatMap.GetHexCell(iCoord).HexCellShowType = HexCellShowType.ATTACK_HALF;
                }
                else if (num == 4)
                {
                    CombatMap.GetHexCell(iCoord).HexCellShowType = HexCellShowType.ATTACKABLE_FRIEND;
                }
                else
                {
                    CombatMap.GetHexCell(iCoord).HexCellShowType = HexCellShowType.ATTACKABLE;
                }
            }

            // Every processed key is recorded so that ClearAttackCell can undo it later.
            _attackKeys.Add(iCoord);
        }
    }

    private void ClearAttackCell()
    {
        // Resets only the cells recorded by the last SettingAttackCell and drops the held target.
        CombatMap.RecoverSelectStatus();
        foreach (ICoord coord in _attackKeys)
        {
            CombatMap.GetHexCell(coord).HexCellShowType = HexCellShowType.NORMAL;
            CombatMap.GetHexCell(coord).HexCellDirection = HexCellDirection.DIRECTION_NON;
        }

        _attackKeys.Clear();
        _attackKey = null;
    }

    private void SettingCurrentRoleSelect()
    {
        // The executor's view must exist, since its cell is read without a null check.
        RoleBase role = SafeGetRoleById(_combatActionNextExecutorVo.executorId);
        HexCell cell = role.belongHexCell;
        _currentKey = cell.iCoord;
        cell.HexCellShowType = HexCellShowType.SELECTABLE;
    }

    private void RoleMove(int roleId, float speed, Vector3[] path, object process)
    {
        RoleBase role = SafeGetRoleById(roleId);
        if (role != null)
        {
            role.RoleMove(path, speed, process);
        }
    }

    private bool IsInMoveDistance(ICoord touchCoord, List<ICoord> reachableTiles)
    {
        // Linear scan comparing offset coords.
        bool isInMoveDistance = false;
        foreach (ICoord reachableTile in reachableTiles)
        {
            if ((touchCoord.x == reachableTile.x) && (touchCoord.y == reachableTile.y))
            {
                isInMoveDistance = true;
                break;
            }
        }

        return isInMoveDistance;
    }

    private bool IsInAttackKey(ICoord touchCoord, Dictionary<string, List<CombatHittableTargetsEntryVO>> hittableTargets)
    {
        // Parses each "x,y" key; a key without a comma or with non-numeric parts makes int.Parse
        // throw.
        bool isInAttackKey = false;
        foreach (KeyValuePair<string, List<CombatHittableTargetsEntryVO>> key in hittableTargets)
        {
            string[] split = key.Key.Split(',');
            int x = int.Parse(split[0]);
            int y = int.Parse(split[1]);
            if ((touchCoord.x == x) && (touchCoord.y == y))
            {
                isInAttackKey = true;
                break;
            }
        }

        return isInAttackKey;
    }

    private bool IsInAttackValue(ICoord touchCoord, ICoord dicKey, Dictionary<string, List<CombatHittableTargetsEntryVO>> hittableTargets)
    {
        // Finds the held target's key, then checks whether the touch is one of the stand cells
        // listed for it.
        bool isInAttackValue = false;
        foreach (KeyValuePair<string, List<CombatHittableTargetsEntryVO>> key in hittableTargets)
        {
            string[] split = key.Key.Split(',');
            int x = int.Parse(split[0]);
            int y = int.Parse(split[1]);
            if ((dicKey.x == x) && (dicKey.y == y))
            {
                foreach (CombatHittableTargetsEntryVO hittableTargetsEntryVO in key.Value)
                {
                    if ((touchCoord.x == hittableTargetsEntryVO.x) && (touchCoord.y == hittableTargetsEntryVO.y))
                    {
                        isInAttackValue = true;
                        break;
                    }
                }

                break;
            }
        }

        return isInAttackValue;
    }

    public bool IsClickCurrentAttackKey(ICoord touchCoord, ICoord dicKey)
    {
        return (touchCoord.x == dicKey.x) && (touchCoord.y == dicKey.y);
    }

    private bool IsInAvailableSummonTiles(ICoord touchCoord, CombatSummonableReserveVO summonableReserveVO)
    {
        // Returns false when there is no summonable reserve data or it has no tiles.
        if (summonableReserveVO == null)
        {
            return false;
        }

        if ((summonableReserveVO.availableTiles == null) || (summonableReserveVO.availableTiles.Count == 0))
        {
            return false;
        }

        bool isInAvailableSummonTiles = false;
        foreach (ICoord availableTile in summonableReserveVO.availableTiles)
        {
            if ((touchCoord.x == availableTile.x) && (touchCoord.y == availableTile.y))
            {
                isInAvailableSummonTiles = true;
                break;
            }
        }

        return isInAvailableSummonTiles;
    }

    private bool IsInAliveHeroTiles(ICoord touchCoord)
    {
        // Returns false until HandleShowHeroInfoOnCombat has stored the tiles.
        if (_aliveRoleTiles == null)
        {
            return false;
        }

        bool isInsRole = false;
        foreach (var role in _aliveRoleTiles)
        {
            if (role.x == touchCoord.x && role.y == touchCoord.y)
            {
                isInsRole = true;
                break;
            }
        }

        return isInsRole;
    }

    private HexCellDirection GetHexCellDirection(Hex a, Hex target)
    {
        // Finds the direction index i for which a == target + directions[i], giving where a sits
        // next to target, and maps 0 to 5 onto right, right-top, left-top, left, left-bottom and
        // right-bottom. If the hexes are not adjacent, index stays -1 and DIRECTION_NON is
        // returned.
        HexCellDirection direction = HexCellDirection.DIRECTION_NON;
        int index = -1;
        for (int i = 0; i < Hex.directions.Count; i++)
        {
            if (a == (target + Hex.directions[i]))
            {
                index = i;
            }
        }

        if (index == 0)
        {
            direction = HexCellDirection.DIRECTION_RIGHT;
        }
        else if (index == 1)
        {
            direction = HexCellDirection.DIRECTION_RIGHT_TOP;
        }
        else if (index == 2)
        {
            direction = HexCellDirection.DIRECTION_LEFT_TOP;
        }
        else if (index == 3)
        {
            direction = HexCellDirection.DIRECTION_LEFT;
        }
        else if (index == 4)
        {
            direction = HexCellDirection.DIRECTION_LEFT_BOTTOM;
        }
        else if (index == 5)
        {
            direction = HexCellDirection.DIRECTION_RIGHT_BOTTOM;
        }

        return direction;
    }

    public CombatManager GetCombatManager()
    {
        return this._combatManager;
    }
}
