/*
 * Runs one skill cast. InitSkill binds the caster, target and effect data, OnPlay starts the cast,
 * and FrameEventCallBack routes animation, projectile, movement and summon events to virtual hooks
 * that subclasses override. Completion is counted through actionCount. The constructor starts it
 * at 1 for the skill animation, and each arrow, spawned effect or summon adds one that its end
 * event removes. When the count reaches zero, the skill clears itself. It then either releases the
 * process that triggered it or, one frame later, tells the CombatManager that the skill ended.
 * Hurt and strike are applied per SkillEffData in effectTakers, and flags on each entry keep them
 * from repeating.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using superTween;
using System;
using UnityEngine;

/// <summary>
/// 单个技能处理类
/// </summary>
public class SkillProcess : BaseProcess {

    /// <summary>
    /// 技能模块
    /// </summary>
    public string skillStart;

    public string skillLoop;

    public string skillEnd;

    /// <summary>
    /// 激发该技能的基础Process
    /// </summary>
    public BaseProcess baseDelegate;

    /// <summary>
    /// 技能基础数据
    /// </summary>
    public CombatActionSkillData skillData;

    /// <summary>
    /// 飞弹技能数据
    /// </summary>
    public CombatActionSkillVO actionSkill;

    /// <summary>
    /// 行动力消耗
    /// </summary>
    public int apCost;

    /// <summary>
    /// 技能动画
    /// </summary>
    public string skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;

    /// <summary>
    /// 充能技能类型
    /// </summary>
    public ChargeType chargeType = ChargeType.NOTSPLIT;

    /// <summary>
    /// 路线
    /// </summary>    
    public List<ICoord> skillPath { get; set; }

    /// <summary>
    /// 技能动画是否播放完毕
    /// </summary>
    public bool _skillAnimationOver = false;

    /// <summary>
    /// Starting at one keeps the skill open until FrameEventCallBack sees its animation end, or
    /// sees the caster die first.
    /// </summary>
    public SkillProcess(){
        actionCount = 1;
    }
    /// <summary>
    /// 技能初始化
    /// </summary>
    /// <param name="skill">技能</param>
    /// <param name="combatDelegate">战斗管理器</param>
    /// <param name="attack">施法者</param>
    /// <param name="target">被指定技能目标，如果是 -1 表示为 AOE 技能或伴随伤害技能</param>
    /// <param name="action">技能效果VO</param>
    public void InitSkill(Skill skill, CombatManager combatDelegate, int attack, int target, CombatActionSkillVO action, BaseProcess baseDelegate = null) {
        this.skill = skill;
        this.combatDelegate = combatDelegate;
        this.attack = attack;
        this.target = target;
        this.actionSkill = action;
        this.attackRole = combatDelegate.GetRoleById(attack);
        this.targetRole = combatDelegate.GetRoleById(target);
        this.effectData = action.effects;
        this.skillData = action.skillData;
        // Takers, buffs and hit-back positions are created fresh for each cast. They must exist
        // before DoProcessEffects and DoProcessBuffs run below.
        this.effectTakers = new List<SkillEffData>();
        this.apCost = action.apCost;
        this.skillBuffs = new Dictionary<int, List<Dictionary<string, bool>>>();
        this.roleHitBackTitle = new Dictionary<int, ICoord>();
        this.baseDelegate = baseDelegate;

        DoProcessEffects();
        DoProcessBuffs();
        // Resetting the flag here lets the animation-end guard in FrameEventCallBack release the
        // initial count exactly once for this cast.
        _skillAnimationOver = false;
    }

    /// <summary>
    /// This overload is for skills driven by a move action. It binds only the caster. It does not
    /// assign target, targetRole, actionSkill, skillData, effectData or apCost. It keeps the move
    /// path so that RoleMovePathChange can apply effects cell by cell.
    /// </summary>
    public void InitSkill(Skill skill, CombatManager combatDelegate, int attack, CombatActionMoveVO action, BaseProcess baseDelegate = null) {
        this.skill = skill;
        this.combatDelegate = combatDelegate;
        this.attack = attack;
        this.attackRole = combatDelegate.GetRoleById(attack);
        this.effectTakers = new List<SkillEffData>();
        this.skillBuffs = new Dictionary<int, List<Dictionary<string, bool>>>();
        this.roleHitBackTitle = new Dictionary<int, ICoord>();
        this.baseDelegate = baseDelegate;
        _skillAnimationOver = false;
        // A non-null movePathEffects is what lets RoleMovePathChange act, so the target-based
        // overload leaves it untouched.
        movePathEffects = action.path;
        DoProcessMoveEffects(action.path);
    }

    /// <summary>
    /// 捕捉SpineAnimation动画回调事件
    /// </summary>
    /// <param name="eventName">事件名</param>
    /// <param name="roleId">事件动作者</param>
    /// <param name="param">其余参数</param>
    public override void FrameEventCallBack(string eventName, int roleId, object param = null) {
        // Events are matched by exact name in order, and any unmatched event falls through to
        // OnFrameEventOther.
        if (eventName.Equals(Constant.ROLE_ANIMATION_ATTACK_HURT)) {  // 技能效果--伤害
            OnAttackHurtEvent();
        } else if (eventName.Equals(Constant.ROLE_ANIMATION_ATTACK_EFFECT)) {   // 技能音效
            OnFrameEventAttackEffect();
            OnPlayAttackActionAnimationEffect(Constant.ATTACK_ANIMATION_TYPE_END);  // 技能音效同时触发角色攻击特效的结束特效播放
        } else if (eventName.Equals(Constant.ROLE_ANIMATION_ATTACK) || eventName.Equals(Constant.ROLE_ANIMATION_ATTACK_1) || eventName.Equals(Constant.ROLE_ANIMATION_SKILL)
            || eventName.Equals(Constant.ROLE_ANIMATION_SKILL_1) || eventName.Equals(Constant.ROLE_ANIMATION_SKILL_2) || eventName.Equals(Constant.ROLE_ANIMATION_SKILL_3)
            || eventName.Equals(Constant.ROLE_ANIMATION_FORM_CHANGE)) {// 技能演示动画播放完毕
            // Several animation-end names can arrive, but only the first one releases the
            // constructor's count and runs OnFrameEventAttackEnd.
            if(!_skillAnimationOver) {
                _skillAnimationOver = true;
                OnFrameEventAttackEnd();
                SetActionCount(-1, eventName + "播放完毕: " + roleId);
            }
        } else if (eventName.Equals(Constant.ROLE_ANIMATION_ATTACK_STRIKE)) {
            OnAttackStrikeEvent();
        } else if (eventName.Equals(Constant.ROLE_ANIMATION_HURT)) {        // 角色受击动画播放完毕
        } else if (eventName.Equals(Constant.ROLE_ANIMATION_DIE)) {         // 角色死亡动画播放完毕
            // If the caster dies before its animation ended, the constructor's count is released
            // here, and setting the flag stops a later animation-end event from releasing it
            // again.
            if (roleId == attack && !_skillAnimationOver) {     // 施法者死亡关闭技能
                _skillAnimationOver = true;
                SetActionCount(-1, "角色死亡技能动作未完成: " + roleId);
            }
            // Every death event removes one count, whoever died.
            SetActionCount(-1, "角色死亡: " + roleId);
        } else if (eventName.Equals(Constant.ROLE_ANIMATION_POINT)) {
            OnFrameEventPoint(param);
        } else if (eventName.Equals(Constant.ARROW_MOVE_END) || eventName.Equals(Constant.WAVE_MOVE_END)) {       // ArrowMove 移动结束
            PlayArrowEnd();
        } else if (eventName.Equals(Constant.ROLE_SKILL_MOVE_END)) {      // RoleMove 技能移动已经结束调用
            SkillMoveEnd();
        } else if (eventName.Equals(Constant.ROLE_MOVE_START)) {          // 角色移动开始移动
            RoleMoveStart(roleId, param);
        } else if (eventName.Equals(Constant.ROLE_MOVE_END)) {            // 角色移动结束
            RoleMoveEnd();
        } else if (eventName.Equals(Constant.LINE_EFFECT_REACH_TARGET)) { // line到达技能主目标
            OnLineEffectReachTarget(param);
        } else if (eventName.Equals(Constant.LINE_EFFECT_END)) {          // line到达目的地并结束播放
            OnLineEffectReachEnd(param);
        } else if(eventName.Equals(Constant.ROLE_MOVE_PATH_CHANGE)){      // 角色移动路线变化
            RoleMovePathChange(param as ICoord);
        } else if(eventName.Equals(Constant.ARROW_MOVE_PATH_CHANGE)){     // 弓箭移动路线变化
            ArrowMovePathChange(param as ICoord);
        } else if(eventName.Equals(Constant.WAVE_MOVE_PATH_CHANGE)){
            // The param is unboxed to int, so the sender must pass a boxed int path index.
            WaveMovePathChange((int)param);
        } else if (eventName.Equals(Constant.ROLE_SKILL_MOVE_TOPOINT_END)) {
            SkillMoveToPointEnd();
        } else if (eventName.Equals(Constant.BUFF_ATTACK_END) || eventName.Equals(Constant.BUFF_DEFENSE_END) || eventName.Equals(Constant.BUFF_SUMMON_END)) {
            OnBuffAnimationCallback(eventName, roleId, param);
        } else if (eventName.Equals(Constant.ROLE_ANIMATION_SUMMON)) {
            OnFrameSummonEnd(roleId);
        } else {
            OnFrameEventOther(eventName, roleId, param);
        }
    }

    public virtual void OnBuffAnimationCallback(string eventName, int roleId, object param = null) { 
    
    }

    /// <summary>
    /// 捕捉其余SpineAnimation动画回调事件
    /// </summary>
    /// <param name="eventName">事件名</param>
    /// <param name="roleId">事件动作者</param>
    /// <param name="param">其余参数</param>
    public override void FrameEventCallBackOther(string eventName, int roleId, object param = null) {
        // Only the hit-back event is handled on this channel, and all others are ignored.
        if (eventName.Equals(Constant.ROLE_HIT_BACK)) {     // 击飞事件              
            OnHitBackEnd(roleId);
        }
    }

    /// <summary>
    /// 技能移动结束调用
    /// </summary>
    public virtual void SkillMoveEnd() {
    }

    public virtual void SkillMoveToPointEnd() {
    
    }

    /// <summary>
    /// 技能结束回调
    /// </summary>
    public virtual void SkillEndAnimation() {
        // 站立
        if (!attackRole.isDiePlay) {
            // Stand is skipped while the death animation plays, so the death pose is not replaced.
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_STAND);
        }
    }

    public virtual void RoleMoveStart(int roleId, object param = null) { 
    
    }

    public virtual void RoleMoveEnd() { 
    
    }

    /// <summary>
    /// 其余动画事件回调
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="roleId"></param>
    /// <param name="param"></param>
    public virtual void OnFrameEventOther(string eventName, int roleId, object param = null){ 
    
    }

    /// <summary>
    /// line到达技能主目标
    /// </summary>
    public virtual void OnLineEffectReachTarget(object param = null) { 
    }

    public virtual void OnLineEffectReachEnd(object param = null) {
        // When a line effect finishes, any traps and summons still pending are placed, the same as
        // after an arrow lands or on the attack-effect frame.
        SkillSyncTrapPosition();
        SkillSyncSummonPosition();
    }

    public virtual void OnFrameEventAttackEffect() {
        // Subclasses that override this must call the base, or pending traps and summons will not
        // be placed at this frame.
        SkillSyncTrapPosition();
        SkillSyncSummonPosition();
    }
    /// <summary>
    /// 动画事件监听
    /// </summary>
    /// <param name="sPoint">监听点索引</param>
    public virtual void OnFrameEventPoint(object sPoint = null) {
    }

    /// <summary>
    /// 召唤出场动画播放完毕
    /// </summary>
    /// <param name="roleId"></param>
    public virtual void OnFrameSummonEnd(int roleId) {
        // Undoes the binding made in SkillSyncSummonPosition, shows the summoned role's bars, and
        // releases the count added there for it.
        combatDelegate.RemoveRoleBaseSkill(roleId, this);
        combatDelegate.SetHpApProgressVisible(roleId, HpApProgressState.VISIBLE);
        SetActionCount(-1, "召唤角色出场");
    }

    /// <summary>
    /// 抓取动画事件OnFrameEventPoint
    /// </summary>
    /// <param name="sPoint">监听点索引</param>
    public virtual void OnFrameEventPointGrasp(object sPoint = null) {
    }

    public virtual void PlayArrowEnd() {
        SkillSyncTrapPosition();
        SkillSyncSummonPosition();
    }

    /// <summary>
    /// 技能攻击动画播放完毕
    /// </summary>
    public virtual void OnFrameEventAttackEnd() {
        // The default end of the skill animation applies hurt at once to all takers (roleId 0) and
        // strike one frame later.
        OnSkillHurtEvent();
        DelayProcessSkillStrike();
    }

    public void UpdateRoleHpApProgress() {
    }

    /// <summary>
    /// 特效采集中间格子回调
    /// </summary>
    public virtual void EffectPassHexCell(int x, int y, bool isEnd) {
    }

    /// <summary>
    /// 特效摄像机定位到指定坐标播放完毕
    /// </summary>
    public virtual void EffectScheduleMoveEnd() {
    }

    /// <summary>
    /// 攻击帧事件--伤害
    /// </summary>
    /// <param name="roleId">为０表示技能目标，否则表示角色ID</param>
    public virtual void OnAttackHurtEvent(int roleId = 0) {
    }

    /// <summary>
    /// 攻击帧事件--打击
    /// </summary>
    /// <param name="roleId">为０表示技能目标，否则表示角色ID</param>
    public virtual void OnAttackStrikeEvent(int roleId = 0) { 
    }

    /// <summary>
    /// 召唤物到位
    /// </summary>
    public override void SetSummonPosition(int roleId, int x, int y) {
        // The summoned role is hidden and moved to the cell; SkillSyncSummonPosition makes it
        // visible again when the summon animation plays.
        combatDelegate.SetRoleVisible(roleId, false);
        combatDelegate.DeadRoleStatuWithFadeOut(x, y, 0.1f);
        combatDelegate.SyncRolePosition(roleId, x, y);
    }

    public virtual void SkillSyncTrapPosition() {
        foreach (SkillEffData data in this.effectTakers) {
            // The flag is cleared before showing, so each trap is placed only once even though
            // three different events call this method.
            if (data.isTrapOn) {
                data.isTrapOn = false;
                combatDelegate.ShowTrapWithSummon(data.takerId);
                var trap = combatDelegate.GetTrapById(data.takerId);
                if (trap.summonWay == TrapSummon.JUMP) {
                    // A jumping trap travels a two-point path from the skill target's current cell
                    // to the trap's cell, with speed 8 passed as-is.
                    ICoord startiCoord = new ICoord(targetRole.roleData.x, targetRole.roleData.y);
                    ICoord endiCoord = new ICoord(data.trapOnX, data.trapOnY);
                    List<ICoord> path = new List<ICoord>();
                    path.Add(startiCoord);
                    path.Add(endiCoord);
                    combatDelegate.SkillEffectTrapMove(data.takerId, path, 8f);
                }
                
            }
        }
    }

    public virtual void SkillSyncSummonPosition() {
        foreach (SkillEffData effData in this.effectTakers) {
            if (effData.isSummonOn) {
                effData.isSummonOn = false;
                // One count is added per summon and is released in OnFrameSummonEnd when that
                // role's summon animation event comes back.
                SetActionCount(1, "召唤物");
                // Binding this process to the summoned role is what routes its animation events,
                // including the summon end, to this skill.
                combatDelegate.SetRoleBaseSkill(effData.takerId, this);                                         // 绑定基础
                combatDelegate.DoPlayRoleAnimation(effData.takerId, Constant.ROLE_ANIMATION_SUMMON);
                Action func = () => {
                    combatDelegate.SetRoleVisible(effData.takerId, true);
                };
                // The role is made visible one frame after its summon animation is started, not in
                // the same frame.
                SuperTween.Instance.NextFrameCall(func);
            }
        }
    }

    /// <summary>
    /// 处理伤害效果
    /// </summary>
    /// <param name="roleId">被攻击方id 0 表示根据effectTakers 的信息播放</param>
    public virtual void OnSkillHurtEvent(int roleId = 0) {
        OnPlayHurtAction(roleId);
    }

    /// <summary>
    /// 播放受击动作和攻击位置动作
    /// </summary>
    public void OnPlayHurtAction(int roleId = 0) {
        // Hit effects of attackEffData are played with notHpTips set to true, so its queued names
        // play even while hp tips are still pending.
        OnPlayAttackActionAnimationEffectByRole(Constant.ATTACK_ANIMATION_TYPE_POINT, attackEffData, true);
        OnSkillHurtEffect(roleId);
    }

    /// <summary>
    /// 技能效果 -- 伤害
    /// </summary>
    /// <param name="roleId">0 表示根据effectTakers</param>
    public virtual void OnSkillHurtEffect(int roleId = 0) {
        foreach (SkillEffData data in this.effectTakers) {
            RoleObject defnder = combatDelegate.GetRoleById(data.takerId);
            // A specific taker matches if it still exists and stands on its recorded cell, or if
            // its recorded cell is (-1, -1). For example, a taker recorded at (3, 4) that was
            // knocked to (3, 5) does not match.
            bool flag = roleId == data.takerId && defnder != null
                && ((defnder.roleData.x == data.takerPosition.x && defnder.roleData.y == data.takerPosition.y)
                || (data.takerPosition.x == -1 && data.takerPosition.y == -1));
            // Here && binds tighter than ||, so the test is roleId 0, or a matched taker, or any
            // taker on the caster's own team.
            if (roleId == 0 || flag || defnder != null && defnder.roleData.teamType == attackRole.roleData.teamType) { // 伤害打击效果进行校验
                // Entries already marked isHurtProcess are skipped, so repeated hurt events do not
                // apply an entry twice.
                if (!data.isHurtProcess) {
                    ProcessEffectData(data);
                    // After processing, the entry's queued hit effects are played; they only play
                    // once its hpTipsArray is empty.
                    OnPlayAttackActionAnimationEffectByRole(Constant.ATTACK_ANIMATION_TYPE_POINT, data);
                }
            }            
        }
    }

    /// <summary>
    /// 技能效果 -- 被击方位置变化，hexCell到达类
    /// </summary>
    public virtual void RoleMovePathChange(ICoord iCoord) {
        // A null path means the skill was set up by the target-based InitSkill, where effects are
        // not tied to cells.
        if (this.movePathEffects == null) {
            return;
        }

        foreach (SkillEffData data in this.effectTakers) {
            // Each entry recorded at the reached cell is processed. For example, reaching (2, 6)
            // processes every unprocessed taker recorded at (2, 6).
            if (iCoord.x == data.takerPosition.x && iCoord.y == data.takerPosition.y && !data.isHurtProcess) {
                ProcessEffectData(data);
            }
        }
    }

    /// <summary>
    /// 技能效果 -- 技能弓箭类
    /// </summary>
    public virtual void ArrowMovePathChange(ICoord iCoord){
    
    }

    public virtual void WaveMovePathChange(int pathIndex) {
    }

    /// <summary>
    /// 技能效果 -- 打击
    /// </summary>
    /// <param name="roleId">事件动作者</param>
    public virtual void OnSkillStrikeEvent(int roleId = 0) {
        foreach (SkillEffData data in this.effectTakers) {
            RoleObject defnder = combatDelegate.GetRoleById(data.takerId);
            // Unlike the hurt check, there is no exemption for (-1, -1), so a taker must stand on
            // its recorded cell to match by id.
            bool flag = roleId == data.takerId && defnder != null && defnder.roleData.x == data.takerPosition.x && defnder.roleData.y == data.takerPosition.y;
            if (roleId == 0 || flag || defnder != null && defnder.roleData.teamType == attackRole.roleData.teamType) {     
                // 打击效果进行校验，校验玩家死亡之后将，将不在显示屏幕，点位瞬移将导致玩家出现在终点，将导致打击效果为触发
                if (!data.isStrikeProcess) {
                    // The flag is set before the calls, so each entry is struck once however many
                    // strike events arrive.
                    data.isStrikeProcess = true;
                    combatDelegate.SkillAttackStrike(data);
                    EffectOnHurtEvent(data);
                }
            }            
        }
    }

    /// <summary>
    /// 击飞动画完成
    /// </summary>
    /// <param name="roleId"></param>
    public virtual void OnHitBackEnd(int roleId) {
        RoleObject role = combatDelegate.GetRoleById(roleId);
        // The HP/AP bar is shown again only for survivors.
        if (!role.isDie) {
            combatDelegate.SetHpApProgressVisible(roleId, HpApProgressState.VISIBLE);
        }
        //处理死亡飞行抬起问题
        ICoord iCoord;
        // TryGetValue leaves iCoord null when no cell was stored for this role, so the correction
        // below is skipped.
        roleHitBackTitle.TryGetValue(roleId, out iCoord);
        if (iCoord != null) {
            // The role is placed on the stored cell and any dead role there fades over 1 second.
            combatDelegate.SetRoleICoord(roleId,iCoord.x,iCoord.y);
            combatDelegate.DeadRoleStatuWithFadeOut(iCoord.x, iCoord.y, 1f);
        }
        // Releases one count for this hit-back. This happens before the catch-up below, so if it
        // brings the count to zero, the skill end runs first.
        SetActionCount(-1, "击退结束" + roleId);

        // In debug mode, counts the entries not yet marked isHurtProcess before the catch-up.
        if (GameConstant.CombatDebug) {
            int count = 0;
            foreach (SkillEffData data in this.effectTakers) {
                if (!data.isHurtProcess) {
                    count++;
                }
            }
            Log.Debug("<color=green>检查是否还有未处理的EffectData : </color>", count);
        }

        // With roleId 0, every entry still pending is hurt and then struck.
        OnSkillHurtEffect();
        OnSkillStrikeEvent();
    }

    /// <summary>
    /// 延迟处理技能打击效果
    /// </summary>
    public void DelayProcessSkillStrike(int roleId = 0) {
        // The coroutine runs on APIGame, and the strike lands one frame after this call.
        APIGame.Instance().StartCoroutine(ProssSkillStrike(roleId));
    }

    /// <summary>
    /// 延迟处理技能打击效果点点
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    private IEnumerator ProssSkillStrike(int roleId = 0) {
        yield return null;
        OnSkillStrikeEvent(roleId);
    }

    /// <summary>
    /// 锁敌动作结束，调用场景的反走触发的技能走起
    /// </summary>
    public virtual void OnEscapeEvent(object param = null) { 
    
    }

    /// <summary>
    /// 创建弓箭打击特效
    /// </summary>
    public virtual void CreateArrow(string arrowName, int arrowType, float speed, float arrowAngle, int beginRoleId, int endRoleId, string beginPoint, string endPoint, bool isSkill = false, object sPoint = null) {
        // A by-point arrow has no projectile and calls PlayArrowEnd at once, so a caller's add and
        // release still balance.
        if (arrowType == Constant.FLY_ARROW_TYPE_BY_POINT) {
            PlayArrowEnd();
        } else if (arrowType == Constant.FLY_ARROW_TYPE_TO_BEZIER) {                      // 通过贝塞尔曲线移动
            // The Bezier and timed Bezier types make the same call; speed is passed through
            // unchanged.
            combatDelegate.CreateArrow(arrowName, attack, beginRoleId, endRoleId, speed, arrowAngle, beginPoint, endPoint, isSkill, this, attackRole.arrowShapeType);
        } else if (arrowType == Constant.FLY_ARROW_TYPE_TO_BEZIER_TIME) {                 // 通过贝塞尔曲线移动（动态速度根据时间）
            combatDelegate.CreateArrow(arrowName, attack,beginRoleId, endRoleId, speed, arrowAngle, beginPoint, endPoint, isSkill, this, attackRole.arrowShapeType);
        } else if (arrowType == Constant.FLY_ARROW_TYPE_TO_LINE) {
            // The line type ignores speed, arrowAngle and endRoleId, and uses a fixed 20 and the
            // skill's target instead.
            combatDelegate.CreateArrow(arrowName, attack, target, 20, beginPoint, endPoint, isSkill, this, attackRole.arrowShapeType);
        } else if (arrowType == Constant.FLY_ARROW_TYPE_TO_LIGHTING) {
            List<int> targetIds = new List<int>();
            targetIds.Add(target);
            float percentHeight = 1.0f;
            // sPoint sets the lightning height fraction, parsed with the invariant culture. For
            // example, "0.5" gives 0.5, while null or an empty string keeps 1.0.
            if (sPoint != null && !Convert.ToString(sPoint).Equals(string.Empty)) {
                percentHeight = Convert.ToSingle(sPoint, System.Globalization.CultureInfo.InvariantCulture);
            }
            combatDelegate.CreateLightning(attack, attack, targetIds, beginPoint, endPoint, percentHeight, this, EmissionBaseType.lighting);
        }
    }

    /// <summary>
    /// 创建弓箭打击特效
    /// </summary>
    public virtual void CreateArrow(string arrowName, int arrowType, float time, float delayTime, float arrowAngle, int beginRoleId, int endRoleId, string beginPoint, string endPoint, bool isSkill, object sPoint = null) {
        // Only the timed Bezier type is handled here; any other arrowType does nothing.
        if (arrowType == Constant.FLY_ARROW_TYPE_TO_BEZIER_TIME) {                 // 通过贝塞尔曲线移动（动态速度根据时间）
            combatDelegate.CreateArrow(arrowName, attack, beginRoleId, endRoleId, time, delayTime, arrowAngle, beginPoint, endPoint, isSkill, this, attackRole.arrowShapeType);
        }
    }

    /// <summary>
    /// 创建弓箭打击特效
    /// </summary>
    public virtual void CreateArrow(string arrowName, float speed, string beginPoint, float duration, bool isSkill = false, object sPoint = null) {
        // The path arrow always flies from the caster to the skill's target.
        combatDelegate.CreateArrowWithPath(arrowName, attack, target, speed, beginPoint, duration, isSkill, this, attackRole.arrowShapeType);
    }

    /// <summary>
    /// 技能动作完成
    /// </summary>
    public void SkillActionEnd() {
        // Buff changes and corpse and trap cleanup run before the owner is notified.
        SkillBuffChanges();
        CheckRemoveDieRole();

        // When this skill was triggered by another process, ending it releases one count on that
        // process instead of ending the turn.
        if (baseDelegate != null) {
            combatDelegate.RemoveRoleBaseSkill(attack, this);
            baseDelegate.SetActionCount(-1, "技能触发的技能完毕");
            baseDelegate = null;
        } else {
            // A top-level skill ends through the coroutine, one frame later.
            APIGame.Instance().StartCoroutine(OnAttackEnd());
        }
    }

    /// <summary>
    /// Waits one frame, then unbinds the caster and calls SkillEnd on the CombatManager.
    /// </summary>
    public IEnumerator OnAttackEnd() {
        yield return null;
        combatDelegate.RemoveRoleBaseSkill(attack, this);
        combatDelegate.SkillEnd();
    }

    /// <summary>
    /// 清除角色精灵
    /// </summary>
    public virtual void CheckRemoveDieRole() {
        foreach (SkillEffData data in this.effectTakers) {
            // A non-zero removeCorpse names a dead role to remove, and it is zeroed so the removal
            // happens only once.
            if (data.removeCorpse != 0) {
                combatDelegate.RemoveOneDieRole(data.removeCorpse);
                data.removeCorpse = 0;
            }
            // Traps still pending at the end are shown in place, without the jump move that
            // SkillSyncTrapPosition would add.
            if (data.isTrapOn) {
                combatDelegate.ShowTrapWithSummon(data.takerId);
                data.isTrapOn = false;
            }
        }
    }

    public override void SetActionCount(int count, string tmp = "未知") {
        // Logs when a release arrives while nothing is held; the addition below still runs.
        if (count < 0 && actionCount == 0) {
            Debug.LogError("技能计数出错----> " + skill.resource.script);
        }
        // Zero is a no-op, so it neither logs nor triggers the end.
        if (count != 0) {
            if (GameConstant.CombatDebug) {
                Log.Debug("<color=green>" + this.GetType().FullName + "</color><color=red>" + "Count: [" + actionCount + "] 调用点: [" + tmp + "] " + count + "</color>");
            }
            actionCount += count;
            // Reaching zero runs ClearSkill and then SkillActionEnd. For example, 1 for the
            // animation plus 2 for effects needs three releases.
            if (actionCount == 0) {
                ClearSkill();
                SkillActionEnd();
            }
        }
    }

    public virtual void ClearSkill() { 
    
    }


    #region SkillFunctionUtils

    /// <summary>
    /// 技能释放入口
    /// </summary>
    public virtual void OnPlay() {
    }

    /// <summary>
    /// 播放技能动画
    /// </summary>
    public virtual void PlaySkillAction() {
        // When skill.effects is 1 and the combat is in passive-effect mode, the passive cover
        // effect runs first, and its end handler calls DoPlaySkillAction.
        if (skill.effects == 1 && CombatUtil.IsPassiveEffect()) {
            // 技能传入 effects 1 上阵大招，被动大招需要调用不同的接口
            PassiveCoverBlackEffect();
        } else {
            DoPlaySkillAction();
        }
    }

    public virtual void DoPlaySkillAction() {
        //开始播放技能动画
        OnChangeApByCost();
        // AP is paid before the animation starts, so the bar already shows the cost when the skill
        // plays.
        combatDelegate.PlaySkillAnimation(attack, target, skillAnimationName, targetRole.needDirection);
        // Start effects play once per entry, because OnPlayAttackActionAnimationEffectByRole
        // clears each name after use.
        OnPlayAttackActionAnimationEffect(Constant.ATTACK_ANIMATION_TYPE_START);        // 遍历effectDatas 播放开始特效
        if (skill.effects != 0) {           // 为0表示大招，为1表示被动，被动不需要显示特效
            //氛围UI
            if (!CombatUtil.IsPassiveEffect() || skill.effects == 2) {
                combatDelegate.PassiveSkillsText(skill, attack);
            }
        }
    }

    /// <summary>
    /// 角色技能相关--播放攻击动作，（起手-》结束，起手-》结束特效播放等）
    /// </summary>
    public void OnPlayAttackActionAnimationEffect(int animationType) {
        // Runs the given phase for every taker in effectTakers.
        foreach (SkillEffData data in this.effectTakers) {
            OnPlayAttackActionAnimationEffectByRole(animationType, data);
        }
    }

    /// <summary>
    /// 播放效果数据角色
    /// </summary>
    /// <param name="animationType">animation type.</param>
    /// <param name="effData">Eff data.</param>
    public void OnPlayAttackActionAnimationEffectByRole(int animationType, SkillEffData effData, bool notHpTips = false) {
        if (effData == null) {
            return;
        }
        string effName;
		// The end effect plays once and its name is then cleared, so a later call does nothing for
		// this entry.
		if (animationType == Constant.ATTACK_ANIMATION_TYPE_END && effData.eEffectName != null) {       //攻击结束
			effName = effData.eEffectName;
            Resource res = DataHelper.GetResource(effName);
            CreateAttackSfxByTarget(res.animation, effData);
            effData.eEffectName = null;
		} else if (animationType == Constant.ATTACK_ANIMATION_TYPE_START && effData.sEffectName != null) {    // 攻击开始
			effName = effData.sEffectName;
            Resource res = DataHelper.GetResource(effName);
            CreateAttackSfxByTarget(res.animation, effData);
            effData.sEffectName = null;
		} else if (animationType == Constant.ATTACK_ANIMATION_TYPE_POINT && effData.hEffectName.Count != 0){     // 攻击命中特效    
            // Hit effects drain in order only while hpTipsArray is empty, or when notHpTips is
            // true. For example, with two names queued and one tip pending, nothing plays until a
            // later call.
            while (effData.hEffectName.Count != 0 && (effData.hpTipsArray.Count <= 0 || notHpTips)) { // 打击文字如果有的还没处理之前不处理
                effName = effData.hEffectName[0];
                effData.hEffectName.RemoveAt(0);
                Resource res = DataHelper.GetResource(effName);
                CreateAttackSfxByTarget(res.animation, effData);
            }
        }
		OnPlaySupplementaryEffect(animationType);
    }

    public void OnPlaySupplementaryEffect(int animationType) { 
    
    }

    /// <summary>
    /// 播放特效动作
    /// </summary>
    /// <param name="sfxName">动画名称</param>
    /// <param name="noPlayHurt">true使用技能默认动作false技能某个较色使用状态动作</param>
    public void CreateAttackSfx(string sfxName, bool noPlayHurt = false) {
        foreach (SkillEffData data in this.effectTakers) {
            // The caster's own entries never get a hit effect from here.
            if (data.takerId != attack) {
                RoleObject defender = combatDelegate.GetRoleById(data.takerId);
                // Only takers still on their recorded cell get the effect.
                bool flag = defender != null && defender.roleData.x == data.takerPosition.x && defender.roleData.y == data.takerPosition.y;
                if (flag) {
                    //创建特效
                    if (!noPlayHurt) {
                        // One count is held per effect, and OnEffectEndEvent releases it. Passing
                        // noPlayHurt true plays the effect without holding.
                        SetActionCount(1, "角色创建打击特效--> :" + data.takerId);
                    }
                    CreateAttackSfxByTarget(sfxName, data);
                }
            }
        }
    }

    /// <summary>
    /// 根据目标播放相应特效包含miss特效没有受击反馈
    /// </summary>
    public virtual void CreateAttackSfxByTarget(string sfxName, SkillEffData effData) {
        // On a miss, no effect is played. The flag is cleared, one count is released, and hurt and
        // strike are applied to that taker directly.
        if (effData.miss) {
            effData.miss = false;
            // This release matches the count that CreateAttackSfx adds before calling here.
            SetActionCount(-1, "攻击 miss 不播放攻击特效");
            OnSkillHurtEvent(effData.takerId);
            OnSkillStrikeEvent(effData.takerId);
        } else {
            CreateNotMissAttackSfxByTarget(sfxName, effData.takerId);
        }
    }

    /// <summary>
    /// 播放sfx特效不包含miss
    /// </summary>
    public void CreateNotMissAttackSfxByTarget(string sfxName, int takerId) {
        // The effect is created with this process as its owner, passing the taker's id.
        combatDelegate.CreateSkillEffect(sfxName, takerId, this);
    }

    /// <summary>
    /// 播放受击
    /// </summary>
    /// <param name="roleId">受击方Rore Id</param>
    public override void OnEffectHurtEvent(int roleId = 0) {
        // An effect's hurt event is applied to the taker id it reports.
        this.OnSkillHurtEvent(roleId);
    }

    /// <summary>
    /// 播放打击
    /// </summary>
    /// <param name="roleId">受击方Rore Id</param>
    public override void OnEffectStrikeEvent(int roleId = 0) {
        // An effect's strike event is applied to the taker id it reports.
        this.OnSkillStrikeEvent(roleId);
    }

    /// <summary>
    /// 特效播放完毕
    /// </summary>
    /// <param name="roleId">受击方Rore Id</param>
    public override void OnEffectEndEvent(int roleId = 0) {
        // This is the release that matches a count added when an effect was spawned.
        this.SetActionCount(-1, "特效播放完毕");
    }

    /// <summary>
    /// 加载ＡＰ消耗
    /// </summary>
    public void OnChangeApByCost() {
        if (apCost != 0) {
            // AP is set from maxAp rather than reduced from the current value. For example, maxAp
            // 10 and apCost 4 give 6, whatever the AP was before.
            attackRole.roleData.ap = attackRole.roleData.maxAp - apCost;
            combatDelegate.SyncApProcess(attack, attackRole.roleData.ap, attackRole.roleData.maxAp);
            combatDelegate.SyncSerialElementAp(attack);
        }
    }

    /// <summary>
    /// The prototype is looked up in all four tables. Monster wins, then shapeshift mercenary, then
    /// mercenary, then monster template, and the object stays null if none match.
    /// </summary>
    public override void CoverBlackEffect() {
        object cpmsObject = null;
        CombatRoleData crd = attackRole.roleData;
        Monster initMonster = DataHelper.GetMonster(crd.prototypeId);
        Mercenary initMercenary = DataHelper.GetMercenary(crd.prototypeId);
        Mercenary initMercenaryS = DataHelper.GetMercenaryShapeshift(crd.prototypeId);
        MonsterTemplate initMonsterTemp = DataHelper.GetMonsterTemplate(crd.prototypeId);
        if (initMonster != null) {
            cpmsObject = initMonster;
        } else if (initMercenaryS != null) {
            cpmsObject = initMercenaryS;
        } else if (initMercenary != null) {
            cpmsObject = initMercenary;
        } else if (initMonsterTemp != null) {
            cpmsObject = initMonsterTemp;
        }
        // The CombatManager gets this process, and CoverBlackEffectEnd then continues into
        // DoPlaySkillAction.
        combatDelegate.BigSkillEffect(attack, skill, cpmsObject, this);
    }

    public override void CoverBlackEffectEnd() {
        // Subclasses overriding this must call the base, or the skill animation never starts.
        DoPlaySkillAction();
    }

    /// <summary>
    /// Uses the same lookup order as CoverBlackEffect, but hands the object to PassiveSkillEffect.
    /// </summary>
    public override void PassiveCoverBlackEffect() {
        object cpmsObject = null;
        CombatRoleData crd = attackRole.roleData;
        Monster initMonster = DataHelper.GetMonster(crd.prototypeId);
        Mercenary initMercenary = DataHelper.GetMercenary(crd.prototypeId);
        Mercenary initMercenaryS = DataHelper.GetMercenaryShapeshift(crd.prototypeId);
        MonsterTemplate initMonsterTemp = DataHelper.GetMonsterTemplate(crd.prototypeId);
        if (initMonster != null) {
            cpmsObject = initMonster;
        } else if (initMercenaryS != null) {
            cpmsObject = initMercenaryS;
        } else if (initMercenary != null) {
            cpmsObject = initMercenary;
        } else if (initMonsterTemp != null) {
            cpmsObject = initMonsterTemp;
        }
        combatDelegate.PassiveSkillEffect(attack, skill, cpmsObject, this);
    }

    public override void PassiveCoverBlackEffectEnd() {
        // The passive path joins the same DoPlaySkillAction as the normal path.
        DoPlaySkillAction();
    }

    #endregion
}
