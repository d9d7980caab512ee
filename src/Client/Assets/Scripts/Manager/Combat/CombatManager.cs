/*
 * Runs one battle on the client from its start to its report. A start method calls Prepare, which
 * makes a new CombatProcess bound to this manager, then sets the mode's data and starts the
 * process. The process hands each step of the combat script to one of the action methods here.
 * Each of those updates the role and trap dictionaries, has CombatLogic show the change, and moves
 * the process on through DoAction, either at once or later from a model load, a walk or a skill,
 * buff or trap script. While touchUIEnabled is true, the decision methods turn the player's input
 * into operations on the process. FinishCombat picks the report path for the mode, and in a
 * real-time match the socket handlers queue the other side's operations and think times.
 */
using System;
using System.Collections.Generic;
using FullSerializer;
using superFunction;
using UnityEngine;

/// <summary>
/// 战斗管理器: one battle from its start to its report. It owns the CombatProcess (the steps of the combat script),
/// keeps the roles (RoleObject) and traps (TrapObject) of the board, plays each action through CombatLogic (the scene)
/// and the skill, buff and trap scripts, turns the player's decisions into operations, talks to the server for the
/// report (and, in a real-time match, to the PvP socket), and opens the report screen at the end.
/// </summary>
public class CombatManager
{
    /// <summary>
    /// Events that the scene dispatches on EventTarget when a model has loaded. WaitLoaded adds the
    /// role or trap id to the name, so each load waits for its own event: role 17 waits for
    /// "AddRoleToCombatMap17".
    /// </summary>
    private const string EVENT_ADD_ROLE = "AddRoleToCombatMap";
    private const string EVENT_LOAD_RESOURCE = "ActionLoadResource";
    private const string EVENT_ADD_TRAP = "AddTrapToCombatMapOver";
    /// <summary>
    /// FinishCombat listens for this once on APIGame's object; the surrender screen's end then
    /// opens the report.
    /// </summary>
    private const string EVENT_SURRENDER_END = "SurrenderEnd";
    /// <summary>
    /// Dispatched on GuideManager.eventGo when a guide battle gives the player a turn and again
    /// when the guide battle ends.
    /// </summary>
    private const string GUIDE_SUCCESS_EVENT = "guideSuccessEvent";

    // The report of the last battle played, for ReplayReport.
    private static CombatReportVO _lastReport;

    /// <summary>
    /// Replaced by Prepare at every start. IsCombatEnd counts a null process as an ended battle, so
    /// the decision and end methods do nothing before the first start.
    /// </summary>
    private CombatProcess _combatProcess;
    /// <summary>
    /// The view handed to the start method; its gameObject is the first choice of EventTarget.
    /// </summary>
    private ICombat _icombat;

    /// <summary>
    /// Keyed by the script's role id. Dead roles stay here as corpses until RemoveOneDieRole.
    /// TransformRoleModel replaces an entry with a new object under the same key.
    /// </summary>
    private readonly Dictionary<int, RoleObject> _roles = new Dictionary<int, RoleObject>();
    /// <summary>
    /// Keyed by trap id. The animation callbacks look up a trap here only when no role has that id.
    /// </summary>
    private readonly Dictionary<int, TrapObject> _traps = new Dictionary<int, TrapObject>();

    // The forms loaded by ActionLoadResource, taken by TransformRoleModel.
    private readonly Dictionary<int, CombatRoleData> _formDatas = new Dictionary<int, CombatRoleData>();
    /// <summary>
    /// ActionLoadResource writes both dictionaries together and TransformRoleModel removes both
    /// together. That is why TransformRoleModel can index _formResources directly once _formDatas
    /// has the key.
    /// </summary>
    private readonly Dictionary<int, Resource> _formResources = new Dictionary<int, Resource>();

    private Site _site;
    private long _combatId;
    /// <summary>
    /// Overwritten by every start method except StartGuideCombat, TestHero and ReplayReport, which
    /// keep the previous value. CombatReportClose and OnPvpFinish branch on it.
    /// </summary>
    private int _combatType = 1;
    private CombatStartData _startData;
    /// <summary>
    /// Each start method sets only its own record here. Prepare clears none of them, and ShowReport
    /// picks the report by which record is set. _startData also gives RoleDieProcess its droppings.
    /// </summary>
    private MineCombatStartData _mineStartData;
    private ReplayCombatVO _replayCombatVO;
    private ArenaChallengeResult _arenaChallengeResult;
    private LadderCombatData _ladderCombatData;
    private ActorEndlessDashboard _endlessDashboard;
    private GuideCombat _guideCombat;

    /// <summary>
    /// Taken from the combat start action; AttackerAndDefenderId derives IsDefender from them when
    /// no ladder or replay data set it.
    /// </summary>
    private int _attackerId;
    private int _defenderId;
    /// <summary>
    /// The latest next-executor action, null until the first one arrives. Its target lists and its
    /// canWait, canDefense and summonableReserve fields gate every decision method, the ult toggle
    /// and the forecasts.
    /// </summary>
    private CombatActionNextExecutorVO _nextExecutorVO;
    /// <summary>
    /// Set by DoActionSkill and used once by SkillEnd to play the beat-back before it is cleared.
    /// </summary>
    private CombatActionSkillVO _currentSkillAction;
    /// <summary>
    /// Set only for a plain walk. RoleAnimationEventCallBack forwards the moving role's events to
    /// it, and MoveActionOver or ClearSkillAndWalkProcess clears it.
    /// </summary>
    private MoveActionProcess _moveActionProcess;
    private CombatActionMoveVO _currentMoveVO;
    /// <summary>
    /// The path steps whose walk effects have already played during the current move. A step object
    /// is played at most once, even when the scene reports its cell more than once.
    /// </summary>
    private readonly List<CombatMoveEffectVO> _walkedPathEffects = new List<CombatMoveEffectVO>();
    /// <summary>
    /// Null when the battle ended by surrender or timeout. The report paths pass it to
    /// HandleCombatOver when the server fails, and the trial path reads the star from it.
    /// </summary>
    private CombatActionCombatOverVO _combatOverVO;
    /// <summary>
    /// Whether the player armed the ult for this turn. ActionNextExecutor resets it, UltShowValid
    /// toggles it, and it picks between the normal and the ult target lists.
    /// </summary>
    private bool _useUlt;
    /// <summary>
    /// The reserve member picked for summoning; 0 means none is picked, and DecisionToSummonReserve
    /// refuses to act on 0.
    /// </summary>
    private int _reserveRoleId;
    /// <summary>
    /// Loads still outstanding for the current join or load action. WaitLoaded counts it down and
    /// advances the process when it reaches 0.
    /// </summary>
    private int _pendingLoads;
    /// <summary>
    /// Makes sure the report opens once. ShowReport returns early when it is set, and OnPvpFinish
    /// sets it when it opens the report itself.
    /// </summary>
    private bool _reportShown;
    // The server's result of a real-time match, kept until the report opens.
    private object _pvpResult;

    private CombatLadderMessage _ladderMessage;
    private LadderCommandManager _ladderCommands;
    /// <summary>
    /// The handle from Utils.SetTimeout for the think-time fallback, or 0 when none is pending.
    /// ClearCurrentThinkTimeEndTimeout tests it against 0.
    /// </summary>
    private long _thinkTimeEndTimeout;

    public CombatManager()
    {
        LoodingAnimationOver = false;
        touchUIEnabled = false;
    }

    #region 属性

    /// <summary>
    /// The player sees the board from the defending side. Start methods set it for replays, ladder
    /// and deduced matches, and AttackerAndDefenderId sets it otherwise. SelfTeamType, the facing
    /// in CreateRoleData and the map flip in InitCombatMap all depend on it.
    /// </summary>
    public bool IsDefender { get; private set; }

    /// <summary>
    /// False after Prepare. While it is false, WaitLoaded sends full loading progress when the last
    /// model arrives, and showHeroInfoAble refuses hero info.
    /// </summary>
    public bool LoodingAnimationOver { get; set; }

    /// <summary>
    /// The single gate for player input. ActionNextExecutor opens it on the player's turn, and
    /// every decision, end and terminate path closes it before handing an operation to the process.
    /// </summary>
    public bool touchUIEnabled { get; set; }

    /// <summary>
    /// 0 when there is no process. ShowReport routes by this value: 4 to endless, 11 to guild
    /// expedition, 6 to trial, and any other value to the site report.
    /// </summary>
    public int ChapterType
    {
        get { return _combatProcess != null ? _combatProcess.ChapterType : 0; }
    }

    /// <summary>
    /// Outside PvP every executor counts as the player's, so every turn of a running battle
    /// qualifies. In PvP the executor's teamId must equal LadderUtils.ACTOR_ID: with teamId 42 and
    /// ACTOR_ID 42 the turn is the player's, with teamId 43 it is not.
    /// </summary>
    public bool IsMyRound
    {
        get
        {
            if (_nextExecutorVO == null || IsCombatEnd())
            {
                return false;
            }
            if (IsPVP)
            {
                return _nextExecutorVO.teamId == LadderUtils.ACTOR_ID;
            }
            return true;
        }
    }

    public long combatId
    {
        get { return _combatId; }
    }

    public int combatType
    {
        get { return _combatType; }
    }

    public ArenaChallengeResult arenaChallengeResult
    {
        get { return _arenaChallengeResult; }
    }

    public ReplayCombatVO ReplayCombatVO
    {
        get { return _replayCombatVO; }
    }

    private bool IsPVP
    {
        get { return _combatProcess != null && _combatProcess.IsPVPCombat(); }
    }

    /// <summary>
    /// Fetched from the CombatLogic singleton on each use, so every scene call goes to whatever
    /// instance is current.
    /// </summary>
    private CombatLogic Logic
    {
        get { return SingletonBase<CombatLogic>.GetInstance(); }
    }

    // The object the roles and traps report their loading on.
    private GameObject EventTarget
    {
        // Falls back to the open CombatView. When neither exists the result is null, and
        // WaitLoaded then counts the load as done at once instead of waiting for an event.
        get
        {
            if (_icombat != null && _icombat.gameObject != null)
            {
                return _icombat.gameObject;
            }
            CombatView view = APIGame.viewManager.GetView<CombatView>();
            return view != null ? view.gameObject : null;
        }
    }

    // The team of the player: the defender when the board is seen from the other side.
    private int SelfTeamType
    {
        // With IsDefender true this is 2, so roles of team 2 face right, count as the player's in
        // the forecasts, and have their hidden traps shown.
        get { return IsDefender ? CombatConstant.COMBAT_TEAM_TYPE_DEFENSE : CombatConstant.COMBAT_TEAM_TYPE_ATTACK; }
    }

    public bool isLoodingAnimationOver()
    {
        return LoodingAnimationOver;
    }

    #endregion

    #region 开始战斗

    /// <summary>
    /// Prepare must come first, because it creates the process that the next lines configure. The
    /// combat type must be on the process before StartCombat runs it.
    /// </summary>
    public void StartCombat(CombatStartData initDataVo, ICombat combat)
    {
        Prepare(combat, initDataVo.site);
        _startData = initDataVo;
        _combatId = initDataVo.combatId;
        _combatType = TypeOfChapter(initDataVo.site);
        _combatProcess.combatType = _combatType;
        _combatProcess.StartCombat(initDataVo);
    }

    /// <summary>
    /// The combat id comes from the summary's game id only when a summary is given; otherwise
    /// _combatId keeps whatever it held before.
    /// </summary>
    public void StartMineCombat(MineCombatStartData initDataVo, ICombat combat)
    {
        Prepare(combat, initDataVo.site);
        _mineStartData = initDataVo;
        _combatType = CombatConstant.COMBAT_TYPE_ARENA;
        if (initDataVo.summaryVo != null)
        {
            _combatId = Utils.CheckLong(initDataVo.summaryVo.gameId);
        }
        _combatProcess.combatType = _combatType;
        _combatProcess.StartMineCombat(initDataVo);
    }

    public void StartReplayCombat(ReplayCombatVO replayCombatVo, ICombat combat)
    {
        // The replay's site comes from the map id stored in the report, because the replay record
        // carries no site of its own.
        CombatInitDataVO initData = replayCombatVo.reportVo.CombatInitDataVo;
        Prepare(combat, DataHelper.GetSite(initData.initMap.siteId));
        _replayCombatVO = replayCombatVo;
        _combatId = replayCombatVo.gameId;
        _combatType = replayCombatVo.gameType;
        // The player is the defender only when they defended and did not also attack. With
        // attacker id 5 and defender id 7, actor 7 gives true and actor 5 gives false.
        IsDefender = replayCombatVo.defender != null && replayCombatVo.defender.id == GameData.actorId
            && (replayCombatVo.attacker == null || replayCombatVo.attacker.id != GameData.actorId);
        _combatProcess.combatType = _combatType;
        _combatProcess.StartReplayCombat(replayCombatVo);
    }

    public void StartArenaCombat(ArenaChallengeResult arenaChallengeResult, ICombat icombat)
    {
        // The arena report is decoded here only to find the site for Prepare; the process gets the
        // whole challenge result.
        CombatReportVO report = JSON.Decode<CombatReportVO>(arenaChallengeResult.combat.report);
        Prepare(icombat, DataHelper.GetSite(report.CombatInitDataVo.initMap.siteId));
        _arenaChallengeResult = arenaChallengeResult;
        _combatId = arenaChallengeResult.combat.id;
        _combatType = CombatConstant.COMBAT_TYPE_ARENA;
        _combatProcess.combatType = _combatType;
        _combatProcess.StartArenaCombat(arenaChallengeResult);
    }

    public void ContinueEndlessCombat(ActorEndlessDashboard dashboard, ICombat icombat)
    {
        Prepare(icombat, DataHelper.GetSite(dashboard.combat.siteId));
        _endlessDashboard = dashboard;
        _combatType = CombatConstant.COMBAT_TYPE_ENDLESS;
        _combatProcess.combatType = _combatType;
        // Rebuilds a running endless battle from the combat status the dashboard stored. _combatId
        // is not set on this path.
        _combatProcess.DeduceEndLessCombat(dashboard.combat.combatStatus);
    }

    public void StartLadderCombat(LadderCombatData ladderCombatData, ICombat icombat)
    {
        Prepare(icombat, ladderCombatData.site);
        _ladderCombatData = ladderCombatData;
        _combatId = ladderCombatData.combatId;
        _combatType = ladderCombatData.combatType;
        // GAME_ID is set before ConnectLadder because the socket calls (Polling, SendAction,
        // Surrender, Deduce) send it. The socket and command queue exist before the script starts,
        // so AddOperationCommand queues rather than running operations directly.
        LadderUtils.GAME_ID = ladderCombatData.combatId;
        IsDefender = ladderCombatData.defenderId == LadderUtils.ACTOR_ID;
        _combatProcess.combatType = _combatType;
        ConnectLadder();
        _combatProcess.StartLadderCombat(ladderCombatData);
    }

    /// <summary>
    /// Restarts a real-time match from the server's deduce data. There is no site here, so
    /// InitCombatMap later takes it from the combat start action.
    /// </summary>
    public void LadderDeduceCombat(CombatPvPDeduceVO deduceData, ICombat icombat)
    {
        Prepare(icombat, null);
        _combatId = Utils.CheckLong(deduceData.gameId);
        LadderUtils.GAME_ID = _combatId;
        // Uses the match type from LadderUtils.combatGame when known, else the basic ladder type
        // 2.
        _combatType = LadderUtils.combatGame != null && LadderUtils.combatGame.game != null
            ? LadderUtils.combatGame.game.type
            : CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC;
        IsDefender = deduceData.defender != null && Utils.CheckLong(deduceData.defender.id) == LadderUtils.ACTOR_ID;
        _combatProcess.combatType = _combatType;
        Logic.DecuceLadderCombat();
        ConnectLadder();
        _combatProcess.DeduceLadderCombat(deduceData.combatPvpClientDataVo.deduceData);
    }

    public void StartGuideCombat(GuideCombat guideCombat, ICombat combat)
    {
        Prepare(combat, null);
        _guideCombat = guideCombat;
        _combatId = guideCombat.id;
        _combatProcess.StartGuideCombat(JSON.Decode<CombatReportVO>(guideCombat.report));
    }

    /// <summary>
    /// 测试战斗: the attack team of the first site against its defenders, with local random numbers.
    /// </summary>
    public void TestHero(ICombat combat)
    {
        // Picks the site with the smallest id among all configured sites.
        Site site = null;
        foreach (Site each in DataHelper.GetSites().Values)
        {
            if (site == null || each.id < site.id)
            {
                site = each;
            }
        }
        Prepare(combat, site);
        CombatInitDataVO initData = new CombatInitDataVO();
        initData.initTeamAttack = site.GetCombatAttackTeam();
        initData.initTeamAttack.maxMember = site.attackerMemberLimit;
        initData.initTeamDefense = site.GetCombatDefenseTeam();
        initData.initMap = CombatInitMapVO.TransformFromSiteMap(site.id, site.siteMap);
        initData.roundLimit = site.roundLimit;
        initData.randomNumberList = new List<float>();
        // Fills a list of 1000 values from Unity's Random.Range(0, 1) as the battle's random
        // numbers.
        for (int i = 0; i < 1000; i++)
        {
            initData.randomNumberList.Add(UnityEngine.Random.Range(0f, 1f));
        }
        _startData = new CombatStartData { site = site, combatInitData = initData };
        _combatProcess.StartCombat(_startData);
    }

    /// <summary>
    /// 重播上一场战斗的战报.
    /// </summary>
    public void ReplayReport(ICombat combat)
    {
        // _lastReport is static, so it outlives this manager. It stays null until a battle that is
        // not itself a replay has finished.
        if (_lastReport == null)
        {
            Log.Warn("ReplayReport: no battle has been played yet");
            return;
        }
        Prepare(combat, DataHelper.GetSite(_lastReport.CombatInitDataVo.initMap.siteId));
        _replayCombatVO = new ReplayCombatVO { reportVo = _lastReport };
        _combatProcess.DoRePlayCombat(_lastReport);
    }

    /// <summary>
    /// Resets the per-battle state and makes a fresh process. The mode records, _combatId,
    /// IsDefender and the form dictionaries are left alone, so each start method sets what its mode
    /// needs.
    /// </summary>
    private void Prepare(ICombat combat, Site site)
    {
        _icombat = combat;
        _site = site;
        _combatProcess = new CombatProcess(this);
        _roles.Clear();
        _traps.Clear();
        LoodingAnimationOver = false;
        touchUIEnabled = false;
        _reportShown = false;
        _pvpResult = null;
    }

    /// <summary>
    /// Maps the site's chapter type to a combat type. A chapter of type 4 gives 6 (endless), type
    /// 11 gives 5 (guild chapter), and any other type or a null site gives 1.
    /// </summary>
    private static int TypeOfChapter(Site site)
    {
        if (site == null)
        {
            return 1;
        }
        int chapterType = site.GetBelongChapter().type;
        if (chapterType == 4)
        {
            return CombatConstant.COMBAT_TYPE_ENDLESS;
        }
        if (chapterType == 11)
        {
            return CombatConstant.COMBAT_TYPE_GUILD_CHAPTER;
        }
        return 1;
    }

    public void AttackerAndDefenderId(CombatActionCombatStartVO startVO)
    {
        if (startVO == null)
        {
            return;
        }
        _attackerId = startVO.attackerId;
        _defenderId = startVO.defenderId;
        // A ladder or replay start already set IsDefender from its own data, so it is only derived
        // here for the other modes. Outside PvP the result is always false.
        if (_ladderCombatData == null && _replayCombatVO == null)
        {
            IsDefender = _defenderId == LadderUtils.ACTOR_ID && _attackerId != LadderUtils.ACTOR_ID && IsPVP;
        }
    }

    public void InitCombatMap(CombatActionCombatStartVO startVO)
    {
        // IDs first: IsDefender must be final before HandleInitCombatMap, which receives it to
        // orient the map.
        AttackerAndDefenderId(startVO);
        CombatInitDataVO initData = _combatProcess.GetInitData();
        // Modes started with a null site, such as the deduced ladder match and the guide battle,
        // get the site from the start action's siteId.
        if (_site == null && startVO != null)
        {
            _site = DataHelper.GetSite(startVO.siteId);
        }
        SiteMap siteMap = _site != null ? _site.siteMap : null;
        Logic.HandleInitCombatMap(initData.initMap, siteMap != null ? siteMap.resource : null, IsDefender);
        if (siteMap != null && siteMap.block != null)
        {
            Logic.HandleDoInitMapBlock(siteMap.block);
        }
        if (_site != null)
        {
            Logic.HandleOpenCombatUIView(_site);
        }
        // Only real-time matches get the player panels and the think-time bars, built from the
        // current think times.
        if (IsPVP)
        {
            Logic.HandleLadderPlayerInfo();
            Logic.InitLadderTimeCount(CreateLadderTime(false));
        }
        if (ChapterType == 4)
        {
            Logic.HandleUpdateEndlessBossStatus(Tuple.Create(_combatProcess.GetCombatResport(), initData));
        }
        // Announced last, once the map, blocks, UI, PvP panels and endless boss status are in
        // place.
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_MAP_LOAD_OVER, initData.initMap);
    }

    public void RoundHintwarning(int round)
    {
        CombatInitDataVO initData = _combatProcess.GetInitData();
        if (initData == null || initData.roundLimit <= 0)
        {
            return;
        }
        // The number of rounds left including this one. With a limit of 20, rounds 18, 19 and 20
        // give 3, 2 and 1 and show "18/20" and so on; round 17 gives 4 and shows nothing. A limit
        // of 0 or less returns early above.
        int left = initData.roundLimit - round + 1;
        if (left > 0 && left <= 3)
        {
            Toast.Show(APIGame.LOC_TEXT("COMBAT_ROUND") + " " + round + "/" + initData.roundLimit, 1.5f);
        }
    }

    #endregion

    #region 角色与陷阱

    public RoleObject GetRoleById(int roleId)
    {
        RoleObject role;
        _roles.TryGetValue(roleId, out role);
        return role;
    }

    public TrapObject GetTrapById(int trapId)
    {
        TrapObject trap;
        _traps.TryGetValue(trapId, out trap);
        return trap;
    }

    public RoleObject GetRoleByICoord(int x, int y)
    {
        // A living, visible role on the cell wins at once. Otherwise the first other role met
        // there (a corpse or a hidden role) is kept. It is returned only if alive, so a corpse met
        // first yields null even when a hidden living role shares the cell.
        RoleObject dead = null;
        foreach (RoleObject role in _roles.Values)
        {
            if (role.roleData.x == x && role.roleData.y == y)
            {
                if (!role.isDie && !role.roleData.hidden)
                {
                    return role;
                }
                dead = dead ?? role;
            }
        }
        return dead != null && !dead.isDie ? dead : null;
    }

    public bool IsMonsterTemplate(int roleId)
    {
        RoleObject role = GetRoleById(roleId);
        return role != null && DataHelper.GetMonsterTemplate(role.roleData.prototypeId) != null;
    }

    // The resource (model, script) of a role's prototype: a transformed mercenary, a monster, a mercenary or a template.
    private static Resource GetPrototypeResource(int prototypeId)
    {
        // The first table that knows the id wins, in this order: shapeshift, monster, mercenary,
        // monster template. The result is null when none knows it.
        Mercenary shapeshift = DataHelper.GetMercenaryShapeshift(prototypeId);
        if (shapeshift != null)
        {
            return shapeshift.resource;
        }
        Monster monster = DataHelper.GetMonster(prototypeId);
        if (monster != null)
        {
            return monster.resource;
        }
        Mercenary mercenary = DataHelper.GetMercenary(prototypeId);
        if (mercenary != null)
        {
            return mercenary.resource;
        }
        MonsterTemplate template = DataHelper.GetMonsterTemplate(prototypeId);
        return template != null ? template.resource : null;
    }

    // The per-hero presentation (arrows, hurt effects, walk) named by the resource's script; the plain one when there is none.
    private static RoleObject CreateRoleObject(Resource resource)
    {
        RoleObject role = null;
        if (resource != null && !string.IsNullOrEmpty(resource.script))
        {
            // The resource's script names a RoleObject subclass. A name that yields no instance
            // falls back to the plain RoleObject below.
            role = ReflectionHelper.CreateInstance<RoleObject>(resource.script);
        }
        return role ?? new RoleObject();
    }

    private CombatRoleData CreateRoleData(CombatRoleVO roleVO)
    {
        // The cell (x, y) is not copied here; it arrives later through sync and position actions,
        // or from the old role in ActionLoadResource.
        CombatRoleData data = new CombatRoleData();
        data.id = roleVO.id;
        data.teamType = roleVO.teamType;
        data.roleType = roleVO.roleType;
        data.prototypeId = roleVO.prototypeId;
        data.level = roleVO.level;
        data.rarity = roleVO.rarity;
        data.summoned = roleVO.summoned;
        data.hidden = roleVO.hidden;
        data.hp = roleVO.hp;
        data.ap = roleVO.ap;
        data.maxHp = roleVO.maxHp;
        data.maxAp = roleVO.maxAp;
        data.skillUltId = roleVO.skillUltId;
        // Roles of the player's team face right and the rest face left. For a defender, team 2
        // faces right.
        data.direction = roleVO.teamType == SelfTeamType ? RoleDirection.ROLE_DIRECTION_RIGHT : RoleDirection.ROLE_DIRECTION_LEFT;
        return data;
    }

    public void AddRoleToCombatMap(List<CombatActionRoleJoinVO> roleJoinVos)
    {
        // Works on a copy, so the count and the loop stay fixed even if the caller's list changes
        // while the models load.
        List<CombatActionRoleJoinVO> joins = new List<CombatActionRoleJoinVO>(roleJoinVos);
        // The full count is set before any load starts. A load that finishes at once (no
        // EventTarget) decrements it inside the loop, and the process must advance only after the
        // last one.
        _pendingLoads = joins.Count;
        // An empty join still has to move the script on, so the process advances at once.
        if (_pendingLoads == 0)
        {
            DoAction("AddRoleToCombatMap");
            return;
        }
        foreach (CombatActionRoleJoinVO join in joins)
        {
            CombatRoleData data = CreateRoleData(join.role);
            Resource resource = GetPrototypeResource(data.prototypeId);
            RoleObject role = CreateRoleObject(resource);
            role.roleData = data;
            role.roleResource = resource;
            // Registered before the scene loads the model, so the load callbacks and later actions
            // find the role by id.
            _roles[data.id] = role;

            int roleId = data.id;
            // The listener is added before HandleAddRoleToMap, so a load event dispatched during
            // that call is not missed.
            WaitLoaded(EVENT_ADD_ROLE + roleId, () =>
            {
                // Hidden and summoned roles load invisible; ShowSummonRoleOnCombat and
                // ShowSummonReserveRoleOnCombat later make them visible with their effect.
                if (data.hidden || data.summoned)
                {
                    Logic.HandleSetRoleVisible(roleId, false);
                }
            });
            Logic.HandleAddRoleToMap(resource, data);
        }
    }

    public void ActionLoadResource(CombatActionLoadResourceVO loadResourceVO)
    {
        // Loads a role's next form ahead of the transform. The form keeps the current role's cell
        // and facing but is not put into _roles until TransformRoleModel.
        CombatRoleData data = CreateRoleData(loadResourceVO.role);
        RoleObject current = GetRoleById(data.id);
        if (current != null)
        {
            data.x = current.roleData.x;
            data.y = current.roleData.y;
            data.direction = current.roleData.direction;
        }
        Resource resource = GetPrototypeResource(data.prototypeId);
        _formDatas[data.id] = data;
        _formResources[data.id] = resource;
        // A single load, so the process advances when this one model reports in.
        _pendingLoads = 1;
        WaitLoaded(EVENT_LOAD_RESOURCE + data.id, null);
        Logic.HandleActionLoadResource(resource, data);
    }

    public void ActionTrapJoin(List<CombatActionTrapJoinVO> trapJoinVos)
    {
        // The same copy-count-listen-load order as AddRoleToCombatMap, for traps.
        List<CombatActionTrapJoinVO> joins = new List<CombatActionTrapJoinVO>(trapJoinVos);
        _pendingLoads = joins.Count;
        if (_pendingLoads == 0)
        {
            DoAction("ActionTrapJoin");
            return;
        }
        foreach (CombatActionTrapJoinVO join in joins)
        {
            CombatTrapVO trapVO = join.trap;
            Resource resource = DataHelper.GetResource(trapVO.code);
            TrapObject trap = null;
            if (resource != null && !string.IsNullOrEmpty(resource.script))
            {
                // The trap's resource script names a TrapObject subclass; without one the plain
                // TrapObject is used.
                trap = ReflectionHelper.CreateInstance<TrapObject>(resource.script);
            }
            trap = trap ?? new TrapObject();
            trap.traoVO = trapVO;
            trap.roleResource = resource;
            _traps[trapVO.id] = trap;
            WaitLoaded(EVENT_ADD_TRAP + trapVO.id, null);
            Logic.HandleAddTrapToMap(resource, trapVO);
        }
    }

    // Counts one model loaded (the scene says so on the battle's object); the next action runs when all are.
    private void WaitLoaded(string eventName, Action onLoaded)
    {
        // The listener fires once per event name. onLoaded runs before the count drops, so
        // per-role work such as hiding a summon is done before the process moves on.
        GameObject target = EventTarget;
        SuperFunction.SuperFunctionCallBack0 callBack = null;
        callBack = (int index) =>
        {
            if (onLoaded != null)
            {
                onLoaded();
            }
            _pendingLoads--;
            // With 3 loads the count goes 3, 2, 1, 0, and only the third callback advances the
            // process, passing that load's event name as the caller.
            if (_pendingLoads == 0)
            {
                if (!LoodingAnimationOver)
                {
                    // The battle's models are loaded: the loading screen may go.
                    APIGame.eventManager.Dispatcher(EventNotifyType.LOADING_BAR_PROGRESS, 1f);
                }
                DoAction(eventName);
            }
        };
        // Without an object to listen on, the load is counted as finished right away.
        if (target == null)
        {
            callBack(0);
            return;
        }
        SuperFunction.Instance.AddOnceEventListener(target, eventName, callBack);
    }

    public void ActionTrapRemove(CombatActionTrapRemoveVO trapRemoveVO)
    {
        if (trapRemoveVO.trapIds != null)
        {
            foreach (int trapId in trapRemoveVO.trapIds)
            {
                // Removed from the dictionary and from the scene, so later trap callbacks for this
                // id find nothing.
                RemoveTrapById(trapId);
                RemoveTrapFromScene(trapId);
            }
        }
        DoAction("ActionTrapRemove");
    }

    public void ActionSyncTrap(CombatActionSyncTrapVO syncTrapVO)
    {
        if (syncTrapVO.trapStatus != null)
        {
            foreach (KeyValuePair<string, ICoord> pair in syncTrapVO.trapStatus)
            {
                // The keys are trap ids as strings and are turned into ints by Utils.CheckInt.
                SyncTrapPosition(Utils.CheckInt(pair.Key), pair.Value.x, pair.Value.y);
            }
        }
        DoAction("ActionSyncTrap");
    }

    public void CombatActionSync(CombatActionSyncVO syncVO)
    {
        if (syncVO.roleStatus != null)
        {
            foreach (CombatRoleStatusVO status in syncVO.roleStatus)
            {
                RoleObject role = GetRoleById(status.id);
                if (role == null)
                {
                    continue;
                }
                // The script's figures overwrite the client's for HP, AP, caps, cell and
                // invisibility.
                CombatRoleData data = role.roleData;
                data.hp = status.hp;
                data.ap = status.ap;
                data.maxHp = status.maxHp;
                data.maxAp = status.maxAp;
                data.x = status.x;
                data.y = status.y;
                data.invisible = status.invisible;
                if (status.buffs != null)
                {
                    // Only buffs whose state differs from what the role now shows are changed. A
                    // role showing "b1" and given {b1: true, b2: true, b3: false} gets only {b2:
                    // true}, because b1 is already on and b3 is already off.
                    Dictionary<string, bool> changes = new Dictionary<string, bool>();
                    foreach (KeyValuePair<string, bool> buff in status.buffs)
                    {
                        if (buff.Value != role.ContainsBuff(buff.Key))
                        {
                            changes[buff.Key] = buff.Value;
                        }
                    }
                    data.buffs = status.buffs;
                    ChangeBuffByData(status.id, changes);
                }
                // Dead roles keep their corpse pose and skip the role sync, but their bars are
                // still updated below.
                if (!role.isDie)
                {
                    Logic.HandleSyncRoleData(data);
                }
                Logic.HandleSyncHpProcess(data.id, data.hp, data.maxHp);
                Logic.HandleSyncApProcess(data.id, data.ap, data.maxAp);
            }
        }
        DoAction("CombatActionSync");
    }

    /// <summary>
    /// Changes only the role's data. SyncRolePosition also moves the model in the scene.
    /// </summary>
    public void SetRoleICoord(int roleId, int x, int y)
    {
        RoleObject role = GetRoleById(roleId);
        if (role != null)
        {
            role.roleData.x = x;
            role.roleData.y = y;
        }
    }

    public void SyncRolePosition(int roleId, int x, int y)
    {
        SetRoleICoord(roleId, x, y);
        Logic.HandleSyncRolePosition(roleId, x, y);
    }

    public void SyncTrapPosition(int trapId, int x, int y)
    {
        TrapObject trap = GetTrapById(trapId);
        if (trap != null)
        {
            trap.x = x;
            trap.y = y;
        }
        // The scene is told even when the trap is not in the dictionary.
        Logic.HandleSyncTrapPosition(trapId, x, y);
    }

    public void SetTemplatePosition(int roleId, int x, int y)
    {
        Logic.HandleSetTemplateRolePosition(roleId, x, y);
    }

    public void SetRoleVisible(int roleId, bool visible)
    {
        Logic.HandleSetRoleVisible(roleId, visible);
    }

    public void SetRoleFadeInOut(int roleId, bool visible, float duration)
    {
        Logic.HandleSetRoleFadeInOut(roleId, visible, duration);
    }

    public void SetTrapVisible(int trapId, bool visible)
    {
        // Hiding is always passed on; showing is passed on only when CanSeeTrap allows it.
        Logic.HandleSetTrapVisible(trapId, visible && CanSeeTrap(trapId));
    }

    // A trap of the other side that is hidden from its enemies stays hidden to the player.
    private bool CanSeeTrap(int trapId)
    {
        TrapObject trap = GetTrapById(trapId);
        if (trap == null || trap.traoVO == null)
        {
            // An unknown trap, or one without data, counts as visible.
            return true;
        }
        // An enemy trap with visibleToEnemy false stays hidden; the player's own traps are always
        // visible.
        return trap.traoVO.visibleToEnemy || trap.traoVO.teamType == SelfTeamType;
    }

    public void ShowTrapWithSummon(int trapId)
    {
        TrapObject trap = GetTrapById(trapId);
        if (trap == null)
        {
            return;
        }
        Logic.HandleSetTrapVisible(trapId, CanSeeTrap(trapId));
        // A trap summoned by a jump plays no summon animation here.
        if (trap.summonWay != TrapSummon.JUMP)
        {
            Logic.HandlePlayRoleAnimation(trapId, Constant.ROLE_ANIMATION_SUMMON);
        }
    }

    public void RemoveTrapById(int trapId)
    {
        _traps.Remove(trapId);
    }

    public void RemoveTrapFromScene(int trapId)
    {
        Logic.DeleteTrapById(trapId);
    }

    public void SetDeadRoleStatus(int roleId, bool isShow)
    {
        Logic.HandleSetDeadRoleStatus(roleId, isShow);
    }

    // The corpses lying on a cell show again when the cell is left (fade in) and hide when a role stands on it (fade out).
    public void DeadRoleStatuWithFadeIn(int x, int y, float duration = 1f)
    {
        SetCorpsesFade(x, y, true, duration);
    }

    public void DeadRoleStatuWithFadeOut(int x, int y, float duration = 1f)
    {
        SetCorpsesFade(x, y, false, duration);
    }

    private void SetCorpsesFade(int x, int y, bool visible, float duration)
    {
        // Only roles that played a death animation and stay as corpses (needDie) fade. Roles
        // hidden at death are skipped, because RoleDieProcess never played their death.
        foreach (RoleObject role in new List<RoleObject>(_roles.Values))
        {
            if (role.isDie && role.isDiePlay && role.needDie && role.roleData.x == x && role.roleData.y == y)
            {
                Logic.HandleSetRoleFadeInOut(role.roleData.id, visible, duration);
            }
        }
    }

    public void RemoveOneDieRole(int roleId)
    {
        // This is where a dead role leaves the dictionary; until then it counts as a corpse in the
        // cell lookups.
        _roles.Remove(roleId);
        Logic.DeleteRoleById(roleId);
    }

    public void SetMapVisible(bool visible)
    {
        Logic.CombatMap.fightCellContainer.gameObject.SetActive(visible);
    }

    public void MapHpApProcessVisible(HpApProgressState state)
    {
        foreach (RoleObject role in _roles.Values)
        {
            // Dead and hidden roles keep their bars as they are.
            if (!role.isDie && !role.roleData.hidden)
            {
                Logic.HandleSetHpApProgressVisible(role.roleData.id, state);
            }
        }
    }

    public void SetHpApProgressVisible(int roleId, HpApProgressState state)
    {
        Logic.HandleSetHpApProgressVisible(roleId, state);
    }

    public void SyncApProcess(int roleId, int ap, int maxAp)
    {
        Logic.HandleSyncApProcess(roleId, ap, maxAp);
    }

    public void SyncSerialElementAp(int roleId)
    {
        Logic.HandleSyncSerialElementAp(roleId);
    }

    /// <summary>
    /// Swaps in the loaded form as a new object under the same id. It carries over the role's cell,
    /// buffs, running skill processes, die process and death flags, so events still reach the same
    /// processes.
    /// </summary>
    public void TransformRoleModel(int roleId)
    {
        RoleObject role = GetRoleById(roleId);
        CombatRoleData formData;
        if (role != null && _formDatas.TryGetValue(roleId, out formData))
        {
            Resource resource = _formResources[roleId];
            RoleObject form = CreateRoleObject(resource);
            formData.x = role.roleData.x;
            formData.y = role.roleData.y;
            form.roleData = formData;
            form.roleResource = resource;
            form.roleBuffs = role.roleBuffs;
            form.curRoleSkill = role.curRoleSkill;
            form.curRoleDieSkill = role.curRoleDieSkill;
            form.isDie = role.isDie;
            form.isDiePlay = role.isDiePlay;
            _roles[roleId] = form;
            _formDatas.Remove(roleId);
            _formResources.Remove(roleId);
        }
        // The scene transforms even when no form was loaded or the role is gone.
        Logic.HandleTransformRoleModel(roleId);
    }

    #endregion

    #region 动作

    /// <summary>
    /// Every path that finishes a step ends here. The caller's name goes to the process; with no
    /// process the call does nothing.
    /// </summary>
    public void DoAction(string caller)
    {
        if (_combatProcess != null)
        {
            _combatProcess.DoAction(caller);
        }
    }

    public void EndSerial(string caller)
    {
        DoAction(caller);
    }

    public void InitActionSerial(List<CombatSerialElementVO> elements)
    {
        Logic.HandleInitActionSerial(elements);
    }

    public void SetActionSerial(List<CombatSerialActionUnitVO> actionUnits)
    {
        Logic.HandleSetActionSerial(actionUnits);
    }

    public void ResetActionSerialHead(int roleId)
    {
        Logic.HandleResetActionSerialHead(roleId);
    }

    public void ActionNextExecutor(CombatActionNextExecutorVO nextExecutorVO)
    {
        // Each new turn forgets the armed ult and the picked reserve member from the turn before.
        _nextExecutorVO = nextExecutorVO;
        _useUlt = false;
        _reserveRoleId = 0;
        Logic.HandleSetNextExecutor(nextExecutorVO);
        MapHpApProcessVisible(HpApProgressState.VISIBLE);
        if (IsPVP)
        {
            Logic.SetSelfRoundStatus(IsMyRound);
        }
        // Input opens only on the player's turn of a running battle that is not on auto. A guide
        // battle opens input even on auto.
        if (IsMyRound && !IsCombatEnd() && !(_combatProcess.IsAuto() && !_combatProcess.GuideCombat))
        {
            touchUIEnabled = true;
            Logic.HandleExecutorRole(nextExecutorVO);
            Logic.HandleWaitRoleIdle(nextExecutorVO.executorId);
            RoleObject executor = GetRoleById(nextExecutorVO.executorId);
            // The ult button lights only when the role has an ult, ult targets exist and AP is
            // full. For example ap 100 of maxAp 100 with ult id 3 shows 3, and ap 99 shows
            // nothing. A maxAp of 0 never qualifies.
            bool canUlt = executor != null && nextExecutorVO.ultHittableTargets != null && executor.roleData.skillUltId != 0
                && executor.roleData.ap >= executor.roleData.maxAp && executor.roleData.maxAp > 0;
            Logic.HandleShowUltActive(canUlt ? (object)executor.roleData.skillUltId : null);
            if (_combatProcess.GuideCombat && GuideManager.eventGo != null)
            {
                SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, GUIDE_SUCCESS_EVENT);
            }
        }
    }

    public void StopRoleIdle(int roleId)
    {
        Logic.HandleStopRoleIdle(roleId);
    }

    public void ActionRoleMove(CombatActionMoveVO moveVO, CombatActionVO nextAction)
    {
        _currentMoveVO = moveVO;
        _walkedPathEffects.Clear();
        // A move that carries a skill id is a skill that moves its user. It plays as that skill,
        // with the move's cells as skillPath, and no walk is made.
        if (moveVO.skillId != 0)
        {
            Skill skill = DataHelper.GetSkill(moveVO.skillId);
            SkillProcess skillProcess = CreateSkillProcess(skill);
            skillProcess.InitSkill(skill, this, moveVO.actorId, moveVO);
            skillProcess.skillPath = Utils.Map(moveVO.path, (CombatMoveEffectVO p) => new ICoord(p.x, p.y));
            SetRoleBaseSkill(moveVO.actorId, skillProcess);
            PlaySkill(skillProcess);
            return;
        }
        // The walk is told whether the same role attacks right after. A move by role 12 followed
        // by a skill of role 12 gives true; a skill of role 13, or no next action, gives false.
        bool playSkillAfterMove = nextAction != null && nextAction.type == CombatConstant.COMBAT_ACTION_SKILL
            && ((CombatActionSkillVO)nextAction).actorId == moveVO.actorId;
        _moveActionProcess = new MoveActionProcess(this, moveVO, playSkillAfterMove);
        _moveActionProcess.StartMove();
    }

    public void MoveActionRoleMove(int roleId, float speed, List<CombatMoveEffectVO> path, MoveActionProcess process)
    {
        Logic.HandleRoleMove(roleId, speed, path, process);
    }

    public void DoRoleMoveWithStartAndEnd(int roleId, List<CombatMoveEffectVO> path, float walkStartDuration, float walkEndDuration, float walkDuration, float walkLoopTime, MoveActionProcess process)
    {
        Logic.HandleRoleMoveWithStartAndEnd(roleId, path, walkStartDuration, walkEndDuration, walkDuration, walkLoopTime, process);
    }

    public void MoveActionOver()
    {
        // Cleared before the process advances, so the next action's role events are no longer
        // routed to this walk.
        _moveActionProcess = null;
        _currentMoveVO = null;
        DoAction("MoveActionOver");
    }

    public void UpdateRoleDirection(int roleId, ICoord icoord)
    {
        Logic.UpdateRoleDirection(roleId, icoord);
    }

    public void ResetRoleDirection(int roleId)
    {
        Logic.ResetRoleDirection(roleId);
    }

    public void SetRoleDirection(int roleId, ICoord targetICoord)
    {
        Logic.HandleSetRoleDirection(roleId, targetICoord);
    }

    // The role turns to another role.
    public void SetRoleDirection(int roleId, int targetRoleId)
    {
        RoleObject target = GetRoleById(targetRoleId);
        // A role never turns to itself, and a missing target leaves the facing as it is.
        if (target != null && targetRoleId != roleId)
        {
            Logic.HandleSetRoleDirection(roleId, new ICoord(target.roleData.x, target.roleData.y));
        }
    }

    public RoleDirection GetRoleDirection(int roleId)
    {
        return Logic.HandleRoleDirection(roleId);
    }

    public HexCellDirection GetTargetRoleDirection(ICoord roleICoord, ICoord targetICoord)
    {
        return Logic.GetTargetRoleDirection(roleICoord, targetICoord);
    }

    public void ShowDefenseEffect(int roleId)
    {
        Logic.HandleShowDefenseEffect(roleId);
    }

    public void ShowWaitEffect(int roleId)
    {
        Logic.HandleShowWaitEffect(roleId);
    }

    public void ActionHint(CombatActionHintVO hintVO)
    {
        // The message is preferred over the reason, and either one is passed to LOC_TEXT as a key.
        // With neither, no tip is shown.
        string text = !string.IsNullOrEmpty(hintVO.message) ? hintVO.message : hintVO.reason;
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        SkillTip tip = new SkillTip();
        tip.text = APIGame.LOC_TEXT(text);
        tip.playAnim = BloodTextAnim.UP_FLY_WORD;
        tip.color = BloodTextColor.WHITE;
        tip.type = 9;
        PlayTipsByData(hintVO.actorId, tip, true);
    }

    public void DoActionSkill(CombatActionSkillVO skillVO, CombatActionVO nextAction)
    {
        _currentSkillAction = skillVO;
        Skill skill = DataHelper.GetSkill(skillVO.skillId);
        SkillProcess skillProcess = CreateSkillProcess(skill);
        // The skill script gets the actor, the target and the whole action, and is registered on
        // the actor so its animation events reach it.
        skillProcess.InitSkill(skill, this, skillVO.actorId, skillVO.targetId, skillVO);
        SetRoleBaseSkill(skillVO.actorId, skillProcess);
        PlaySkill(skillProcess);
    }

    // The skill's script by the name its resource gives; the plain SkillProcess when the script is missing.
    private static SkillProcess CreateSkillProcess(Skill skill)
    {
        // The skill's resource script names a SkillProcess subclass; an unknown name or a missing
        // resource gives the plain class.
        SkillProcess skillProcess = null;
        if (skill != null && skill.resource != null && !string.IsNullOrEmpty(skill.resource.script))
        {
            skillProcess = ReflectionHelper.CreateInstance<SkillProcess>(skill.resource.script);
        }
        return skillProcess ?? new SkillProcess();
    }

    // A script plays itself from OnPlay; the plain SkillProcess has none and plays the skill's animation.
    private static void PlaySkill(SkillProcess skillProcess)
    {
        // This is an exact type test, so any subclass goes to OnPlay even if it does not override
        // it.
        if (skillProcess.GetType() == typeof(SkillProcess))
        {
            skillProcess.PlaySkillAction();
        }
        else
        {
            skillProcess.OnPlay();
        }
    }

    public void SkillEnd()
    {
        if (_currentSkillAction != null)
        {
            // The beat-back of the skill that just ended is played once and then forgotten, before
            // the process advances.
            Logic.HandleSkillBeatBack(_currentSkillAction.actorId, _currentSkillAction.targetId, _currentSkillAction.beatback);
            _currentSkillAction = null;
        }
        DoAction("SkillEnd");
    }

    public void ActionBuff(CombatActionBuffVO buffVO)
    {
        BuffProcess buffProcess = CreateBuffProcess(buffVO.buff);
        buffProcess.InitEffectBuff(this, buffVO.actorId);
        buffProcess.PlayEffect(buffVO);
        // Checks by reflection whether the concrete buff class overrides PlayEffect. When it does
        // not, the shared steps below show the buff's results and close its action; when it does,
        // none of these steps run here.
        if (buffProcess.GetType().GetMethod("PlayEffect", new Type[] { typeof(CombatActionBuffVO) }).DeclaringType == typeof(BuffProcess))
        {
            // A buff without its own effect: its damage and changes are shown, then the buff's action ends.
            buffProcess.OnSkillHurtEvent();
            buffProcess.OnSkillStrikeEvent();
            buffProcess.SkillBuffChanges();
            buffProcess.SetActionCount(-1, "ActionBuff");
        }
    }

    private static BuffProcess CreateBuffProcess(string buffCode)
    {
        Resource resource = DataHelper.GetResource(buffCode);
        BuffProcess buffProcess = null;
        if (resource != null && !string.IsNullOrEmpty(resource.script))
        {
            buffProcess = ReflectionHelper.CreateInstance<BuffProcess>(resource.script);
        }
        buffProcess = buffProcess ?? new BuffProcess();
        buffProcess.buffCode = buffCode;
        return buffProcess;
    }

    public void ActionTrap(CombatActionTrapVO trapVO)
    {
        TrapProcess trapProcess = new TrapProcess();
        trapProcess.InitEffectTrap(this, trapVO.actorId, trapVO);
        TrapObject trap = GetTrapById(trapVO.actorId);
        // Stored on the trap so the trap's animation events, which find no role under this id, are
        // routed to this process.
        if (trap != null)
        {
            trap.trapProcess = trapProcess;
        }
        trapProcess.PlayEffect();
    }

    public void ActionSimple(CombatActionSimpleVO simpleVO)
    {
        // The trap plays its effect animation before the simple effects run.
        if (simpleVO.trap != null && GetTrapById(simpleVO.trap.id) != null)
        {
            TrapObject trap = GetTrapById(simpleVO.trap.id);
            Logic.HandlePlayRoleAnimation(simpleVO.trap.id, trap.trapEffectAnimation);
        }
        BaseProcess process = new BaseProcess();
        process.Init(simpleVO.effects, this);
        process.Start();
    }

    public void ActionSummonReserve(CombatActionSummonReserveVO summonReserveVO)
    {
        ReserveProcess reserveProcess = new ReserveProcess();
        // Holds a count of 1 while PlayEffect runs and releases it with SetActionCount(-1)
        // afterwards.
        reserveProcess.actionCount = 1;
        reserveProcess.InitEffectReserve(this, summonReserveVO);
        reserveProcess.PlayEffect();
        reserveProcess.SetActionCount(-1, "ActionSummonReserve");
    }

    public void ShowSummonReserveRoleOnCombat(int roleId, BaseProcess process)
    {
        RoleObject role = GetRoleById(roleId);
        // A missing role still ends the summon effect, so the process waiting on it goes on.
        if (role == null)
        {
            process.SummonRoleEffectEnd(roleId);
            return;
        }
        role.roleData.hidden = false;
        Logic.HandleSetRoleVisible(roleId, true);
        Logic.HandlePlayRoleAnimation(roleId, Constant.ROLE_ANIMATION_SUMMON);
        Monster monster = DataHelper.GetMonster(role.roleData.prototypeId);
        // A boss with a monster config gets the boss effect. Otherwise a mercenary gets its card
        // effect at its level, and anything else gets the plain monster summon.
        if (role.roleData.roleType == CombatConstant.COMBAT_ROLE_TYPE_BOSS && monster != null)
        {
            Logic.HandleShowBossSummonEffect(roleId, HeroCardVO.TransformMonster(monster), process);
        }
        else
        {
            Mercenary mercenary = DataHelper.GetMercenary(role.roleData.prototypeId);
            if (mercenary != null)
            {
                Logic.HandleShowMercenarySummonEffect(roleId, HeroCardVO.TransformActorMercenary(mercenary, role.roleData.level), process);
            }
            else
            {
                Logic.HandleShowMonsterSummonEffect(roleId, process);
            }
        }
    }

    public void ShowSummonRoleOnCombat(int roleId, BaseProcess process)
    {
        RoleObject role = GetRoleById(roleId);
        if (role == null)
        {
            process.SummonRoleEffectEnd(roleId);
            return;
        }
        role.roleData.hidden = false;
        Logic.HandleSetRoleVisible(roleId, true);
        Logic.HandlePlayRoleAnimation(roleId, Constant.ROLE_ANIMATION_SUMMON);
        Logic.HandleShowMonsterSummonEffect(roleId, process);
    }

    public void SummonRoleEffectEnd(int roleId, BaseProcess process)
    {
        Logic.HandleSetHpApProgressVisible(roleId, HpApProgressState.VISIBLE);
        if (process != null)
        {
            process.SummonRoleEffectEnd(roleId);
        }
    }

    #endregion

    #region 技能脚本的表现

    public void SetRoleBaseSkill(int roleId, BaseProcess process)
    {
        RoleObject role = GetRoleById(roleId);
        // A process is registered on a role at most once, so each animation event reaches it once.
        if (role != null && process != null && !role.curRoleSkill.Contains(process))
        {
            role.SetRoleBaseSkill(process);
        }
    }

    public void RemoveRoleBaseSkill(int roleId, BaseProcess process)
    {
        RoleObject role = GetRoleById(roleId);
        if (role != null && process != null)
        {
            role.curRoleSkill.Remove(process);
        }
    }

    public void DoPlayRoleAnimation(int roleId, string animationName, BaseProcess process = null)
    {
        // Registering the process lets the role's animation events reach it through
        // RoleAnimationEventCallBack.
        if (process != null)
        {
            SetRoleBaseSkill(roleId, process);
        }
        Logic.HandlePlayRoleAnimation(roleId, animationName);
    }

    public void PlaySkillAnimation(int attackId, int targetId, string animationName, bool needDirection)
    {
        // With the target gone, only the attacker's animation plays, without turning to anyone.
        if (GetRoleById(targetId) == null)
        {
            DoPlayRoleAnimation(attackId, animationName);
            return;
        }
        Logic.HandlePlaySkillAnimation(attackId, targetId, animationName, needDirection);
    }

    public void PassiveSkillsText(Skill skill, int attackId)
    {
        if (skill == null)
        {
            return;
        }
        SkillTip tip = new SkillTip();
        tip.text = skill.name;
        tip.playAnim = BloodTextAnim.UP_FLY_WORD;
        tip.color = BloodTextColor.YELLOW_STRIKE;
        tip.type = 9;
        PlayTipsByData(attackId, tip, true);
    }

    public void BigSkillEffect(int attackId, Skill skill, object roleObject, BaseProcess process)
    {
        // A non-ult skill has no cover effect, so the process is told at once that the cover has
        // ended and goes on.
        if (skill == null || skill.type != CombatConstant.SKILL_TYPE_ULT)
        {
            process.CoverBlackEffectEnd();
            return;
        }
        RoleObject role = GetRoleById(attackId);
        BigSkillEffectVO bigSkillVO = new BigSkillEffectVO();
        bigSkillVO.baseProcess = process;
        bigSkillVO.roleObject = roleObject;
        bigSkillVO.skill = skill;
        // The banner comes from the left for the player's own side or an unknown role, and from
        // the right for the other side.
        bigSkillVO.appearLeft = role == null || role.roleData.teamType == SelfTeamType;
        Logic.HandleBigSkillEffect(bigSkillVO);
    }

    public void BigSkillEffectEnd(BigSkillEffectVO bigSkillVO)
    {
        // After the battle has ended, the process is not moved on.
        if (bigSkillVO != null && bigSkillVO.baseProcess != null && !IsCombatEnd())
        {
            bigSkillVO.baseProcess.CoverBlackEffectEnd();
        }
    }

    public void PassiveSkillEffect(int attackId, Skill skill, object roleObject, BaseProcess process)
    {
        RoleObject role = GetRoleById(attackId);
        BigSkillEffectVO bigSkillVO = new BigSkillEffectVO();
        bigSkillVO.baseProcess = process;
        bigSkillVO.roleObject = roleObject;
        bigSkillVO.skill = skill;
        bigSkillVO.appearLeft = role == null || role.roleData.teamType == SelfTeamType;
        Logic.HandlePassiveSkillEffect(bigSkillVO);
    }

    public void PassiveSkillEffectEnd(BigSkillEffectVO bigSkillVO)
    {
        if (bigSkillVO != null && bigSkillVO.baseProcess != null && !IsCombatEnd())
        {
            bigSkillVO.baseProcess.PassiveCoverBlackEffectEnd();
        }
    }

    public void CreateSkillEffect(string sfxName, int takerId, BaseProcess process)
    {
        Logic.HandleCreateSkillEffect(sfxName, takerId, process);
    }

    public void CreateArrow(string arrowName, int attackId, int beganRoleId, int endRoleId, float speed, float arrowAngle, string beginPoint, string endPoint, bool isSkill, BaseProcess process, int arrowShape = 1)
    {
        Logic.HandleCreateArrow(arrowName, attackId, beganRoleId, endRoleId, speed, arrowAngle, beginPoint, endPoint, isSkill, process, arrowShape);
    }

    public void CreateArrow(string arrowName, int attackId, int beganRoleId, int endRoleId, float time, float delayTime, float arrowAngle, string beginPoint, string endPoint, bool isSkill, BaseProcess process, int arrowShape = 1)
    {
        Logic.HandleCreateArrow(arrowName, attackId, beganRoleId, endRoleId, time, delayTime, arrowAngle, beginPoint, endPoint, isSkill, process, arrowShape);
    }

    public void CreateArrow(string arrowName, int beganRoleId, int endRoleId, float speed, string beginPoint, string endPoint, bool isSkill, BaseProcess process, int arrowShape)
    {
        Logic.HandleCreateArrow(arrowName, beganRoleId, endRoleId, speed, beginPoint, endPoint, isSkill, process, arrowShape);
    }

    // The arrow flies over the skill's path (its target cells when it gives them, else straight to the target).
    public void CreateArrowWithPath(string arrowName, int attackId, int targetId, float speed, string beginPoint, float duration, bool isSkill, BaseProcess process, int arrowShape)
    {
        // The path is the skill's own target cells when it has them. Otherwise it is the target's
        // cell alone, for example [(2,5)], or empty when the target is gone.
        List<ICoord> path = null;
        SkillProcess skillProcess = process as SkillProcess;
        if (skillProcess != null && skillProcess.skillData != null && skillProcess.skillData.targetPath != null)
        {
            path = skillProcess.skillData.targetPath;
        }
        if (path == null || path.Count == 0)
        {
            path = new List<ICoord>();
            RoleObject target = GetRoleById(targetId);
            if (target != null)
            {
                path.Add(new ICoord(target.roleData.x, target.roleData.y));
            }
        }
        Logic.HandleCreateArrowWithPath(arrowName, attackId, speed, beginPoint, path, duration, isSkill, process, arrowShape);
    }

    public void CreateLightning(int attackId, int beganRoleId, List<int> pathRoles, string beginPoint, string endPoint, float duration, BaseProcess process, EmissionBaseType type)
    {
        Logic.HandleLightning(attackId, beganRoleId, pathRoles, beginPoint, endPoint, duration, process, type);
    }

    public void MoveWaveByPath(int roleId, string beginPoint, string effectName, List<ICoord> path, float speed, BaseProcess process)
    {
        Logic.HandleMoveWaveByPath(roleId, beginPoint, effectName, path, speed, process);
    }

    public void SkillEffectMoveByPath(int roleId, List<string> effectsName, List<ICoord> path, float duration, SkillProcess process)
    {
        Logic.HandleSkillEffectMoveByPath(roleId, effectsName, path, duration, process);
    }

    public void EffectPassHexCell(int x, int y, bool isEnd, SkillProcess process)
    {
        if (process != null)
        {
            process.EffectPassHexCell(x, y, isEnd);
        }
    }

    public void SkillEffectRoleMove(int roleId, List<ICoord> path, float speed, BaseProcess process)
    {
        // The role's data moves to the last cell before the animation starts. A path (1,1), (1,2),
        // (1,3) puts the role at (1,3) at once.
        if (path != null && path.Count > 0)
        {
            ICoord end = path[path.Count - 1];
            SetRoleICoord(roleId, end.x, end.y);
        }
        Logic.HandleSkillEffectRoleMove(roleId, path, speed, process);
    }

    public void SkillEffectRoleMoveToPoint(int roleId, int targetId, string point, float speed)
    {
        Logic.HandleSkillEffectRoleMoveToPoint(roleId, targetId, point, speed);
    }

    public void SkillEffectTrapMove(int trapId, List<ICoord> path, float speed)
    {
        Logic.HandleSkillEffectTrapMove(trapId, path, speed);
    }

    public void SkillHitBack(int takerId, ICoord[] path, float duration, BaseProcess process = null)
    {
        Logic.HandleSkillHitBack(takerId, path, duration, process);
    }

    public void RoleThrowOut(int roleId, ICoord target, float speed, float angle, BaseProcess process)
    {
        // As in SkillEffectRoleMove, the data takes the landing cell before the throw is shown.
        SetRoleICoord(roleId, target.x, target.y);
        Logic.HandleRoleThrowOut(roleId, target, speed, angle, process);
    }

    public void ReleaseDeadlyHook(int attackId, int targetId, ICoord dest)
    {
        Logic.HandleReleaseDeadlyHook(attackId, targetId, dest);
    }

    public List<ICoord> GetRotateTitles(List<ICoord> path)
    {
        return _combatProcess.GetRotateTitles(path);
    }

    public List<ICoord> SpitFireLineUpTargets(int dx, int dy, ICoord actorTile, List<ICoord> tiles)
    {
        return _combatProcess.SpitFireLineUpTargets(dx, dy, actorTile, tiles);
    }

    public void ShakeScreen()
    {
        Logic.ShakeScreen();
    }

    public void PlaySound(int roleId, string effectConfigName)
    {
        Logic.HandlePlaySound(roleId, effectConfigName);
    }

    #endregion

    #region 伤害与死亡

    // A hurt tip (damage or a word): the HP changes, the role shows the hurt and the tip.
    public void PlayHurtAndShowHPTip(int roleId, SkillTip hpTip, bool immediate = false)
    {
        RoleObject role = GetRoleById(roleId);
        if (role == null || hpTip == null)
        {
            return;
        }
        // The tip is applied first, so the hp test below sees the value after the damage.
        ApplyTip(role, hpTip);
        // Only tip types 1 and 8 play the hurt animation. A role that is dying, paused or left at
        // 0 HP does not play it: hp 30 hit for 30 drops to 0 and plays no hurt.
        bool hurt = hpTip.type == 1 || hpTip.type == 8;
        if (hurt && !role.isDiePlay && !role.IsPauseAnimation && role.roleData.hp > 0)
        {
            Logic.HandlePlayRoleAnimation(roleId, Constant.ROLE_ANIMATION_HURT);
        }
        Logic.HandleSyncHpProcess(roleId, role.roleData.hp, role.roleData.maxHp);
        if (!string.IsNullOrEmpty(hpTip.text))
        {
            Logic.HandlePlayTipsByData(roleId, hpTip, immediate);
        }
    }

    public void PlayTipsByData(int roleId, SkillTip tip, bool immediate)
    {
        if (tip != null && !string.IsNullOrEmpty(tip.text))
        {
            Logic.HandlePlayTipsByData(roleId, tip, immediate);
        }
    }

    // The other tips of an effect (heal, AP, set values), then the death when the role died.
    public void SkillAttackStrike(SkillEffData effData)
    {
        RoleObject role = GetRoleById(effData.takerId);
        if (role == null)
        {
            return;
        }
        // The tips are applied and shown in order and then cleared, so a second call for the same
        // effect changes nothing.
        foreach (SkillTip tip in effData.otTipsArray)
        {
            ApplyTip(role, tip);
            if (!string.IsNullOrEmpty(tip.text))
            {
                Logic.HandlePlayTipsByData(effData.takerId, tip, false);
            }
        }
        effData.otTipsArray.Clear();
        // maxHp is only raised or set when the effect gives a positive value; 0 leaves it alone.
        if (effData.maxHp > 0)
        {
            role.roleData.maxHp = effData.maxHp;
        }
        Logic.HandleSyncHpProcess(effData.takerId, role.roleData.hp, role.roleData.maxHp);
        Logic.HandleSyncApProcess(effData.takerId, role.roleData.ap, role.roleData.maxAp);
        // The death plays once; isDiePlay also guards inside RoleDieProcess.
        if (effData.isDie && !role.isDiePlay)
        {
            RoleDieProcess(effData.takerId);
        }
    }

    // Damage (red) takes HP away, a heal (green) gives it; an AP tip adds or takes its value; a set tip sets HP or AP.
    private static void ApplyTip(RoleObject role, SkillTip tip)
    {
        CombatRoleData data = role.roleData;
        // A tip without text is a silent set. A nonzero syncHpValue sets HP; otherwise AP is set
        // to syncApValue, even when that is 0.
        if (string.IsNullOrEmpty(tip.text))
        {
            if (tip.syncHpValue != 0)
            {
                data.hp = tip.syncHpValue;
            }
            else
            {
                data.ap = tip.syncApValue;
            }
        }
        else
        {
            if (tip.hpValue != 0)
            {
                // The sign comes from the tip, not from the value: green heals, any other color
                // damages. For AP, text starting with "+" adds and anything else takes away.
                bool heal = tip.color == BloodTextColor.GREEN;
                data.hp += heal ? Math.Abs(tip.hpValue) : -Math.Abs(tip.hpValue);
            }
            if (tip.apValue != 0)
            {
                data.ap += tip.text.StartsWith("+") ? Math.Abs(tip.apValue) : -Math.Abs(tip.apValue);
            }
        }
        // HP never goes below 0 and is never cut at maxHp: hp 10 hit for 25 becomes 0, and a heal
        // past maxHp is kept. AP is clamped to 0..maxAp, so ap 90 with "+20" of maxAp 100 becomes
        // 100.
        data.hp = Mathf.Clamp(data.hp, 0, Math.Max(data.maxHp, data.hp));
        data.ap = Mathf.Clamp(data.ap, 0, Math.Max(data.maxAp, 0));
    }

    // The role falls: its bars hide, the death plays (or it vanishes), and its die process is told when that is over.
    public void RoleDieProcess(int roleId)
    {
        RoleObject role = GetRoleById(roleId);
        // isDiePlay makes the death run once per role.
        if (role == null || role.isDiePlay)
        {
            return;
        }
        role.isDie = true;
        role.isDiePlay = true;
        role.roleData.hp = 0;
        Logic.HandleSetHpApProgressVisible(roleId, HpApProgressState.INVISIBLE);
        Logic.HandleSetDeadPredictVisible(roleId, false);
        MonsterDropping dropping;
        // The start data's droppings are keyed by the role id as a string.
        if (_startData != null && _startData.droppings != null && _startData.droppings.TryGetValue(roleId.ToString(), out dropping))
        {
            Logic.HandleDroppingCard(roleId, dropping);
        }
        // A role without a death animation is hidden, and the die callback is called directly, so
        // its die process still finishes.
        if (role.needDie)
        {
            Logic.HandlePlayRoleAnimation(roleId, Constant.ROLE_ANIMATION_DIE);
        }
        else
        {
            Logic.HandleSetRoleVisible(roleId, false);
            RoleAnimationEventCallBack(Constant.ROLE_ANIMATION_DIE, roleId, null);
        }
    }

    #endregion

    #region Buff

    // Each change adds (true) or removes (false) a buff through its script.
    public void ChangeBuffByData(int roleId, Dictionary<string, bool> changes)
    {
        RoleObject role = GetRoleById(roleId);
        if (role == null || changes == null)
        {
            return;
        }
        foreach (KeyValuePair<string, bool> change in changes)
        {
            BuffProcess current = role.GetBuffByCode(change.Key);
            // Adds only buffs the role lacks and removes only those it has, so repeating a change
            // does nothing.
            if (change.Value)
            {
                if (current == null)
                {
                    BuffProcess buffProcess = CreateBuffProcess(change.Key);
                    buffProcess.InitEffectBuff(this, roleId);
                    buffProcess.CreateBuff();
                }
            }
            else if (current != null)
            {
                current.RemoveBuff();
            }
        }
    }

    public void AddBuffToRole(int roleId, string buffCode, BuffProcess buffProcess)
    {
        RoleObject role = GetRoleById(roleId);
        if (role != null)
        {
            // A buff of the same code is replaced, never stacked.
            role.RemoveBuff(buffCode);
            role.AddBuff(buffCode, buffProcess);
        }
    }

    public void RemoveBuffFromRole(int roleId, string buffCode)
    {
        RoleObject role = GetRoleById(roleId);
        if (role != null)
        {
            role.RemoveBuff(buffCode);
        }
    }

    public void AddBuffToCombatRole(int roleId, string buffCode, string buffPrefabName, float scale)
    {
        Logic.HandleAddBuffToCombatRole(roleId, buffCode, buffPrefabName, scale);
    }

    public void AddBuffToCombatRoleByModel(int roleId, string buffCode, string buffPrefabName, string animationName, string point)
    {
        Logic.HandleAddBuffToCombatRoleByModel(roleId, buffCode, buffPrefabName, animationName, point);
    }

    public void RemoveBuffFromCombatRole(int roleId, string buffCode)
    {
        Logic.HandleRemoveBuffToCombatRole(roleId, buffCode);
    }

    public void RemoveAllBuff(int roleId)
    {
        RoleObject role = GetRoleById(roleId);
        if (role != null)
        {
            // Iterates a copy, so buff scripts can change roleBuffs while they are removed. Then
            // the whole dictionary is emptied and the scene drops every buff effect.
            foreach (BuffProcess buff in new List<BuffProcess>(role.roleBuffs.Values))
            {
                buff.RemoveBuff();
            }
            role.RemoveAllBuffs();
        }
        Logic.HandleRemoveAllBuffs(roleId);
    }

    // The buffs that freeze a role (stone, ice, time) are lifted.
    public void RemoveAllStoneBuff(int roleId)
    {
        RoleObject role = GetRoleById(roleId);
        if (role == null)
        {
            return;
        }
        foreach (KeyValuePair<string, BuffProcess> buff in new List<KeyValuePair<string, BuffProcess>>(role.roleBuffs))
        {
            // A buff counts as freezing if its script says isStone or its code is listed in
            // GameConstant.StoneBuff.
            if (buff.Value.isStone || Array.IndexOf(GameConstant.StoneBuff, buff.Key) >= 0)
            {
                buff.Value.RemoveBuff();
                role.RemoveBuff(buff.Key);
            }
        }
    }

    public void SetBuffState(int roleId, string buffCode, BuffState buffState)
    {
        Logic.HandleSetBuffState(roleId, buffCode, buffState);
    }

    public void SetBuffVisible(int roleId, string buffCode, bool visible)
    {
        Logic.HandleSetBuffVisible(roleId, buffCode, visible);
    }

    /// <summary>
    /// These start and stop pairs only forward to the scene and keep no state here, so each start
    /// needs its matching stop.
    /// </summary>
    public void StartStoneGray(int roleId)
    {
        Logic.HandleStartStoneGray(roleId);
    }

    public void StopStoneGray(int roleId)
    {
        Logic.HandleStopStoneGray(roleId);
    }

    public void StartFrozen(int roleId)
    {
        Logic.HandleStartFrozen(roleId);
    }

    public void StopFrozen(int roleId)
    {
        Logic.HandleStopFrozen(roleId);
    }

    public void StartTimeStopped(int roleId)
    {
        Logic.HandleStartTimeStopped(roleId);
    }

    public void StopTimeStopped(int roleId)
    {
        Logic.HandleStopTimeStopped(roleId);
    }

    public void StartNihility(int roleId)
    {
        Logic.HandleStartNihility(roleId);
    }

    public void StopNihility(int roleId)
    {
        Logic.HandleStopNihility(roleId);
    }

    public void StartMirror(int roleId)
    {
        Logic.HandleStartMirror(roleId);
    }

    public void StopMirror(int roleId)
    {
        Logic.HandleStopMirror(roleId);
    }

    public void StartSmaller(int roleId, float scale)
    {
        Logic.HandleStartSmaller(roleId, scale);
    }

    public void StopSmaller(int roleId)
    {
        Logic.HandleStopSmaller(roleId);
    }

    public void DOStartSmaller(int roleId, float scale, float duration)
    {
        Logic.HandleDOStartSmaller(roleId, scale, duration);
    }

    public void DOResetSmaller(int roleId, float duration)
    {
        Logic.HandleDOResetSmaller(roleId, duration);
    }

    public void StartCrazy(int roleId)
    {
        Logic.HandleStartCrazy(roleId);
    }

    public void StopCrazy(int roleId)
    {
        Logic.HandleStopCrazy(roleId);
    }

    #endregion

    #region 场景回调

    // An animation of a role or trap ended or fired an event: the moving role's walk, the hit-back's process, the
    // death's process, else every process that plays on the role.
    public void RoleAnimationEventCallBack(string eventName, int roleId, object param)
    {
        // The walking role's events go to its walk first, and processing then goes on to the
        // role's own processes below.
        if (_moveActionProcess != null && _moveActionProcess.MoveId == roleId)
        {
            _moveActionProcess.RoleMoveCallBack(eventName, roleId, param);
        }
        RoleObject role = GetRoleById(roleId);
        // Traps share these callbacks, so an id with no role is tried as a trap; roles win when
        // both use the same id.
        if (role == null)
        {
            TrapObject trap = GetTrapById(roleId);
            if (trap != null && trap.trapProcess != null)
            {
                trap.trapProcess.FrameEventCallBack(eventName, roleId, param);
            }
            return;
        }
        if (eventName == Constant.ROLE_ANIMATION_DIE)
        {
            // Taken and cleared before use, so a repeated die event reaches the die process once.
            BaseProcess dieProcess = role.curRoleDieSkill;
            role.curRoleDieSkill = null;
            if (dieProcess != null)
            {
                // Checks by reflection whether the die process overrides FrameEventCallBack. A
                // process that does not have it cannot react to the event, so its count is lowered
                // here for the death.
                if (dieProcess.GetType().GetMethod("FrameEventCallBack", new Type[] { typeof(string), typeof(int), typeof(object) }).DeclaringType == typeof(BaseProcess))
                {
                    // A process that does not follow the animations (a walk, a plain effect) counts the death over here.
                    dieProcess.SetActionCount(-1, "ROLE_DIE");
                }
                else
                {
                    dieProcess.FrameEventCallBack(eventName, roleId, param);
                }
            }
            return;
        }
        if (eventName == Constant.ROLE_HIT_BACK)
        {
            // For a hit-back, the scene passes the process that caused it as the event's
            // parameter.
            BaseProcess hitBackProcess = param as BaseProcess;
            if (hitBackProcess != null)
            {
                hitBackProcess.FrameEventCallBackOther(eventName, roleId, param);
            }
            return;
        }
        // Iterates a copy, because a process may add or remove itself on the role while handling
        // the event.
        foreach (BaseProcess process in new List<BaseProcess>(role.curRoleSkill))
        {
            process.FrameEventCallBack(eventName, roleId, param);
        }
    }

    public void SfxFrameCallBack(string eventName, int roleId, BaseProcess process, bool notPlayHurt = false)
    {
        if (process != null)
        {
            process.SfxFrameCallBack(eventName, roleId);
        }
    }

    public void ArrowCallBack(string eventName, int roleId, BaseProcess process, object param)
    {
        if (process != null)
        {
            process.FrameEventCallBack(eventName, roleId, param);
        }
    }

    public void RoleThrowCallback(string eventName, int roleId, BaseProcess process, object param = null)
    {
        if (process != null)
        {
            process.FrameEventCallBack(eventName, roleId, param);
        }
    }

    // A moving role reached a cell: the walk's effects on that cell play, or the skill that moves it is told.
    public void RoleMovePathChangeCallBack(string eventName, int roleId, ICoord icoord, object process)
    {
        MoveActionProcess moveProcess = process as MoveActionProcess;
        if (moveProcess != null)
        {
            if (_currentMoveVO == null || icoord == null)
            {
                return;
            }
            // Plays the first step on the reached cell that has effects and has not played yet,
            // then stops. A path that passes the same cell twice plays its two steps on the two
            // arrivals.
            foreach (CombatMoveEffectVO step in _currentMoveVO.path)
            {
                if (step.x == icoord.x && step.y == icoord.y && step.effects != null && !_walkedPathEffects.Contains(step))
                {
                    _walkedPathEffects.Add(step);
                    WalkProcess walkProcess = new WalkProcess(moveProcess);
                    walkProcess.InitWalkEffect(this, step);
                    walkProcess.PlayEffect();
                    break;
                }
            }
            return;
        }
        BaseProcess baseProcess = process as BaseProcess;
        if (baseProcess != null)
        {
            baseProcess.FrameEventCallBack(eventName, roleId, icoord);
        }
    }

    /// <summary>
    /// Drops every running walk, skill and die process, so no later scene event drives an old
    /// process.
    /// </summary>
    public void ClearSkillAndWalkProcess()
    {
        _moveActionProcess = null;
        _currentMoveVO = null;
        _currentSkillAction = null;
        foreach (RoleObject role in _roles.Values)
        {
            role.curRoleSkill.Clear();
            role.curRoleDieSkill = null;
        }
    }

    #endregion

    #region 玩家操作

    public List<CombatActivityTileVO> GetActivityTiles(int roleId, bool useUlt)
    {
        return _combatProcess.GetActivityTiles(roleId, useUlt);
    }

    public MovingPathVO GetMovingPath(int x, int y)
    {
        if (_nextExecutorVO == null)
        {
            return null;
        }
        MovingPathVO movingPath = new MovingPathVO();
        movingPath.path = _combatProcess.GetMovingPath(_nextExecutorVO.executorId, x, y);
        RoleObject role = GetRoleById(_nextExecutorVO.executorId);
        // The path is drawn with the executor's own way of moving; Walk when the role is unknown.
        movingPath.roleWalkType = role != null ? role.wayPointType : WayPointType.Walk;
        return movingPath;
    }

    // Leaves the decision state: no ult, no death forecast, the board plain.
    private void EndDecision()
    {
        touchUIEnabled = false;
        if (_useUlt && _nextExecutorVO != null)
        {
            // Removes the ult glow only when the ult was armed; callers that need the flag read it
            // before this runs.
            Logic.HandleRemoveUltEffectFromRole(_nextExecutorVO.executorId);
        }
        foreach (RoleObject role in _roles.Values)
        {
            Logic.HandleSetDeadPredictVisible(role.roleData.id, false);
        }
        Logic.HandleClearUltPrepareAndActive();
        Logic.HandleResetMapStatus();
        Logic.SetHeroInfoState(false);
    }

    public void DecisionToAttack(int moveX, int moveY, int targetX, int targetY)
    {
        if (!touchUIEnabled || _combatProcess == null)
        {
            return;
        }
        // The flag is read before EndDecision, which needs it to remove the ult glow, and cleared
        // after, so the operation still carries the ult.
        bool useUlt = _useUlt;
        EndDecision();
        _useUlt = false;
        _combatProcess.CreateAttackOperation(moveX, moveY, targetX, targetY, useUlt);
    }

    public void DecisionToMoving(int x, int y)
    {
        if (!touchUIEnabled || _combatProcess == null)
        {
            return;
        }
        EndDecision();
        _combatProcess.CreateMoveOperation(x, y);
    }

    public void DecisionToSummonReserve(int x, int y)
    {
        if (!touchUIEnabled || _combatProcess == null || _reserveRoleId == 0)
        {
            return;
        }
        // The picked member is copied and cleared before the operation, so a repeated tap finds 0
        // and is ignored.
        int reserveId = _reserveRoleId;
        _reserveRoleId = 0;
        EndDecision();
        _combatProcess.CreateSummonReserveOperation(x, y, reserveId);
    }

    public void WaitDecision()
    {
        // Waiting and defending are refused when the script's next-executor action does not allow
        // them.
        if (!touchUIEnabled || _nextExecutorVO == null || !_nextExecutorVO.canWait)
        {
            return;
        }
        EndDecision();
        _combatProcess.CreateWaitOperation();
    }

    public void DefenseDecision()
    {
        if (!touchUIEnabled || _nextExecutorVO == null || !_nextExecutorVO.canDefense)
        {
            return;
        }
        EndDecision();
        _combatProcess.CreateDefenseOperation();
    }

    public void AutoDecistion(bool isAuto)
    {
        if (_combatProcess == null)
        {
            return;
        }
        // Turning auto on during the player's decision closes the decision. Turning it off does
        // not reopen input here.
        if (isAuto && touchUIEnabled)
        {
            EndDecision();
        }
        _combatProcess.SetAutoCombat(isAuto);
    }

    public void SetAutoButtonStatus(bool isAuto)
    {
        Logic.HandleSetAutoButtonStatus(isAuto);
    }

    // The ult is armed (true) or put back (false) for the role to act.
    public bool UltShowValid()
    {
        if (!touchUIEnabled || _nextExecutorVO == null)
        {
            return false;
        }
        int executorId = _nextExecutorVO.executorId;
        // Toggles the ult. Arming needs ult targets and shows them; disarming shows the normal
        // targets again. The return value is the new state, for example true after the first tap
        // and false after the second.
        if (!_useUlt)
        {
            if (_nextExecutorVO.ultHittableTargets == null)
            {
                return false;
            }
            _useUlt = true;
            Logic.HandleAddUltEffectOnRole(executorId);
            Logic.HandleShowUltEffect(executorId, _nextExecutorVO.ultHittableTargets);
        }
        else
        {
            _useUlt = false;
            Logic.HandleRemoveUltEffectFromRole(executorId);
            Logic.HandleCloseUltEffect(executorId, _nextExecutorVO.hittableTargets);
        }
        return _useUlt;
    }

    // The roles the current attack (or ult) would kill show their death forecast.
    public void DeadPredict()
    {
        if (_nextExecutorVO == null)
        {
            return;
        }
        // The killable list follows the armed state. Forecasts show only while input is open and
        // the setting allows them, and never on dead roles.
        List<int> killable = _useUlt ? _nextExecutorVO.ultKillableTargets : _nextExecutorVO.killableTargets;
        bool show = CombatUtil.IsDeadPredict() && touchUIEnabled;
        foreach (RoleObject role in _roles.Values)
        {
            bool visible = show && killable != null && killable.Contains(role.roleData.id) && !role.isDie;
            Logic.HandleSetDeadPredictVisible(role.roleData.id, visible);
        }
    }

    public void OperationClear()
    {
        touchUIEnabled = false;
        _useUlt = false;
        _reserveRoleId = 0;
        // Also drops the player's queued operations in a real-time match.
        if (_ladderCommands != null)
        {
            _ladderCommands.ClearUserOperation();
        }
    }

    public void ReserveRoleId(int roleId)
    {
        _reserveRoleId = roleId;
    }

    public int GetReserveRoleId()
    {
        return _reserveRoleId;
    }

    public void PrepareSummonReserveRole(int roleId)
    {
        // Shows the cells for the summon; the choice is kept until a cell is picked or the turn
        // changes.
        if (!touchUIEnabled || _nextExecutorVO == null || _nextExecutorVO.summonableReserve == null)
        {
            return;
        }
        _reserveRoleId = roleId;
        Logic.HandleShowAvailableSummonTile(_nextExecutorVO.summonableReserve.availableTiles);
    }

    // The reserve members of the player's team, each with whether it can be summoned now.
    public void CanSummonableReserve()
    {
        if (_nextExecutorVO == null || _nextExecutorVO.summonableReserve == null || _nextExecutorVO.summonableReserve.reserveMembers == null)
        {
            Logic.HandleEndlessCanSummon(null);
            return;
        }
        CombatInitDataVO initData = _combatProcess.GetInitData();
        // The player's team comes from the init data of their side. Members that the script offers
        // but the team does not list are skipped, and an empty result is sent as null.
        CombatInitTeamVO team = IsDefender ? initData.initTeamDefense : initData.initTeamAttack;
        List<Tuple<CombatInitReserveRoleVO, bool>> reserveMembers = new List<Tuple<CombatInitReserveRoleVO, bool>>();
        foreach (CombatSummonableReserveMemberVO member in _nextExecutorVO.summonableReserve.reserveMembers)
        {
            CombatInitReserveRoleVO reserveRole = team.reserveMembers == null ? null : team.reserveMembers.Find(r => r.id == member.id);
            if (reserveRole != null)
            {
                reserveMembers.Add(Tuple.Create(reserveRole, member.summonable));
            }
        }
        Logic.HandleEndlessCanSummon(reserveMembers.Count > 0 ? reserveMembers : null);
    }

    #endregion

    #region 信息与预估

    public bool showHeroInfoAble()
    {
        return _combatProcess != null && LoodingAnimationOver && !IsCombatEnd();
    }

    public void CheckHeroInfoOnCombat()
    {
        List<ICoord> tiles = new List<ICoord>();
        foreach (RoleObject role in _roles.Values)
        {
            if (!role.isDie && !role.roleData.hidden)
            {
                tiles.Add(new ICoord(role.roleData.x, role.roleData.y));
            }
        }
        Logic.HandleShowHeroInfoOnCombat(tiles);
    }

    public void ShowHeroDetailOnICoord(ICoord iCoord)
    {
        RoleObject role = GetRoleByICoord(iCoord.x, iCoord.y);
        if (role != null)
        {
            ShowHeroDetailByRoleId(role.roleData.id);
        }
    }

    public void ShowHeroDetailByRoleId(int roleId)
    {
        RoleObject role = GetRoleById(roleId);
        if (role == null)
        {
            return;
        }
        // Shows the role's data with the script's estimate of its figures.
        Logic.HandleShowHeroDetailOnICoord(Tuple.Create(role.roleData, _combatProcess.EstimateRoleInfo(roleId)));
    }

    public void ShowEstimate(int roleId, bool isLong)
    {
        RoleObject role = GetRoleById(roleId);
        if (role == null)
        {
            return;
        }
        CombatEstimateResultRoleVO info = _combatProcess.EstimateRoleInfo(roleId);
        CombatPredictView.SetPredictType(isLong ? PredictType.LONGCLICK : PredictType.CLICK);
        // The player's side goes in the first slot of the forecast and the other side in the
        // second.
        if (role.roleData.teamType == SelfTeamType)
        {
            CombatPredictView.ShowEstimate(info, null);
        }
        else
        {
            CombatPredictView.ShowEstimate(null, info);
        }
    }

    // On a target of the acting role: the forecast of the attack (both sides); on another role: its own figures.
    public void ShowEstimateByICoord(ICoord iCoord, bool isLong, bool is3DTouch = false)
    {
        RoleObject target = GetRoleByICoord(iCoord.x, iCoord.y);
        if (target == null)
        {
            return;
        }
        if (touchUIEnabled && _nextExecutorVO != null)
        {
            Dictionary<string, List<CombatHittableTargetsEntryVO>> targets = _useUlt ? _nextExecutorVO.ultHittableTargets : _nextExecutorVO.hittableTargets;
            // Target lists are keyed by "x,y", for example "3,4". Only a cell the executor can hit
            // now gets the attack forecast.
            if (targets != null && targets.ContainsKey(iCoord.x + "," + iCoord.y))
            {
                ICoord position = iCoord;
                // A defender in PvP sees a rotated board, so the cell is rotated back with
                // CombatBridge before the script estimates.
                if (IsPVP && IsDefender)
                {
                    position = CombatBridge.GetInstance().Rotate(iCoord.x, iCoord.y);
                }
                IntJsonMap<CombatEstimateResultRoleVO> estimates = _combatProcess.EstimateSkillResult(_nextExecutorVO.executorId, position.x, position.y, _useUlt);
                if (estimates != null)
                {
                    CombatEstimateResultRoleVO ours;
                    CombatEstimateResultRoleVO theirs;
                    estimates.TryGetValue(_nextExecutorVO.executorId, out ours);
                    estimates.TryGetValue(target.roleData.id, out theirs);
                    CombatPredictView.SetPredictType(is3DTouch ? PredictType.TOUCH_3D : isLong ? PredictType.LONGCLICK : PredictType.CLICK);
                    CombatPredictView.ShowEstimate(ours, theirs);
                    return;
                }
            }
        }
        // Any other role, or a forecast the script could not give, falls back to the role's own
        // figures.
        ShowEstimate(target.roleData.id, isLong);
    }

    #endregion

    #region 战斗结束

    public bool IsCombatEnd()
    {
        return _combatProcess == null || _combatProcess.EndCombat;
    }

    public bool IsReplay()
    {
        return _combatProcess != null && _combatProcess.ReplayCombat;
    }

    public void ForceCombatEnd()
    {
        // Marks the battle as ended, so input, auto choices and report paths stop, and closes the
        // socket.
        if (_combatProcess != null)
        {
            _combatProcess.EndCombat = true;
        }
        touchUIEnabled = false;
        ClearCurrentThinkTimeEndTimeout();
        DisconnectLadder();
    }

    public void ActionSurrender(CombatActionSurrenderVO surrenderVO)
    {
        // A surrender or timeout has no over action; the executor's id routes FinishCombat through
        // the surrender screen.
        FinishCombat(null, surrenderVO.executorId);
    }

    public void ActionTimeOut(CombatActionTimeoutVO timeoutVO)
    {
        FinishCombat(null, timeoutVO.executorId);
    }

    public void CombatOver(CombatActionCombatOverVO overVO)
    {
        FinishCombat(overVO, 0);
    }

    // The end of the battle: the surrender is shown first when a side gave up, then the report of the mode.
    private void FinishCombat(CombatActionCombatOverVO overVO, int surrenderId)
    {
        _combatOverVO = overVO;
        touchUIEnabled = false;
        ClearCurrentThinkTimeEndTimeout();
        Logic.HandleClearUltPrepareAndActive();
        Logic.HandleResetMapStatus();
        CombatReportVO report = _combatProcess.GetCombatResport(true, true);
        // A replay never replaces the report that ReplayReport and QuitReplayCombat use.
        if (!IsReplay())
        {
            _lastReport = report;
        }
        // The surrender screen shows only when a turn was ever given and this is not a replay. The
        // report opens on the screen's end event.
        if (surrenderId != 0 && _nextExecutorVO != null && !IsReplay())
        {
            GameObject apiGame = APIGame.Instance().gameObject;
            SuperFunction.Instance.AddOnceEventListener(apiGame, EVENT_SURRENDER_END, (int index) => ShowReport(report));
            SurrenderView.Show();
            return;
        }
        ShowReport(report);
    }

    private void ShowReport(CombatReportVO report)
    {
        // The order of tests picks the report: guide, replay, arena, mine, real-time match, then
        // the chapter type.
        if (_reportShown)
        {
            return;
        }
        if (_combatProcess.GuideCombat)
        {
            _reportShown = true;
            FinishGuideCombat();
        }
        else if (IsReplay())
        {
            _reportShown = true;
            Logic.HandleShowArenaReportView(_replayCombatVO);
        }
        else if (_arenaChallengeResult != null)
        {
            _reportShown = true;
            Logic.HandleShowArenaReportView(_arenaChallengeResult);
        }
        else if (_mineStartData != null)
        {
            _reportShown = true;
            Logic.HandleShowArenaReportView(_mineStartData);
        }
        else if (IsPVP)
        {
            // The server's result of the match is shown when it arrives (it may be here already).
            if (_pvpResult != null)
            {
                _reportShown = true;
                Logic.HandleShowArenaReportView(_pvpResult);
            }
        }
        else if (ChapterType == 4)
        {
            FinishEndlessCombat(report);
        }
        else if (ChapterType == 11)
        {
            FinishGuildExpeditionCombat(report);
        }
        else if (ChapterType == 6)
        {
            FinishTrialCombat(report);
        }
        else
        {
            FinishSiteCombat(report);
        }
    }

    // The report of a story or training battle goes to the server, which answers the stars and the rewards.
    private void FinishSiteCombat(CombatReportVO report)
    {
        Site site = _site;
        // _reportShown is set only when the server answers. On a failed answer, the scene's plain
        // combat-over handling runs with the over action.
        GameService.FinishCombat(_combatId, site != null ? site.id : 0, report, (ServiceResponse response) =>
        {
            _reportShown = true;
            if (GameUtil.CheckResponse(response))
            {
                Result<int> result = response.message as Result<int>;
                CombatResultVO combatResult = CombatResultVO.Initialize(result, site);
                Logic.HandleShowCombatReportView(combatResult);
            }
            else
            {
                Logic.HandleCombatOver(_combatOverVO);
            }
        });
    }

    // The report of a trial room's battle: the server answers the trial's state, which the tower takes; a room won by
    // the player's side has its star.
    private void FinishTrialCombat(CombatReportVO report)
    {
        Site site = _site;
        GameService.FinishTrialCombat(_combatId, site.id, report, (ServiceResponse response) =>
        {
            _reportShown = true;
            if (GameUtil.CheckResponse(response))
            {
                Result<TrialCombatEndResult> result = response.message as Result<TrialCombatEndResult>;
                APIGame.viewModelManager.trialViewModel.UpdateData(result.result);
                // The room's star is 1 only when the battle ended with status 1 (attacker wins);
                // surrender and timeout give 0.
                int star = _combatOverVO != null && _combatOverVO.status == CombatConstant.COMBAT_OVER_ATTACKER_WIN ? 1 : 0;
                Logic.HandleShowCombatReportView(new CombatResultVO { site = site, star = star, changes = result.changes });
            }
            else
            {
                Logic.HandleCombatOver(_combatOverVO);
            }
        });
    }

    private void FinishEndlessCombat(CombatReportVO report)
    {
        // The boss status is drawn from the report before the request, so it does not wait for the
        // server.
        Logic.HandleUpdateEndlessBossStatus(Tuple.Create(report, _combatProcess.GetInitData()));
        GameService.FinishEndlessCombat(report, (ServiceResponse response) =>
        {
            _reportShown = true;
            if (GameUtil.CheckResponse(response))
            {
                Result<ActorEndlessDashboard> result = response.message as Result<ActorEndlessDashboard>;
                GameData.actor.Notify(ActorEndlessDashboard.ACTOR_ENDLESS_DASHBOARD_CHANGED, result.result);
                Logic.HandleShowEndlessReportView(result.result);
            }
            else
            {
                Logic.HandleCombatOver(_combatOverVO);
            }
        });
    }

    private void FinishGuildExpeditionCombat(CombatReportVO report)
    {
        GameService.FinishGuildExpeditionCombat(_combatId, report, (ServiceResponse response) =>
        {
            _reportShown = true;
            CombatResult combatResult = new CombatResult();
            combatResult.combatReport = report;
            // The report view opens even when the server fails; serverResult is then left unset.
            if (GameUtil.CheckResponse(response))
            {
                Result<FinishGuildExpeditionCombatResult> result = response.message as Result<FinishGuildExpeditionCombatResult>;
                combatResult.serverResult = result.result;
            }
            Logic.HandleShowCombatReportView(combatResult);
        });
    }

    // The guide battle leaves the scene and gives the guide its next step.
    private void FinishGuideCombat()
    {
        // The guide battle has no report screen: the scene ends, the combat module hides and the
        // guide continues.
        Logic.EndCombat();
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
        if (GuideManager.eventGo != null)
        {
            SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, GUIDE_SUCCESS_EVENT);
        }
    }

    public void CombatReportClose(bool reportClose)
    {
        // Closing without confirmation does nothing. Otherwise the socket closes and, for ladder
        // or friendly matches, their screens are notified with the ladder result or nothing.
        if (!reportClose)
        {
            return;
        }
        DisconnectLadder();
        GameUtil.isOnDeduce = false;
        if (_combatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC && _combatProcess != null)
        {
            NotificationCenter.GetInstance().Notify(ActorPvpLadderDashboard.LADDER_COMBAT_REPORT_CLOSED, _combatProcess.pvpLadderCombatResunt);
        }
        else if (_combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL)
        {
            NotificationCenter.GetInstance().Notify(FriendlyBattleViewModel.FRIENDLY_BATTLE_COMBAT_REPORT_CLOSED, null);
        }
    }

    // Leaving a battle: the script ends it as given up, and its report follows.
    public void AbortEndlessCombat()
    {
        TerminateCombat();
    }

    public void QuiteMineCombat()
    {
        TerminateCombat();
    }

    private void TerminateCombat()
    {
        // An ended battle ignores the request. Otherwise the script ends the battle as given up,
        // and its over action then leads to the report.
        if (IsCombatEnd())
        {
            return;
        }
        touchUIEnabled = false;
        _combatProcess.CreateTerminateOperation();
    }

    public void QuitReplayCombat()
    {
        if (_combatProcess == null)
        {
            return;
        }
        // The replay stops and the report of the last played battle is shown through the usual
        // report paths.
        _combatProcess.EndCombat = true;
        touchUIEnabled = false;
        ShowReport(_lastReport);
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        // On return from the background, a running real-time match polls the server for what it
        // missed.
        if (!pauseStatus && IsPVP && _ladderMessage != null && !IsCombatEnd())
        {
            _ladderMessage.Polling(LadderUtils.ACTOR_ID, LadderUtils.GAME_ID, 0);
        }
    }

    public void SendUserOperation(string userOperation)
    {
        GameService.EndlessCombatOperation(userOperation, (ServiceResponse response) =>
        {
            GameUtil.CheckResponse(response);
        });
    }

    #endregion

    #region 实时对战

    private void ConnectLadder()
    {
        _ladderCommands = new LadderCommandManager();
        _ladderMessage = new CombatLadderMessage();
        _ladderMessage.OnPvpResultMessage = OnPvpResultMessage;
        _ladderMessage.OnAckResultMessage = OnAckResultMessage;
        _ladderMessage.ResultMessageEvent = OnLadderMessageEvent;
        // The handlers are set before Connect. A failed connect is only logged, and the battle
        // runs on without a socket.
        try
        {
            _ladderMessage.Connect();
        }
        catch (Exception e)
        {
            Log.Error("PVP socket:", e.Message);
        }
    }

    private void DisconnectLadder()
    {
        // The command queue is stopped but kept, while the socket is disconnected and dropped.
        if (_ladderCommands != null)
        {
            _ladderCommands.Stop();
        }
        if (_ladderMessage != null)
        {
            _ladderMessage.Disconnect();
            _ladderMessage = null;
        }
    }

    public void RunLadderCommand()
    {
        if (_ladderCommands != null && !IsCombatEnd())
        {
            _ladderCommands.Run();
        }
    }

    public void AddOperationCommand(string userOperation, bool poll, string hash)
    {
        // Without a queue, the operation runs at once.
        if (_ladderCommands == null)
        {
            _combatProcess.ExecutePvpClientData(userOperation, poll, hash);
            return;
        }
        _ladderCommands.AddOperationCommand(() => _combatProcess.ExecutePvpClientData(userOperation, poll, hash), poll);
    }

    public void SendLadderCombatAct(CombatPvpUserActionDataVO action)
    {
        if (_ladderMessage != null)
        {
            // The message key is "sn_type": sn 7 with type 2 gives "7_2".
            _ladderMessage.SendAction(LadderUtils.ACTOR_ID, LadderUtils.GAME_ID, action, action.sn + "_" + action.type);
        }
    }

    public void SendSurrender()
    {
        if (_ladderMessage != null)
        {
            _ladderMessage.Surrender(LadderUtils.ACTOR_ID, LadderUtils.GAME_ID);
        }
    }

    public void LadderEmotion(long actorId, long gameId, string edata)
    {
        if (_ladderMessage != null)
        {
            _ladderMessage.SendEmotion(actorId, gameId, edata);
        }
    }

    // The client and the server disagree: the server replays the match and sends back where it stands.
    public void HandDeduceCombat()
    {
        if (_ladderCommands != null)
        {
            // Queued commands wait while the server rebuilds the match; the answer arrives as a
            // "deduce" message.
            _ladderCommands.Pause();
        }
        if (_ladderMessage != null)
        {
            _ladderMessage.Deduce(LadderUtils.ACTOR_ID, LadderUtils.GAME_ID, LadderUtils.DATA, LadderUtils.MD5);
        }
    }

    public int LadderScore()
    {
        PvpLadderCombatFinishResult result = _combatProcess != null ? _combatProcess.pvpLadderCombatResunt : null;
        // The score change is rounded to even on halves: 12.5 gives 12 and 13.5 gives 14. With no
        // result yet the score is 0.
        return result != null ? (int)Math.Round(result.scoreChange) : 0;
    }

    public void SyncTotalThinkTime(long selfTime, long otherTime)
    {
        // The player's and the other side's times are stored under the attacker and defender slots
        // according to IsDefender.
        if (IsDefender)
        {
            LadderUtils.defenderThinkTimeLeft = selfTime;
            LadderUtils.attackerThinkTimeLeft = otherTime;
        }
        else
        {
            LadderUtils.attackerThinkTimeLeft = selfTime;
            LadderUtils.defenderThinkTimeLeft = otherTime;
        }
    }

    public void StopOrStarThinkTime(bool isStart)
    {
        Logic.StopOrStarThinkTime(CreateLadderTime(isStart));
    }

    private LadderTime CreateLadderTime(bool isStart)
    {
        LadderTime ladderTime = new LadderTime();
        ladderTime.isStart = isStart;
        ladderTime.isSelfRound = IsMyRound;
        ladderTime.thinkTime = LadderUtils.currentExecutorThinkTime;
        // Turns the attacker and defender times into the player's and the other side's, as in
        // SyncTotalThinkTime.
        ladderTime.selfTotalThinkTime = IsDefender ? LadderUtils.defenderThinkTimeLeft : LadderUtils.attackerThinkTimeLeft;
        ladderTime.otherTotalThinkTime = IsDefender ? LadderUtils.attackerThinkTimeLeft : LadderUtils.defenderThinkTimeLeft;
        return ladderTime;
    }

    // The player's thinking time ran out: if no operation came meanwhile, the script decides for the role.
    public void StartCurrentThinkTimeEndTimeout()
    {
        // Replaces any earlier timer. After 3 seconds, if the player still has the turn, input
        // closes and the script chooses for the role.
        ClearCurrentThinkTimeEndTimeout();
        _thinkTimeEndTimeout = Utils.SetTimeout(() =>
        {
            _thinkTimeEndTimeout = 0;
            if (IsMyRound && !IsCombatEnd())
            {
                touchUIEnabled = false;
                _combatProcess.CreateAutoOperation();
            }
        }, 3f, true);
    }

    public void ClearCurrentThinkTimeEndTimeout()
    {
        if (_thinkTimeEndTimeout != 0)
        {
            Utils.ClearTimeout(_thinkTimeEndTimeout);
            _thinkTimeEndTimeout = 0;
        }
    }

    private void OnAckResultMessage(string ack)
    {
        Log.Debug("PVP ack:", ack);
    }

    private void OnLadderMessageEvent(LadderResultMessageEvent type)
    {
        // Only a failed reconnect during a running battle asks the server for a deduce.
        if (type == LadderResultMessageEvent.reconnectOut && !IsCombatEnd())
        {
            HandDeduceCombat();
        }
    }

    // The messages of the match: the other player's operations, the thinking times, emotions, a deduce, the result.
    private void OnPvpResultMessage(fsData data)
    {
        LadderMessageResult message = JSON.Decode<LadderMessageResult>(data);
        if (message == null || string.IsNullOrEmpty(message.eventName))
        {
            return;
        }
        switch (message.eventName)
        {
            case "act":
                CombatPvpUserActionDataVO action = JSON.Decode<CombatPvpUserActionDataVO>(message.data);
                // Only type 2 actions with an operation are used. One whose sn equals the
                // process's own operationSn is skipped, so the player's own operation is not run
                // twice.
                if (action != null && action.type == 2 && action.operation != null && action.sn != _combatProcess.operationSn)
                {
                    AddOperationCommand(JSON.Encode(action.operation), true, action.hash);
                }
                break;
            case "time":
                CombatPvpClientDataVO times = JSON.Decode<CombatPvpClientDataVO>(message.data);
                if (times != null && _ladderCommands != null)
                {
                    // Think times are queued with the operations so they apply in order; the
                    // command then runs the next queued command.
                    _ladderCommands.AddSyncTimeCommand(() =>
                    {
                        LadderUtils.attackerThinkTimeLeft = times.attackerThinkTimeLeft;
                        LadderUtils.defenderThinkTimeLeft = times.defenderThinkTimeLeft;
                        LadderUtils.currentExecutorThinkTime = times.currentExecutorThinkTime;
                        long self = IsDefender ? times.defenderThinkTimeLeft : times.attackerThinkTimeLeft;
                        long other = IsDefender ? times.attackerThinkTimeLeft : times.defenderThinkTimeLeft;
                        Logic.HandleSyncThinkTime(Tuple.Create(self, other, times.currentExecutorThinkTime, IsMyRound));
                        RunLadderCommand();
                    });
                }
                break;
            case "emotion":
                EmotionAnimation emotion = JSON.Decode<EmotionAnimation>(message.data);
                // An emotion that arrives after the battle goes to the report screen instead of
                // the board.
                APIGame.eventManager.Dispatcher(IsCombatEnd() ? EventNotifyType.COMBAT_LADDER_REPORT_SHOW_POLL_EMOTION : EventNotifyType.COMBAT_LADDER_SHOW_POLL_EMOTION, emotion);
                break;
            case "deduce":
                CombatPvPDeduceVO deduce = JSON.Decode<CombatPvPDeduceVO>(message.data);
                if (deduce != null)
                {
                    // The battle ends here and the match is restarted from the server's data:
                    // friendly duels and ladder matches are notified under different names.
                    ForceCombatEnd();
                    NotificationCenter.GetInstance().Notify(_combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL ? "DEDUCE_FRIENDLY_BATTLE_RECEIVED" : MD5DataBean.LADDER_COMBAT_DEDUCE, deduce);
                }
                break;
            case "finish":
                OnPvpFinish(message.data);
                break;
        }
    }

    private void OnPvpFinish(string data)
    {
        object result;
        // The result type follows the match type; any type besides the weekly event and the
        // friendly duel is read as a ladder result and also kept on the process.
        if (_combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT)
        {
            result = JSON.Decode<PvpEventCombatFinishResultVO>(data);
        }
        else if (_combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL)
        {
            result = JSON.Decode<GuildFriendlyCombatFinishResult>(data);
        }
        else
        {
            PvpLadderCombatFinishResult ladderResult = JSON.Decode<PvpLadderCombatFinishResult>(data);
            _combatProcess.pvpLadderCombatResunt = ladderResult;
            result = ladderResult;
        }
        _pvpResult = result;
        // When the battle has already ended and no report is open, the report opens now. Otherwise
        // ShowReport finds _pvpResult when the battle ends.
        if (IsCombatEnd() && !_reportShown && result != null)
        {
            _reportShown = true;
            Logic.HandleShowArenaReportView(result);
        }
    }

    #endregion
}
