/*
 * Plays back a combat as a queue of action records. Each start method gets a first CombatStepVO,
 * either by starting a new combat in CombatBridge or by decoding a recorded step list, and passes
 * it to DoSetActionDataAndExecute, which copies the step's actions into a queue that DoAction
 * drains one at a time by action type. Handlers that need no animation call DoAction again at
 * once; the others pass their record to the shared CombatManager and return, so the queue resumes
 * only when DoAction is called again from outside. A next-executor action ends a step: depending
 * on whether the combat is a guide, mine, replay, PvP or normal one, the next step comes from
 * recorded data, from CombatBridge.NextStep on a background thread through Loom, or from a player
 * or automatic operation passed to ExecuteUserOperation. When this client is the defender in live
 * PvP, steps, operations and tile queries are rotated through CombatBridge, so the engine and the
 * screen each work in their own frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

/// <summary>
/// 战斗序列化数据--执行动作帧
/// </summary>
public class CombatProcess
{
    /// <summary>
    /// The step whose actions are currently queued. DoSetActionDataAndExecute replaces it, and the
    /// ladder path also overwrites it with the step it has just executed;
    /// LadderExecuteUserOperation reads its statusHash.
    /// </summary>
    private CombatStepVO _stepData;
	/// <summary>
	/// Recorded steps decoded from a report. The arena start and replays with a non-empty step list
	/// set it, and DoRePlayCombat sets it to null first, so the replay branch of NextExecutor can
	/// tell whether to read recorded steps or compute them.
	/// </summary>
	private List<CombatStepVO> _stepDatas;
    /// <summary>
    /// Index into _stepDatas. It starts at 0, and the start method plays that first step. The
    /// replay branch of NextExecutor pre-increments it, so each later next-executor action plays
    /// the following recorded step.
    /// </summary>
    private int _stepIndex;
    /// <summary>
    /// Actions of the current step still waiting to run. DoAction removes the head before
    /// dispatching it, so the list shrinks by one per dispatched action and is empty when the step
    /// is done.
    /// </summary>
    private List<CombatActionVO> _actions;
    private List<CombatActionVO> _copyActions;
    private int _actionIndex;
    private int _combaType;
    /// <summary>
    /// Round number from the latest new-round action. It is exposed through CurrentRound and
    /// printed in debug logs.
    /// </summary>
    private int _round;
    /// <summary>
    /// Static, so every CombatProcess shares one manager reference, and the most recently
    /// constructed instance decides which manager all of them talk to.
    /// </summary>
    private static CombatManager _combatManager;
    /// <summary>
    /// Set through SetAutoCombat. When true, normal and ladder next-executor handling issues an
    /// automatic operation instead of waiting for the player.
    /// </summary>
    private bool _autoAI;
    /// <summary>
    /// The latest next-executor record. ExecuteUserOperation reads its executorId to stop the idle
    /// animation in PvP and normal combats, so those operations expect a next-executor action to
    /// have been handled first.
    /// </summary>
    private CombatActionNextExecutorVO _nextExecutorVO;
    /// <summary>
    /// True while a report is played through DoRePlayCombat. It keeps the combat out of
    /// IsPVPCombat, and it makes user operations run locally instead of being queued for the ladder
    /// flow.
    /// </summary>
    private bool _replayCombat;
    /// <summary>
    /// Set by StartMineCombat. It routes next-executor handling to DoMineNextExecutor, which plays
    /// computed steps and otherwise issues automatic operations.
    /// </summary>
    private bool _isMineCombat;
    /// <summary>
    /// Recorded user operation strings from a report. The guide path removes entries from the
    /// front, one per operation, while the replay path walks through them with _userOperationIndex.
    /// </summary>
    private List<string> _userOperations;
    /// <summary>
    /// Position of the next entry in _userOperations that the computed replay path will execute;
    /// DoRePlayCombat resets it to 0.
    /// </summary>
    private int _userOperationIndex;
    /// <summary>
    /// Team ids read from the init data at each combat start or deserialization.
    /// DoGuideNextExecutor compares the executor's team with _attackerTeamId to decide whether the
    /// player acts.
    /// </summary>
    private int _attackerTeamId;
    private int _defenderTeamId;
    /// <summary>
    /// Game type of the report being replayed, set by StartReplayCombat before DoRePlayCombat runs.
    /// Recorded steps are rotated for a defender only when it equals
    /// CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC.
    /// </summary>
    private int replayCombatType;
    /// <summary>
    /// Report decoded from the arena challenge result in StartArenaCombat; its step list and init
    /// data drive the arena playback.
    /// </summary>
    public CombatReportVO combatReport;
    /// <summary>
    /// Sequence number of the last local ladder operation sent to the server. StartLadderCombat
    /// resets it to 0 and LadderExecuteUserOperation sets it from the decoded operation.
    /// </summary>
    public int operationSn;
    /// <summary>
    /// Whether the ladder operation being processed came from the server (true) or was made locally
    /// (false). DeduceLadderCombat sets it to true, StartLadderCombat sets it to false, and
    /// DOLadderUserOperation copies its poll argument into it.
    /// </summary>
    public bool serverPullOperation;
    /// <summary>
    /// Both StartLadderCombat and LadderExecuteUserOperation set this to 2, the same type value
    /// that accompanies a local operation sent to the server; StepEnd sends type 1.
    /// </summary>
    public int operationType = 2;

    /// <summary>
    /// Stores the manager in the static field shared by all instances and starts with EndCombat,
    /// mine mode and replay mode cleared.
    /// </summary>
    public CombatProcess(CombatManager combatManager)
    {
        _combatManager = combatManager;
        EndCombat = false;
        _isMineCombat = false;
        _replayCombat = false;
        EndAction();
    }

    public bool IsMineCombat
    {
        get { return _isMineCombat; }
    }

    public int combatType
    {
        get;
        set;
    }

    public int CurrentRound
    {
        get { return _round; }
    }

    public ArenaChallengeResult ArenaResult
    {
        get;
        set;
    }

	public PvpLadderCombatFinishResult pvpLadderCombatResunt
	{
		get;
		set;
	}

    /// <summary>
    /// True only while DoNormalNextExecutor or DoLadderNextExecutor is waiting for the player to
    /// choose an operation. SetAutoCombat uses it to issue an automatic operation at once when auto
    /// mode is turned on mid-turn, and DoSetActionDataAndExecute clears it whenever a new step
    /// starts.
    /// </summary>
    private bool _tempDoAction;

    public int ChapterType
    {
        get
        {
            return _chapterType;
        }
        set { _chapterType = value; }
    }

	public bool ReplayCombat
	{
		get{ return _replayCombat; }
	}

    public bool EndCombat
    {
        get;
        set;
    }

    public CombatActionNextExecutorVO NextExecutorVO
    {
        get { return _nextExecutorVO; }
    }

    private bool _AnimationOver;
    /// <summary>
    /// Serial elements from the previous serial action, against which ActionSerial diffs the new
    /// ones. Every start path resets this to an empty list, through DoCombat, CombatSerializer or
    /// directly, so the first serial of each combat takes the initializing branch.
    /// </summary>
    private List<CombatSerialElementVO> _oldElements;
    private int _chapterType;

    public bool GuideCombat
    {
        get { return _guideCombat; }
    }

    /// <summary>
    /// Set to true by StartGuideCombat. It is checked before every other mode in both NextExecutor
    /// and ExecuteUserOperation.
    /// </summary>
    private bool _guideCombat;

    /// <summary>
    /// 开始新手战斗
    /// </summary>
    /// <param name="reportVo"></param>
    public void StartGuideCombat(CombatReportVO reportVo)
    {
        // Plays a scripted tutorial combat. The report's user operations become the script that
        // DoGuideOperation consumes for the non-attacker team, and the first step comes from a new
        // engine run of the report's init data. A null first step leaves the combat idle.
        EndAction();
        ChapterType = 10;
        _guideCombat = true;
        _oldElements = new List<CombatSerialElementVO>();
        CombatBridge.GetInstance().NewCombatManager();
        // The report carries its init data as a JSON string, decoded here into the init VO.
        CombatInitDataVO combatInitDataVO = JSON.Decode<CombatInitDataVO>(reportVo.combatInitData);
        _attackerTeamId = combatInitDataVO.initTeamAttack.id;
        _defenderTeamId = combatInitDataVO.initTeamDefense.id;
        _userOperations = reportVo.userOperations;
        // The site is looked up from the map's site id; DoCombat derives ChapterType from the
        // chapter that owns it.
        Site site = DataHelper.GetSite(combatInitDataVO.initMap.siteId);
        CombatStepVO combatResultDataVO = DoCombat(combatInitDataVO.initTeamAttack, combatInitDataVO.initTeamDefense, combatInitDataVO.initMap,
                combatInitDataVO.randomNumberList, combatInitDataVO.roundLimit, site, combatInitDataVO.mode, false, combatInitDataVO.paramsJSON);
        if (combatResultDataVO != null)
        {
            DoSetActionDataAndExecute(combatResultDataVO);
        }
    }

    /// <summary>
    /// 开始战斗处理
    /// </summary>
    /// <param name="startData"></param>
    public void StartCombat(CombatStartData startData)
    {
        // Starts a local combat from init data that is already decoded and the site given by the
        // caller. Unlike the guide path, the first step is executed without a null check.
        EndAction();
        _replayCombat = false;
        CombatInitDataVO initData = startData.combatInitData;
        _attackerTeamId = initData.initTeamAttack.id;
        _defenderTeamId = initData.initTeamDefense.id;
        CombatStepVO combatResultDataVO = DoCombat(initData.initTeamAttack, initData.initTeamDefense, initData.initMap,
                initData.randomNumberList, initData.roundLimit, startData.site, initData.mode, initData.needTrap, initData.paramsJSON);
        DoSetActionDataAndExecute(combatResultDataVO);
    }

    /// <summary>
    /// 战斗处理方法
    /// </summary>
    /// <param name="initDataVo"></param>
    public void StartMineCombat(MineCombatStartData initDataVo)
    {
        // Same flow as StartCombat, but marks the combat as a mine combat. NextExecutor then shows
        // the HP/AP bars, waits half a second and falls back to automatic operations whenever the
        // engine produces no step.
        EndAction();
        _isMineCombat = true;
        CombatInitDataVO initData = initDataVo.combatInitData;
        _attackerTeamId = initData.initTeamAttack.id;
        _defenderTeamId = initData.initTeamDefense.id;
        CombatStepVO combatResultDataVO = DoCombat(initData.initTeamAttack, initData.initTeamDefense, initData.initMap,
               initData.randomNumberList, initData.roundLimit, initDataVo.site, initData.mode, initData.needTrap, initData.paramsJSON);
        DoSetActionDataAndExecute(combatResultDataVO);
    }

    /// <summary>
    /// 开始战斗处理
    /// </summary>
    public void StartArenaCombat(ArenaChallengeResult arenaChallengeResult)
    {
        // Arena combats are not computed turn by turn here. The step list recorded in the
        // challenge result's report is decoded and played from index 0. The engine is still
        // initialized from the report's init data, but the step that InitCombat returns is
        // discarded.
        EndAction();
        _replayCombat = false;
        _oldElements = new List<CombatSerialElementVO>();
        _stepIndex = 0;
        ChapterType = 3;
        CombatBridge.GetInstance().NewCombatManager();
        ArenaResult = arenaChallengeResult;
        combatReport = JSON.Decode<CombatReportVO>(ArenaResult.combat.report);
        CombatInitDataVO combatInitDataVO = JSON.Decode<CombatInitDataVO>(combatReport.combatInitData);
        CombatBridge.GetInstance().InitCombat(combatInitDataVO.initTeamAttack, combatInitDataVO.initTeamDefense, combatInitDataVO.initMap, combatInitDataVO.randomNumberList, combatInitDataVO.roundLimit, combatInitDataVO.mode, combatInitDataVO.needTrap, true, combatInitDataVO.paramsJSON);
        _attackerTeamId = combatInitDataVO.initTeamAttack.id;
        _defenderTeamId = combatInitDataVO.initTeamDefense.id;
        _stepDatas = JSON.Decode<List<CombatStepVO>>(combatReport.combatStepList);
        // The auto button is switched on for arena playback before the first recorded step runs.
        _combatManager.SetAutoButtonStatus(true);
        DoSetActionDataAndExecute(_stepDatas[_stepIndex]);
    }

    /// <summary>
    /// Replays a saved report in one of two ways. With a recorded step list that is not empty (an
    /// empty string or "[]" counts as empty), steps are played in order from index 0. Otherwise the
    /// combat is re-run from the init data, and NextExecutor feeds in the recorded user operations
    /// whenever the engine needs a decision.
    /// </summary>
    public void DoRePlayCombat(CombatReportVO reportVo)
    {
        EndAction();
        _replayCombat = true;
        _oldElements = new List<CombatSerialElementVO>();
        _stepIndex = 0;
        _userOperations = reportVo.userOperations;
        _userOperationIndex = 0;
        _stepDatas = null;
        CombatBridge.GetInstance().NewCombatManager();

        if (!string.IsNullOrEmpty(reportVo.combatStepList) && !reportVo.combatStepList.Equals("[]"))
        {
            _stepDatas = JSON.Decode<List<CombatStepVO>>(reportVo.combatStepList);
            CombatStepVO combatResultDataVO = _stepDatas[_stepIndex];
            // Attacker and defender ids are taken from the unrotated first step, before a
            // defender's view of it is rotated.
            PrepareDoSetActionDataAndExecute(combatResultDataVO);
            if (_combatManager.IsDefender && replayCombatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC)
				combatResultDataVO = CombatBridge.GetInstance().RotateStep(combatResultDataVO);
            DoSetActionDataAndExecute(combatResultDataVO);
        }
        else
		{
			CombatInitDataVO combatInitDataVO = JSON.Decode<CombatInitDataVO>(reportVo.combatInitData);
			_attackerTeamId = combatInitDataVO.initTeamAttack.id;
			_defenderTeamId = combatInitDataVO.initTeamDefense.id;
			Site site = DataHelper.GetSite(combatInitDataVO.initMap.siteId);
			CombatStepVO stepData = DoCombat(combatInitDataVO.initTeamAttack, combatInitDataVO.initTeamDefense, combatInitDataVO.initMap,
			    combatInitDataVO.randomNumberList, combatInitDataVO.roundLimit, site, combatInitDataVO.mode, combatInitDataVO.needTrap, combatInitDataVO.paramsJSON);
			DoSetActionDataAndExecute(stepData);
        }
    }

    /// <summary>
    /// Rebuilds combat state in the engine from serialized data and plays the step it returns.
    /// ChapterType 4 makes DOUserOperation forward each operation to the server, and makes
    /// DoNormalNextExecutor call CanSummonableReserve on the player's turn.
    /// </summary>
    public void DeduceEndLessCombat(String resultData)
    {
        EndAction();
        ChapterType = 4;
        CombatStepVO stepData = CombatSerializer(resultData, true);
        if (stepData != null)
        {
            DoSetActionDataAndExecute(stepData);
        }
    }

    /// <summary>
    /// Restores engine state from a serialized string and refreshes the team ids from the engine's
    /// current init data. _oldElements is cleared so the next serial action starts a new sequence;
    /// needCombatStart is passed unchanged to the bridge.
    /// </summary>
    public CombatStepVO CombatSerializer(String resultData, bool needCombatStart = false)
    {
        _oldElements = new List<CombatSerialElementVO>();
        CombatStepVO stepVo = CombatBridge.GetInstance().CombatSerializer(resultData, needCombatStart);
        CombatInitDataVO initData = GetInitData();
        _attackerTeamId = initData.initTeamAttack.id;
        _defenderTeamId = initData.initTeamDefense.id;
        return stepVo;
    }

    /// <summary>
    /// Resets the ladder bookkeeping (sequence number, message type and pull flag), runs the engine
    /// locally and plays its first step. For the defender the step is rotated only after the
    /// manager has recorded the ids from the unrotated start action.
    /// </summary>
    public void StartLadderCombat(LadderCombatData ladderCombatData)
    {
        EndAction();
        operationSn = 0;
        operationType = 2;
        serverPullOperation = false;
        _replayCombat = false;
        CombatInitDataVO initData = ladderCombatData.combatInitData;
        _attackerTeamId = initData.initTeamAttack.id;
        _defenderTeamId = initData.initTeamDefense.id;
        CombatStepVO stepData = DoCombat(initData.initTeamAttack, initData.initTeamDefense, initData.initMap, initData.randomNumberList, initData.roundLimit, ladderCombatData.site, initData.mode, initData.needTrap, initData.paramsJSON);
        PrepareDoSetActionDataAndExecute(stepData);
        if (_combatManager.IsDefender)
            stepData = CombatBridge.GetInstance().RotateStep(stepData);
        DoSetActionDataAndExecute(stepData);
    }

    /// <summary>
    /// Resynchronizes a ladder combat from server data. EndCombat is cleared so DoAction works
    /// again after an earlier end, serverPullOperation marks the source as the server, and
    /// ChapterType 5 makes IsPVPCombat true. A null step plays nothing.
    /// </summary>
    public void DeduceLadderCombat(String deduceData)
    {
        serverPullOperation = true;
        EndCombat = false;
        EndAction();
        ChapterType = 5;
        CombatStepVO stepData = CombatSerializer(deduceData, true);
        if (stepData != null)
            PrepareDoSetActionDataAndExecute(stepData);
        if (_combatManager.IsDefender && stepData != null)
            stepData = CombatBridge.GetInstance().RotateStep(stepData);
        if (stepData != null)
        {
            DoSetActionDataAndExecute(stepData);
        }
    }

    /// <summary>
    /// 开始回放视频
    /// </summary>
    /// <param name="replayCombatVo"></param>
    public void StartReplayCombat(ReplayCombatVO replayCombatVo)
	{   
        // The game type must be stored before DoRePlayCombat runs, because that method checks it
        // to decide whether the first recorded step is rotated.
        replayCombatType = replayCombatVo.gameType;
		DoRePlayCombat(replayCombatVo.reportVo);
	}

    #region 执行战斗所需函数
    /// <summary>
	/// 开始战斗处理
	/// </summary>
	public CombatStepVO DoCombat(CombatInitTeamVO initTeamAttack, CombatInitTeamVO initTeamDefense,
			CombatInitMapVO initMap, List<float> randomNumberList, int roundLimit, Site site, int mode , bool needTrap ,string paramsJSON)
	{
		// Without a site, ChapterType falls back to 1; otherwise the type of the chapter that owns
		// the site is used. The init VO built below is only logged, since the engine receives the
		// same arguments directly. A new engine manager is created before initialization, and the
		// first step from InitCombat is returned.
		_oldElements = new List<CombatSerialElementVO>();
		if (site == null)
		{
			ChapterType = 1;
		}
		else
		{
			ChapterType = site.GetBelongChapter(). type;
		}

        CombatInitDataVO initData = new CombatInitDataVO
        {
            mode = mode,
            needTrap = needTrap,
            initTeamAttack = initTeamAttack,
            initTeamDefense = initTeamDefense,
            initMap = initMap,
            randomNumberList = randomNumberList,
            roundLimit = roundLimit,
            paramsJSON = paramsJSON
        };
        Log.Debug("==========>Start Init Data", JSON.Encode(initData));
        // 每次执行战斗前需要新创建一个战斗管理器
        CombatBridge.GetInstance().NewCombatManager();
        CombatStepVO combatResultDataVO = CombatBridge.GetInstance().InitCombat(initTeamAttack, initTeamDefense, initMap,
                randomNumberList, roundLimit, mode, needTrap, true, paramsJSON);
        return combatResultDataVO;
    }

    /// <summary>
    /// 在玩家执行操作之前需要做的准备工作
    /// </summary>
    /// <param name="combatStepData"></param>
    public void PrepareDoSetActionDataAndExecute(CombatStepVO combatStepData)
	{
		// 先找到Combat Start 的ActionAction
		foreach (CombatActionVO iterActionVo in combatStepData.actions)
		{
			// Finds the first combat-start action so the manager can learn the attacker and
			// defender ids; a step without one leaves the manager unchanged. The ladder and replay
			// paths call this before RotateStep.
			if (iterActionVo.type == CombatConstant.COMBAT_ACTION_COMBAT_START) 
			{
				_combatManager.AttackerAndDefenderId(iterActionVo as CombatActionCombatStartVO);
				break;
			}
		}
	}

	/// <summary>
	/// Replaces the queue with a new copy of the step's actions, so removing entries does not alter
	/// combatStepData.actions, then starts draining it. The caller argument is not used.
	/// </summary>
	public void DoSetActionDataAndExecute(CombatStepVO combatStepData, string caller = "")
	{
        _stepData = combatStepData;
        _actions = new List<CombatActionVO>(_stepData.actions);//提取本步骤执行的动作序列
        _copyActions = new List<CombatActionVO>(_stepData.actions);
		_tempDoAction = false;//判断是否需要tempDoAction
        Log.Debug("[StepData]", JSON.Encode(combatStepData));
        if (GameConstant.CombatDebug) {
            Log.Debug("\n======= [ 开始执行动作序列 ] ======第 [ round:" + _round + " ] 回合, Step: " + _stepIndex);    
        }
		//调用动作序列执行函数
        DoAction();
    }

	/// <summary>
	/// Dispatches the head of the queue. A combat with EndCombat set returns without dequeuing.
	/// Example: for a queue [NEW_ROUND, HINT, MOVE], NEW_ROUND and HINT each call DoAction
	/// themselves, so MOVE is reached in the same call chain and handed to the manager. The chain
	/// then ends until DoAction is called again.
	/// </summary>
	public void DoAction(string caller = "")
    {
        EndAction();
		if (EndCombat)	return;
        if (_actions != null && _actions.Count > 0)
        {
            // Removed before dispatch, so a handler that calls DoAction moves on to the next
            // action instead of repeating this one.
            CombatActionVO combatActionVO = _actions[0];
            _actions.RemoveAt(0);
            CombatActionVO nextCombatActionVO = null;
            // The following action is only peeked at, not removed. It is null when this is the
            // last action, and is passed to handlers that batch joins or chain moves and skills.
            if (_actions.Count > 0)
            {
                nextCombatActionVO = _actions[0];
            }
            if (GameConstant.CombatDebug) {
            	Log.Debug("-->执行 DoAction Action Type:" + combatActionVO.type);
            }
            if (combatActionVO.type == CombatConstant.COMBAT_ACTION_COMBAT_START){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 战斗开始 - ActionCombatStart");       
                }
                ActionCombatStart (combatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_COMBAT_OVER){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 战斗结束 - ActionCombatOver");       
                }
				ActionCombatOver (combatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_NEW_ROUND){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 回合开始 - ActionNewRound");       
                }
				ActionNewRound (combatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_ROLE_JOIN){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 加入新角色 - ActionRoleJoin");       
                }
                ActionRoleJoin(combatActionVO, nextCombatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_NEXT_EXECUTOR){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 下一动作 - ActionNextExecutor");       
                }
				ActionNextExecutor(combatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_SYNC_ROLE){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 数据同步 - ActionSync");       
                }
				ActionSync (combatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_CLEAN_UP){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 清理战场所有角色 - ActionClearRole");       
                }
				ActionClearRole (combatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_GOD){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> GM命令 - ActionGod");       
                }
				ActionGod (combatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_SERIAL) {
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 行动序列 - ActionSerial");       
                }
                ActionSerial(combatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_TRAP_JOIN){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 加入trap- ActionTrapJoin");       
                }
                ActionTrapJoin(combatActionVO, nextCombatActionVO);
			}else if(combatActionVO.type == CombatConstant.COMBAT_ACTION_TRAP_REMOVE) {
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 移除多个trap - ActionTrapRemove");       
                }
                ActionTrapRemove(combatActionVO);
			}else if(combatActionVO.type == CombatConstant.COMBAT_ACTION_SUMMON_RESERVE) {
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 召唤预备队员 - ActionSummonReservev");       
                }
                // StartAction is called just before the handlers that give the action to the
                // manager for animation: summon, move, skill, buff and trap.
                StartAction();
                ActionSummonReservev(combatActionVO);
			}else if(combatActionVO.type == CombatConstant.COMBAT_ACTION_SYNC_TRAP) {
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 同步陷阱位置 - ActionSyncTrap");       
                }
                ActionSyncTrap(combatActionVO);
			}else if(combatActionVO.type == CombatConstant.COMBAT_ACTION_SIMPLE) {
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 处理effect - ActionSimple");       
                }
                ActionSimple(combatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_LOAD_RESOURCE){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 提前加载角色资源 - ActionLoadResource");       
                }
				ActionLoadResource(combatActionVO);
			}else if(combatActionVO.type == CombatConstant.COMBAT_ACTION_SURRENDER) {
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 投降操作 - ActionSurrender");       
                }
				ActionSurrender(combatActionVO);
			}else if(combatActionVO.type == CombatConstant.COMBAT_ACTION_TIMEOUT) {
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> pvp连续超时 - ActionSurrender");       
                }
				ActionTimeOut(combatActionVO);
			}else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_DEFENSE){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 防御");       
                }
                ActionDefense(combatActionVO);
            }else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_MOVE){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 开始移动 - ActionMove");       
                }
                StartAction();
                ActionMove(combatActionVO, nextCombatActionVO);
            }else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_WAIT){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 等待 - ActionWait");       
                }
                ActionWait(combatActionVO);
            }else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_SKILL){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 使用技能 - ActionSkill");       
                }
                StartAction();
                ActionSkill(combatActionVO, nextCombatActionVO);
            }else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_HINT){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 显示文字跳字 - ActionHint");       
                }
                ActionHint(combatActionVO);
            }else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_COATTACK){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 合击 - ActionCoAttack");       
                }
                ActionCoAttack(combatActionVO);
            }else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_BUFF){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 状态buff - ActionBuff");       
                }
                StartAction();
                ActionBuff(combatActionVO);
            }else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_TRAP){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 陷阱等地面效果 ActionTrapVO");       
                }
                StartAction();
                ActionTrapVO(combatActionVO);
            }else if (combatActionVO.type == CombatConstant.COMBAT_ACTION_EVENT){
                if (GameConstant.CombatDebug) {
                    Log.Debug("-> 战斗事件 - ActionEvent");       
                }
                ActionEvent(combatActionVO);
            } else {
                if (GameConstant.CombatDebug) {
                    Log.Debug("未定义 action 类型:" + combatActionVO.type);       
                }
                DoAction();
            }
        }
		else
        {
            // With an empty queue the step simply ends here; nothing else happens in this method.
            if (GameConstant.CombatDebug) {
                Log.Debug("\n******* [ 动作序列Step执行完毕 ] *******\n");
            }
        }
    }

    /// <summary>
    /// 查找一个使用了某技能的动作,返回null表示没有找到
    /// </summary>
    /// <returns>返回.</returns>
    /// <param name="skillId">Skill identifier.</param>
    public CombatActionVO FindNextActionWithSkill(int skillId)
    {
        // Looks only at actions not yet dispatched in the current step and returns the first skill
        // action with the given skillId, or null. Example: with [MOVE, SKILL 7, SKILL 9] left and
        // skillId 9, the third entry is returned.
        if (_actions == null || _actions.Count == 0)
        {
            return null;
        }
        else
        {
            foreach (var item in _actions)
            {
                if (item.type == CombatConstant.COMBAT_ACTION_SKILL)
                {
                    var useSkillAction = item as CombatActionSkillVO;
                    if (useSkillAction.skillId == skillId)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
    }

    public bool IsPVPCombat()
    {
        // A replay never counts as PvP here, even when it replays a PvP game.
        return (ChapterType == 5 || ChapterType == 9) && !ReplayCombat;
    }

	/// <summary>
	/// In PvP, at the end of a step the think timer is switched with true, the engine's current
	/// action serial number is sent to the server as type 1, and queued ladder commands are run.
	/// Outside PvP nothing happens.
	/// </summary>
	public void StepEnd()
	{
		if (IsPVPCombat())
		{
			_combatManager.StopOrStarThinkTime(true);
			int sn = CombatBridge.GetInstance().GetActionSerialNumber();
			Log.Debug("Animation Over:------------------------->", sn);
			_combatManager.SendLadderCombatAct(new CombatPvpUserActionDataVO() { sn = sn, type = 1 });//发送ClientData给Server
			_combatManager.RunLadderCommand();
		}
	}

	public void ActionCombatStart(CombatActionVO action)
    {
        CombatActionCombatStartVO combatActionCombatStartVO = action as CombatActionCombatStartVO;
        // The map is initialized from the start record, then the queue continues at once.
        _combatManager.InitCombatMap(combatActionCombatStartVO);
        DoAction();
    }

    public void ActionCombatOver(CombatActionVO action)
    {
        if (GameConstant.CombatDebug) {
            Log.Debug("战斗结束");
        }
        // EndCombat is set before the manager is told, so any later DoAction returns immediately
        // and the rest of the queue is not dispatched.
        EndCombat = true;
        _combatManager.CombatOver(action as CombatActionCombatOverVO);
        StepEnd();
    }

    public void ActionNewRound(CombatActionVO action)
    {
        CombatActionNewRoundVO combatActionNewRoundVO = action as CombatActionNewRoundVO;
        _round = combatActionNewRoundVO.round;
		// The round warning is shown only for ChapterType 1 or 2; the queue continues in every
		// case.
		if(ChapterType == 1 || ChapterType == 2)
		{
            _combatManager.RoundHintwarning(_round);
		}
        DoAction();
    }

    private List<CombatActionRoleJoinVO> _roleJoinVos;

    /// <summary>
    /// Batches consecutive role-join actions. Example: with [JOIN a, JOIN b, SKILL], a is stored
    /// and, because the next action is a join, DoAction runs; b is stored, the next action is
    /// SKILL, so a and b reach the manager in one AddRoleToCombatMap call and the list is cleared.
    /// The chain then waits for an outside DoAction.
    /// </summary>
    public void ActionRoleJoin(CombatActionVO action, CombatActionVO nextAction)
    {
        if (_roleJoinVos == null)
        {
            _roleJoinVos = new List<CombatActionRoleJoinVO>();
        }
        _roleJoinVos.Add(action as CombatActionRoleJoinVO);

        if (nextAction != null && nextAction.type == CombatConstant.COMBAT_ACTION_ROLE_JOIN)
        {
            DoAction();
        }
        else
        {
            _combatManager.AddRoleToCombatMap(_roleJoinVos);
            _roleJoinVos.Clear();
        }
    }

    /// <summary>
    /// The load request goes to the manager and the queue is not continued here.
    /// </summary>
    public void ActionLoadResource(CombatActionVO action)
	{
		CombatActionLoadResourceVO combatActionLoadResourceVO = action as CombatActionLoadResourceVO;
		_combatManager.ActionLoadResource(combatActionLoadResourceVO);
	}

    /// <summary>
    /// 投降发过来的action
    /// </summary>
    /// <param name="action"></param>
    public void ActionSurrender(CombatActionVO action)
	{
        if (GameConstant.CombatDebug) {
            Log.Debug("投降");
        }
        // Handled like combat over: EndCombat stops further dispatch before the manager shows the
        // surrender, then StepEnd runs.
        EndCombat = true;
        CombatActionSurrenderVO combatActionSurrenderVO = action as CombatActionSurrenderVO;
		_combatManager.ActionSurrender(combatActionSurrenderVO);
		StepEnd();
	}

	public void ActionTimeOut(CombatActionVO action)
	{
        if (GameConstant.CombatDebug) {
            Log.Debug("战斗超时");
        }
        // Handled like combat over: EndCombat stops further dispatch before the manager handles
        // the timeout, then StepEnd runs.
        EndCombat = true;
		CombatActionTimeoutVO combatActionSurrenderVO = action as CombatActionTimeoutVO;
		_combatManager.ActionTimeOut(combatActionSurrenderVO);
		StepEnd();
	}

    /// <summary>
    /// If the manager's loading animation has not finished, handling is deferred to a coroutine on
    /// the APIGame instance. WaitUntil evaluates isLoodingAnimationOver each frame and continues
    /// once it returns true.
    /// </summary>
    public void ActionNextExecutor(CombatActionVO action = null)//执行回合Action
    {
        if (!_combatManager.LoodingAnimationOver)
        {
            APIGame.Instance().StartCoroutine(WaitEndLoodingAnimation(action));
        }
        else
        {
            NextExecutor(action);
        }
    }

    IEnumerator WaitEndLoodingAnimation(CombatActionVO action)
    {
        yield return new WaitUntil(_combatManager.isLoodingAnimationOver);
        NextExecutor(action);
    }

    /// <summary>
    /// Picks the handling in a fixed order: guide, mine, replay, PvP, then normal. Mine and replay
    /// combats first show the HP/AP bars and continue half a second later through Utils.SetTimeout.
    /// </summary>
    public void NextExecutor(CombatActionVO action)
    {
        if (_guideCombat)
        {
            DoGuideNextExecutor(action);
        }
        else if (_isMineCombat)
        {
            _combatManager.MapHpApProcessVisible(HpApProgressState.VISIBLE);
            Utils.SetTimeout(() =>
            {
                DoMineNextExecutor(action);
            }, 0.5f , true);
        }
        else if (_replayCombat)
        {
            _combatManager.MapHpApProcessVisible(HpApProgressState.VISIBLE);
            Utils.SetTimeout(() =>
            {
                if (_stepDatas != null && _stepDatas.Count > 0)
                {
                    // Recorded playback: the pre-increment moves to the next step, which is
                    // rotated for a defender only in replays of the basic ladder type.
                    var combatStepVo = _stepDatas[++_stepIndex];
                    if (_combatManager.IsDefender && replayCombatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC)
                                               combatStepVo = CombatBridge.GetInstance().RotateStep(combatStepVo);
                    DoSetActionDataAndExecute(combatStepVo);
                }
                else
                {
                    //获取用户操作序列
                    if (_userOperationIndex < _userOperations.Count)
                    {
                        //执行用户操作数据
                        Loom.RunAsync(() =>
                                {
                                    // Computed replay: the engine's next automatic step is
                                    // produced off the main thread. If there is none, a decision
                                    // is needed, so the next recorded operation is executed and
                                    // the index moves past it after it is read.
                                    var combatStepData = CombatBridge.GetInstance().NextStep(false);
                                    Loom.QueueOnMainThread(() =>
                                                           {
                                                               if (combatStepData != null)
                                        {
                                            DoSetActionDataAndExecute(combatStepData);
                                        }
                                        else
                                        {
                                                Log.Debug(_userOperationIndex);
                                                ExecuteUserOperation(_userOperations[_userOperationIndex++], false);
                                        }
                                                           });
                                });
                    }
                    else
                    {
                        //没有玩家操作序列了，就直接执行回放序列
                        Loom.RunAsync(() =>
                                {
                                    // After the recorded operations run out, automatic operations
                                    // keep the replay going whenever the engine needs a decision.
                                    var combatStepData = CombatBridge.GetInstance().NextStep(false);
                                    Loom.QueueOnMainThread(() =>
                                                           {
                                                               if (combatStepData != null)
                                        {
                                            DoSetActionDataAndExecute(combatStepData);
                                        }
                                        else
                                        {
                                            CreateAutoOperation();
                                        }
                                });
                                });
                    }
                }
            }, 0.5f , true);
        }
        else if (IsPVPCombat())
        {
            DoLadderNextExecutor(action);
        }
        else
        {
            DoNormalNextExecutor(action);
        }
    }

    /// <summary>
    /// In a guide combat, the attacker team's turn goes to the manager for player input, while the
    /// other team's turn consumes the next scripted operation.
    /// </summary>
    public void DoGuideNextExecutor(CombatActionVO action)
    {
        _nextExecutorVO = action as CombatActionNextExecutorVO;
        if (_nextExecutorVO.teamId == _attackerTeamId)
        {
            _combatManager.ActionNextExecutor(_nextExecutorVO);
        }
        else
        {
            DoGuideOperation();
        }
    }

    /// <summary>
    /// A mine combat never asks for player input. The engine's next step is played if there is one;
    /// otherwise an automatic operation is created.
    /// </summary>
    public void DoMineNextExecutor(CombatActionVO action)
    {
        _nextExecutorVO = action as CombatActionNextExecutorVO;
        Loom.RunAsync(() =>
        {
            var combatStepData = CombatBridge.GetInstance().NextStep(false);
            Loom.QueueOnMainThread(() =>
            {
                if (combatStepData != null)
                {
                    DoSetActionDataAndExecute(combatStepData);
                }
                else
                {
                    CreateAutoOperation();
                }
            });
        });
    }

    /// <summary>
    /// NextStep(false) runs off the main thread, and a non-null result is another computed step to
    /// play. A null result means a decision is needed. Auto mode and mine combats answer it with an
    /// automatic operation. Otherwise the player is prompted and _tempDoAction is set so
    /// SetAutoCombat can take over.
    /// </summary>
    public void DoNormalNextExecutor(CombatActionVO action)
    {
        _nextExecutorVO = action as CombatActionNextExecutorVO;
        Loom.RunAsync(() =>
        {
            long start = TimeUtil.Milliseconds;
            var combatStepData = CombatBridge.GetInstance().NextStep(false);
            Loom.QueueOnMainThread(() =>
            {
                if (combatStepData != null)
                {
                    //行动执行完毕
                    _tempDoAction = false;
                    DoSetActionDataAndExecute(combatStepData);
                }
                else
                {
                    //动作序列中没有直接生成的动作序列了，需要玩家操作
                    if (_autoAI || _isMineCombat)
                    {
                        CreateAutoOperation();
                    }
                    else
                    {
                        _tempDoAction = true;
                        _combatManager.ActionNextExecutor(_nextExecutorVO);
                        if (ChapterType == 4)
                        {
                            _combatManager.CanSummonableReserve();
                        }
                    }
                }
            });
        });
    }

    public void DoLadderNextExecutor(CombatActionVO action)
    {
        Log.Debug("天梯NextExecutor");
        _combatManager.MapHpApProcessVisible(HpApProgressState.VISIBLE);
        _nextExecutorVO = action as CombatActionNextExecutorVO;
		// Only when the executor belongs to LadderUtils.ACTOR_ID does this client request an
		// operation; for any other team nothing is requested locally. StepEnd runs in both cases.
		if (_nextExecutorVO.teamId == LadderUtils.ACTOR_ID)
		{
			if(_autoAI)
			{
				CreateAutoOperation();
			}
			else
			{
				_tempDoAction = true;
                _combatManager.ActionNextExecutor(_nextExecutorVO);
                _combatManager.CanSummonableReserve();
            }
		}
		StepEnd();
    }

    /// <summary>
    /// Like the other pass-through handlers that follow (defense, move, wait, buff, trap, trap
    /// remove, summon, trap sync), this does not call DoAction, so the queue resumes only when
    /// DoAction is called from outside.
    /// </summary>
    public void ActionSync(CombatActionVO action)
    {
		CombatActionSyncVO combatActionSyncVO = action as CombatActionSyncVO;
        _combatManager.CombatActionSync(combatActionSyncVO);
    }

    public void ActionDefense(CombatActionVO action)
    {
        CombatActionDefenseVO defenseAction = action as CombatActionDefenseVO;
        _combatManager.ShowDefenseEffect(defenseAction.actorId);
    }

    public void ActionMove(CombatActionVO action, CombatActionVO nextAction)
    {
        CombatActionMoveVO moveVo = action as CombatActionMoveVO;
        _combatManager.ActionRoleMove(moveVo, nextAction);
    }

    public void ActionWait(CombatActionVO action)
    {
        CombatActionWaitVO vo = action as CombatActionWaitVO;
        _combatManager.ShowWaitEffect(vo.actorId);
    }

    /// <summary>
    /// The hint is shown and the queue continues at once.
    /// </summary>
    public void ActionHint(CombatActionVO action)
    {
        _combatManager.ActionHint(action as CombatActionHintVO);
        DoAction();
    }

    /// <summary>
    /// Waits for the loading animation in the same way as ActionNextExecutor. The peeked next
    /// action is passed on with the skill.
    /// </summary>
    public void ActionSkill(CombatActionVO action , CombatActionVO nextAction)
    {
        if (!_combatManager.LoodingAnimationOver)
        {
            APIGame.Instance().StartCoroutine(WaitEndLoodingDoSkill(action , nextAction));
        }
        else
        {
            DoActionSkill(action, nextAction);
        }
    }

    IEnumerator WaitEndLoodingDoSkill(CombatActionVO action, CombatActionVO nextAction)
    {
        yield return new WaitUntil(_combatManager.isLoodingAnimationOver);
        DoActionSkill(action, nextAction);
    }

    public void DoActionSkill(CombatActionVO action, CombatActionVO nextAction)
    {
        _combatManager.DoActionSkill(action as CombatActionSkillVO, nextAction);
    }

    public void ActionBuff(CombatActionVO action)
    {
        _combatManager.ActionBuff(action as CombatActionBuffVO);
    }

    public void ActionTrapVO(CombatActionVO action)
    {
        _combatManager.ActionTrap(action as CombatActionTrapVO);
    }

    /// <summary>
    /// Clear-role, co-attack, god, event and skip actions have no effect here and only continue the
    /// queue.
    /// </summary>
    public void ActionClearRole(CombatActionVO action)
    {
        DoAction();
    }

    public void ActionCoAttack(CombatActionVO action)
    {
        DoAction();
    }

    /// <summary>
    /// The first serial of a combat, found when _oldElements is empty, initializes the manager's
    /// serial with its elements. Each later one is diffed against the previous elements. Example:
    /// serial E1 then E2 gives InitActionSerial(E1), then SetActionSerial(BuildSerialBehaviors(E1,
    /// E2)), with E2 kept for the next diff. The queue is not continued here.
    /// </summary>
    public void ActionSerial(CombatActionVO action)
    {
        /* Serial的定义为[上次回合-本次回合],第一个周期没有上次回合，定义为自己和自己的serialize 关联 */
        CombatActionSerialVO serialVo = action as CombatActionSerialVO;
        String oldElementJson;
        if (_oldElements.Count <= 0)
        {
            _oldElements = serialVo.elements;
            oldElementJson = JSON.Encode(_oldElements);
            _combatManager.InitActionSerial(_oldElements);
        }
        else
        {
            String oldSerializer = JSON.Encode(_oldElements);
            String newSerializer = JSON.Encode(serialVo.elements);
            //将结果整合成序列
            List<CombatSerialActionUnitVO> actionUnits = CombatBridge.GetInstance().BuildSerialBehaviors(_oldElements, serialVo.elements);
            _oldElements = serialVo.elements;
            _combatManager.SetActionSerial(actionUnits);
        }
    }

    private List<CombatActionTrapJoinVO> _trapJoinVos;

    /// <summary>
    /// Batches consecutive trap-join actions in the same way ActionRoleJoin batches role joins,
    /// then hands them to the manager in one call and clears the list.
    /// </summary>
    public void ActionTrapJoin(CombatActionVO action, CombatActionVO nextAction)
    {
        if (_trapJoinVos == null)
        {
            _trapJoinVos = new List<CombatActionTrapJoinVO>();
        }
        _trapJoinVos.Add(action as CombatActionTrapJoinVO);
        if (nextAction != null && nextAction.type == CombatConstant.COMBAT_ACTION_TRAP_JOIN)
        {
        	Log.Debug("CombatConstant.COMBAT_ACTION_TRAP_JOIN");
            DoAction();
        }
        else
        {
            _combatManager.ActionTrapJoin(_trapJoinVos);
            _trapJoinVos.Clear();
        }
    }

    public void ActionTrapRemove(CombatActionVO action)
    {
        CombatActionTrapRemoveVO isRemoveAction = action as CombatActionTrapRemoveVO;
        _combatManager.ActionTrapRemove(isRemoveAction);
    }

    public void ActionSummonReservev(CombatActionVO action)
    {
        CombatActionSummonReserveVO isRemoveAction = action as CombatActionSummonReserveVO;
        _combatManager.ActionSummonReserve(isRemoveAction);
    }

    public void ActionSyncTrap(CombatActionVO action)
    {
        CombatActionSyncTrapVO revectorTrap = action as CombatActionSyncTrapVO;
        _combatManager.ActionSyncTrap(revectorTrap);
    }

    public void ActionSimple(CombatActionVO action)
    {
        // Waits for the loading animation in the same way as ActionNextExecutor before the manager
        // handles the effect.
        if (!_combatManager.LoodingAnimationOver)
        {
            APIGame.Instance().StartCoroutine(WaitEndLoodingAnimationToSiple(action));
        }
        else
        {
            DoActionSimple(action);
        }
    }

    IEnumerator WaitEndLoodingAnimationToSiple(CombatActionVO action)
    {
        yield return new WaitUntil(_combatManager.isLoodingAnimationOver);
        DoActionSimple(action);
    }




    private void DoActionSimple(CombatActionVO action)
    {
        CombatActionSimpleVO simple = action as CombatActionSimpleVO;
        _combatManager.ActionSimple(simple);
    }

    public void ActionGod(CombatActionVO action)
    {
        DoAction();
    }

    public void ActionEvent(CombatActionVO action)
    {
        DoAction();
    }

    public void ActionSkip(CombatActionVO action)
    {
        DoAction();
    }
	private string _pvpClientDataHash;

    /// <summary>
    /// Example: on the player's turn in a normal combat _tempDoAction is true, so turning auto on
    /// sends an automatic operation at once and clears the flag. Turning auto off, or turning it on
    /// outside a player turn, only changes the flag.
    /// </summary>
    public void SetAutoCombat(bool auto)
    {
        _autoAI = auto;
        if (_tempDoAction)
        {
            CreateAutoOperation();
            _tempDoAction = false;
        }
    }

    public bool IsAuto()
    {
        return _autoAI;
    }

    /// <summary>
    /// 用户发起一个Attack类型的操作,ExcellentMove(必传)  ExcellentTarget(必传) ,玩家选择使用大招 booluseUlt为true
    /// </summary>
    /// <param name="moveX">Move x.</param>
    /// <param name="moveY">Move y.</param>
    /// <param name="targetX">Target x.</param>
    /// <param name="targetY">Target y.</param>
    public void CreateAttackOperation(int moveX, int moveY, int targetX, int targetY, bool booluseUlt = false)
    {
        // Each Create*Operation method follows this pattern: the bridge encodes the operation as a
        // string. In a live PvP combat the string is queued through AddOperationCommand; otherwise
        // it is executed locally at once. Here the move tile comes first, then the target tile,
        // and booluseUlt selects the ultimate.
        Log.Debug("开始启动一个攻击类型的 Operation");
        String userOperation = CombatBridge.GetInstance().CreateAttackOperation(moveX, moveY, targetX, targetY, booluseUlt);
        if (IsPVPCombat() && !_replayCombat)
        {
            _combatManager.AddOperationCommand(userOperation, false, null);
        }
        else
        {
            ExecuteUserOperation(userOperation, false);
        }
    }

    /// <summary>
    /// 用户发起一次移动操作（Move）
    /// 传入目标点
    /// </summary>
    /// <param name="x">Move x.</param>
    /// <param name="y">Move y.</param>
    public void CreateMoveOperation(int x, int y)
    {
        Log.Debug("client 开始启动一个移动 Operation");
        // The bridge encodes a move-only operation to the given tile.
        String userOperation = CombatBridge.GetInstance().CreateMoveOperation(x, y);
        if (IsPVPCombat() && !_replayCombat)
        {
            _combatManager.AddOperationCommand(userOperation, false, null);
        }
        else
        {
            ExecuteUserOperation(userOperation, false);
        }
    }

    /// <summary>
    /// 使用防御 Operation
    /// </summary>
    public void CreateDefenseOperation()
    {
        Log.Debug("client 开始启动一个防御 Operation");
        // The bridge encodes a defense operation; it takes no coordinates.
        String userOperation = CombatBridge.GetInstance().CreateDefenseOperation();
        if (IsPVPCombat() && !_replayCombat)
        {
            _combatManager.AddOperationCommand(userOperation, false, null);
        }
        else
        {
            ExecuteUserOperation(userOperation, false);
        }
    }

    /// <summary>
    /// 使用等待 Operation，主要在新手教程战斗中存在
    /// </summary>
    public void CreateWaitOperation()
    {
        Log.Debug("client 开始一个等待(Wait) Operation");
        // The bridge encodes a wait operation; it takes no coordinates.
        String userOperation = CombatBridge.GetInstance().CreateWaitOperation();
        if (IsPVPCombat() && !_replayCombat)
        {
            _combatManager.AddOperationCommand(userOperation, false, null);
        }
        else
        {
            ExecuteUserOperation(userOperation, false);
        }
    }

    public void CreateSummonReserveOperation(int moveX, int moveY, int reserveId)
    {
        Log.Debug("client 开始一个无尽召唤英雄 Operation");
        // The bridge encodes a summon of reserve reserveId onto the given tile.
        String userOperation = CombatBridge.GetInstance().CreateSummonReserveOperation(moveX, moveY, reserveId);
        if (IsPVPCombat() && !_replayCombat)
        {
            _combatManager.AddOperationCommand(userOperation, false, null);
        }
        else
        {
            ExecuteUserOperation(userOperation, false);
        }
    }

    /// <summary>
    /// Called by auto mode, mine combats, replays whose recorded operations have run out, and
    /// SetAutoCombat.
    /// </summary>
    public void CreateAutoOperation()
    {
        Log.Debug("client 发送一个自动 Operation");
        String userOperation = CombatBridge.GetInstance().CreateAutoOperation();
        if (IsPVPCombat() && !_replayCombat)
        {
            _combatManager.AddOperationCommand(userOperation, false, null);
        }
        else
        {
            ExecuteUserOperation(userOperation, false);
        }
    }

    public void CreateTerminateOperation()
    {
        Log.Debug("client 开始一个强制退出 Operation");
        // The bridge encodes a terminate operation, which is routed like the others.
        String userOperation = CombatBridge.GetInstance().CreateTerminateOperation();
        if (IsPVPCombat() && !_replayCombat)
        {
            _combatManager.AddOperationCommand(userOperation, false, null);
        }
        else
        {
            ExecuteUserOperation(userOperation, false);
        }
    }

	public void ExecutePvpClientData(string operation, bool poll, string hash = null)
	{
		Log.Debug("run operation ", operation, poll);
		// The hash is kept so DOLadderUserOperation can compare it with the engine's state hash
		// after executing an operation pulled from the server.
		_pvpClientDataHash = hash;
		ExecuteUserOperation(operation, poll);
	}

    /// <summary>
    /// 执行一个玩家操作 userOperation
    /// </summary>
    /// <param name="userOperation">User operation.</param>
    public void ExecuteUserOperation(String userOperation , bool poll = false)
    {
        // A guide combat ignores the given operation and plays the next scripted one. PvP and
        // normal combats first stop the current executor's idle animation, while a replay runs the
        // operation directly.
        if (_guideCombat)
        {
            DoGuideOperation();
        }
        else if(_replayCombat)
        {
			DOUserOperation(userOperation);
        }
        else if (IsPVPCombat())
        {
			_combatManager.StopRoleIdle(_nextExecutorVO.executorId);
			DOLadderUserOperation(userOperation, poll);
        }
        else
        {
			_combatManager.StopRoleIdle(_nextExecutorVO.executorId);
            DOUserOperation(userOperation);
        }
    }

    /// <summary>
    /// Takes the front entry of the script list, which is the list object held from the report, so
    /// each call moves the script forward by one. A null or empty script does nothing, and a null
    /// step is only logged.
    /// </summary>
    public void DoGuideOperation()
    {
        if (_userOperations != null && _userOperations.Count > 0)
        {
            string operation = _userOperations[0];
            _userOperations.RemoveAt(0);
            Loom.RunAsync(() =>
                         {
                            CombatStepVO stepData = CombatBridge.GetInstance().ExecuteUserOperation(operation);
                             Loom.QueueOnMainThread(() =>
                                                     {
                                if (stepData != null)
                                {
                                    DoSetActionDataAndExecute(stepData, "ExecuteUserOperation");
                                }
                                else
                                {
                                        Log.Debug(">>>>>>>>>>>>>>>>>>>执行一个UserOperation 出错");
                                }
                            });
                        });
        }
    }

    public void DOUserOperation(string userOperation)
    {
		// With ChapterType 4, the operation is sent to the server before it is executed locally.
		if (ChapterType == 4)
		{
            _combatManager.SendUserOperation(userOperation);
		}
        // Engine work runs off the main thread and the resulting step is played on the main
        // thread; a null step is logged and nothing is played.
        Loom.RunAsync(() =>
                      {
                          CombatStepVO stepData = CombatBridge.GetInstance().ExecuteUserOperation(userOperation);
                          Log.Debug("----------------", stepData != null ? stepData.statusHash : null);
                          Loom.QueueOnMainThread(() =>
                                                 {
                              if (stepData != null)
                              {
                                  DoSetActionDataAndExecute(stepData, "ExecuteUserOperation");
                              }
                              else
                              {
                                Log.Debug(">>>>>>>>>>>>>>>>>>>执行一个UserOperation 出错");
                            }
                        });
                    });
    }

    /// <summary>
    /// 检测操作是否有效
    /// </summary>
    /// <param name="userOperation"></param>
    /// <param name="poll"></param>
    /// <returns></returns>
    public int CheckOperation(string userOperation, bool poll)
	{
		// A defender's local operation is rotated into the engine's frame, while an operation
		// pulled from the server (poll true) is checked as given. The bridge's state code is
		// returned, for example CombatConstant.OPERATION_OK.
		if (_combatManager.IsDefender && !poll)
			userOperation = CombatBridge.GetInstance().RotateOperation(userOperation);
		return CombatBridge.GetInstance().CheckOperation(userOperation);
	}

	public void DOLadderUserOperation(string userOperation, bool poll)
	{
		// The think countdown is cleared and the timer switched with false before the operation is
		// processed.
		_combatManager.ClearCurrentThinkTimeEndTimeout();
		_combatManager.StopOrStarThinkTime(false);
		serverPullOperation = poll;

		Loom.RunAsync(() => 
		{
			// Same rotation rule as CheckOperation; it runs on the background thread before the
			// check.
			if (_combatManager.IsDefender && !poll)
				userOperation = CombatBridge.GetInstance().RotateOperation(userOperation);
			int operationState = CombatBridge.GetInstance().CheckOperation(userOperation);
			Log.Warn("CheckOperation state:", operationState);
			CombatStepVO stepData = null;
			if (operationState == CombatConstant.OPERATION_OK)
			{
				// The operation is reported to the server before it is executed, so the hash sent
				// is the state before this operation.
				LadderExecuteUserOperation (userOperation, poll);
				stepData = CombatBridge.GetInstance().ExecuteUserOperation(userOperation);
			}
			Loom.QueueOnMainThread(() => {
				if (stepData != null && operationState == CombatConstant.OPERATION_OK)
				{
					_stepData = stepData;
					Log.Debug("暂停倒计时");
					// For a server-pulled operation, the engine's new state hash must equal the
					// hash given to ExecutePvpClientData; a null stored hash counts as a mismatch.
					// On a mismatch the event is reported, ladder commands run, a deduce is
					// requested from the manager, and the step is not played.
					if (poll)
					{
						if(_pvpClientDataHash != null && _stepData.statusHash.Equals(_pvpClientDataHash)) {
							Log.Debug("Hash Equals");
						}else {
							Log.Error("Hash Not Same ClientDataHash: ", _pvpClientDataHash == null ? "null" : _pvpClientDataHash, "statusHash:", _stepData.statusHash);
							var clientHash = _pvpClientDataHash == null ? "null" : _pvpClientDataHash;
							var serverHash = _stepData.statusHash;
							var error = "[Hash Not Same ClientDataHash]:" + clientHash + " statusHash:" + serverHash;
							Log.Debug(error);
							if(LadderUtils.PRETEST)
								APIGame.ddnaManager.SendUserAction("laddertest", "hashnotsamededuce", LadderUtils.ACTOR_ID.ToString(), LadderUtils.AI.ToString(), LadderUtils.GAME_ID.ToString());
							else
								APIGame.ddnaManager.SendUserAction("ladder", "hashnotsamededuce", LadderUtils.ACTOR_ID.ToString(), LadderUtils.AI.ToString(), LadderUtils.GAME_ID.ToString());
							Log.Error("----------------->Hash Not Same deduce");
							_combatManager.RunLadderCommand();
							_combatManager.HandDeduceCombat();
							return;
						}
					}
					// Rotation for the defender comes after the hash check, so the comparison uses
					// the step as the engine produced it.
					if (_combatManager.IsDefender)
					_stepData = CombatBridge.GetInstance().RotateStep(_stepData);
					DoSetActionDataAndExecute(_stepData, "ExecuteUserOperation");
				}
                else
                {
                    // Reached when the check failed or no step was produced. An ignored operation
                    // is only reported. A fatal one also requests a deduce from the manager. In
                    // every case the ladder command flow runs next.
                    if (operationState == CombatConstant.OPERATION_IGNORE)
                    {
                        Log.Error(">>>>>>>>>>>>>>>>>>>无效的Operation");
                        if(LadderUtils.PRETEST)
                            APIGame.ddnaManager.SendUserAction("laddertest", "operationignor", LadderUtils.ACTOR_ID.ToString(), LadderUtils.AI.ToString(), string.Empty);
                        else
                            APIGame.ddnaManager.SendUserAction("ladder", "operationignor", LadderUtils.ACTOR_ID.ToString(), LadderUtils.AI.ToString(), string.Empty);
                    }
                    if (operationState == CombatConstant.OPERATION_FATAL)
                    {
                        Log.Error(">>>>>>>>>>>>>>>>>>>Operation 无法预知的错误deduce");
                        //其他错误情况下通知服务器，客户端发现计算失败则强制执行deduce
                        EndAction();
						APIGame.ddnaManager.SendGameFlow("HAND_LADDER_DEDUCE", "<NULL>", string.Empty, string.Empty);
                        _combatManager.HandDeduceCombat();
                        if(LadderUtils.PRETEST)
                            APIGame.ddnaManager.SendUserAction("laddertest", "operationdeduce", LadderUtils.ACTOR_ID.ToString(), LadderUtils.AI.ToString(), LadderUtils.GAME_ID.ToString());
                        else
                            APIGame.ddnaManager.SendUserAction("ladder", "operationdeduce", LadderUtils.ACTOR_ID.ToString(), LadderUtils.AI.ToString(), LadderUtils.GAME_ID.ToString());
                    }
                    _combatManager.RunLadderCommand();
                }
			});
		});
	}
    
    /// <summary>
    /// Only local operations (poll false) are sent. The message carries the decoded sequence
    /// number, type 2, the operation and the statusHash of _stepData, which on this path still
    /// holds the step from before the operation is executed.
    /// </summary>
    public void LadderExecuteUserOperation(string userOperation, bool poll)
    {
        if (!poll)
        {
            CombatUserOperationVO operationVO = JSON.Decode<CombatUserOperationVO>(userOperation);
            Log.Debug("operationVOoperationVOoperationVO:------------------------->", operationVO.sn);
            operationSn = operationVO.sn;
            operationType = 2;
            _combatManager.SendLadderCombatAct(new CombatPvpUserActionDataVO() { sn = operationVO.sn, type = 2, operation = operationVO, hash = _stepData.statusHash});//发送ClientData给Server
        }
    }
    #endregion
	

    #region 其他Aagent回调函数
    /// <summary>
    /// 获取能够到达的点
    /// </summary>
    /// <returns>The reachable tiles.</returns>
    /// <param name="id">Identifier.</param>
    public List<ICoord> GetReachableTiles(int id)
	{
		// The engine computes tiles in its own frame; for a defender in live PvP they are rotated
		// into the screen frame.
		List<ICoord> iCoordList = CombatBridge.GetInstance().GetReachableTiles(id);
		if (IsPVPCombat() && _combatManager.IsDefender)
		{
			iCoordList = CombatBridge.GetInstance().RotateReachableTiles(iCoordList);
        }
        return iCoordList;
    }

    public List<ICoord> GetRotateTitles(List<ICoord> icoords)
    {
        // Applies the same defender rotation to any list of coordinates the caller provides.
        if (IsPVPCombat() && _combatManager.IsDefender)
        {
            icoords = CombatBridge.GetInstance().RotateReachableTiles(icoords);
        }
        return icoords;
    }

    /// <summary>
    /// 获取可以使用攻击的区域
    /// </summary>
    /// <returns>The activity tiles.</returns>
    public List<CombatActivityTileVO> GetActivityTiles(int executorId , bool useUlt = false)
    {
        // Attackable tiles come from the engine and are rotated for a defender in live PvP, as
        // with the reachable tiles.
        List<CombatActivityTileVO> activityTileVos = CombatBridge.GetInstance().GetActivityTiles(executorId , useUlt);
		if (IsPVPCombat() && _combatManager.IsDefender)
		{
			activityTileVos = CombatBridge.GetInstance().RotateActivityTiles(activityTileVos);
		}
		return activityTileVos;
    }

    /// <summary>
    /// 获取战斗报告
    /// </summary>
    /// <returns>The combat resport.</returns>
    public CombatReportVO GetCombatResport(bool representable = false, bool replayable = false)
    {
        // Both flags are passed unchanged to the bridge's report builder.
        return CombatBridge.GetInstance().GetCombatReport(representable, replayable);
    }

    public CombatInitDataVO GetInitData()
    {
        return CombatBridge.GetInstance().GetInitData();
    }

    /// <summary>
    /// 获取计算的移动路线
    /// </summary>
    /// <returns>The moving path.</returns>
    /// <param name="executorId">Executor identifier.</param>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public List<ICoord> GetMovingPath(int executorId, int x, int y)
    {
		// The screen tile is first rotated into the engine's frame for a defender in live PvP, the
		// path is computed there, and the path is rotated back before it is returned.
		ICoord position;
		if (IsPVPCombat() && _combatManager.IsDefender)
		{
			position = CombatBridge.GetInstance().Rotate(x, y);
			x = position.x;
			y = position.y;
		}
        List<ICoord> iCoordList = CombatBridge.GetInstance().GetMovingPath(executorId, x, y);
		if (IsPVPCombat() && _combatManager.IsDefender)
		{
			iCoordList = CombatBridge.GetInstance().RotatePath(iCoordList);
		}
        return iCoordList;
    }

    public List<ICoord> SpitFireLineUpTargets(int dx, int dy, ICoord actorTile, List<ICoord> tiles)
    {
        // Unlike the tile queries above, no defender rotation is applied here or in
        // WhirlySandClockPath.
        return CombatBridge.GetInstance().SpitFireLineUpTargets(dx, dy, actorTile, tiles);
    }

    public List<ICoord> WhirlySandClockPath(int dx, int dy, ICoord actorTile)
    {
        return CombatBridge.GetInstance().WhirlySandClockPath(dx, dy, actorTile);
    }

    /// <summary>
    /// 预估技能的影响区域
    /// </summary>
    /// <returns>The skill result.</returns>
    /// <param name="executorId">Executor identifier.</param>
    /// <param name="targetX">Target x.</param>
    /// <param name="targetY">Target y.</param>
    public IntJsonMap<CombatEstimateResultRoleVO> EstimateSkillResult(int executorId, int targetX, int targetY, bool useUlt = false)
    {
        // Estimates are computed by the bridge for the given target without any defender rotation.
        return CombatBridge.GetInstance().EstimateSkillResult(executorId, targetX, targetY, useUlt);
    }

    /// <summary>
    /// 预估碰撞类型的技能影响结果
    /// </summary>
    /// <param name="executorId"></param>
    /// <returns></returns>
    public CombatEstimateResultRoleVO EstimateRoleInfo(int executorId)
    {
        // Returns the bridge's estimate for the executor alone; no coordinates are involved.
        return CombatBridge.GetInstance().EstimateRoleInfo(executorId);
    }

    public List<ICoord> GetNeighbourTiles(int x, int y)
    {
        // Neighbours are computed by the bridge with no defender rotation.
        return CombatBridge.GetInstance().GetNeighbourTiles(x, y);
    }

    /// <summary>
    /// 获取战斗探针版本
    /// </summary>
    /// <returns>The version.</returns>
    public static string GetVersion()
    {
        // Static, so the version can be read without a CombatProcess instance.
        return CombatBridge.GetInstance().GetVersion();
    }
    #endregion

	public void EndAction()
	{
	}

	private int _startActionTime;

	public void StartAction()
	{
		// Arms a countdown of 5 in _startActionTime, which RefreshActionTime decrements.
		_startActionTime = 5;
	}

	/// <summary>
	/// Each call takes one off the countdown. At zero or below it clears the manager's operation
	/// and skill/walk state and builds the full combat report. It then forces DoAction to move to
	/// the next action and uploads the report with the game id: the manager's combatId, or
	/// LadderUtils.GAME_ID in PvP.
	/// </summary>
	private void RefreshActionTime()
	{
		_startActionTime--;
		if (_startActionTime <= 0)
		{
			EndAction();
			Log.Debug("Action time over action卡住了执行下一个action=======================>");
			_combatManager.OperationClear();
			_combatManager.ClearSkillAndWalkProcess();
			CombatReportVO report= GetCombatResport(true, true);
			string error = "[CombatActionException]:" + JSON.Encode(report);
			DoAction();
			long gameId = _combatManager.combatId;
			if (IsPVPCombat())
				gameId = LadderUtils.GAME_ID;
			GameService.SendErrorCombatReport((int)gameId, report.CombatInitDataVo.initTeamAttack.id, report.CombatInitDataVo.initTeamDefense.id, _chapterType, error, (ResponseUpload response) => {
				// The upload result is shown as a toast: a fixed text on success, otherwise the
				// server's message.
				if (response.result) {
					Toast.Show("SEND SUCCESS");
				}else {
					Toast.Show(response.message);
				}
			});
		}
	}
}
