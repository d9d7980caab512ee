/*
 * Plays the effects of a trap firing and then hands control back. InitEffectTrap stores the
 * manager, the trap id in attack, the trap object and an optional parent process, and parses
 * action.effects. PlayEffect shows the trap, plays its effect animation and spawns the queued
 * effects for each taker. It then calls FrameEventCallBack with the attack event itself, which
 * plays the trap asset, hurt tips and strikes and lowers actionCount from 1 to 0. TrapActionEnd
 * then drops the trap's link to this process, removes traps flagged for removal, and either lowers
 * the parent's count or, with no parent, calls DoAction after 0.5 seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TrapProcess : BaseProcess
{
    /// <summary>
    /// Choose which effect name OnPlayAttackActionAnimationEffectByRole plays: the hEffectName
    /// list, sEffectName or eEffectName.
    /// </summary>
    private const int HitTypeSkill = 1;
    private const int HitTypeBuffer = 2;
    private const int HitTypeBoth = 3;

    /// <summary>
    /// Parent process whose count is lowered when this trap finishes; when it is null, the trap
    /// ends the combat step itself through DoAction.
    /// </summary>
    public BaseProcess baseProcessDelegate;
    /// <summary>
    /// Starts at 1, and the attack event in FrameEventCallBack takes it to 0.
    /// </summary>
    public int actionCount = 1;

    public TrapProcess()
    {
    }

    public void InitEffectTrap(CombatManager combatDelegate, int attack, CombatActionTrapVO action, BaseProcess baseProcessDelegate = null)
    {
        this.combatDelegate = combatDelegate;
        this.attack = attack;
        this.attackTrap = combatDelegate.GetTrapById(attack);

        this.baseProcessDelegate = baseProcessDelegate;

        this.effectTakers = new List<SkillEffData>();
        this.skillBuffs = new Dictionary<int, List<Dictionary<string, bool>>>();
        this.roleHitBackTitle = new Dictionary<int, ICoord>();
        this.effectData = action.effects;
        DoProcessEffects();
        DoProcessBuffs();
    }

    public virtual void PlayEffect()
    {
        // A trap removed before it fires ends at once, without showing anything and without
        // changing actionCount.
        if (attackTrap == null)
        {
            Log.Debug(new object[] { "陷阱被移除了" });
            TrapActionEnd();
            return;
        }
        this.combatDelegate.SetTrapVisible(attack, true);
        this.combatDelegate.DoPlayRoleAnimation(attack, attackTrap.trapEffectAnimation);
        //当无幀时，直接播放，有幀时在幀動作上播放
        this.OnPlayAttackActionAnimationEffect(HitTypeSkill);
        // These run before OnSkillHurtEvent takes HP tips, so hEffectName entries of takers that
        // still hold tips are not played here.
        this.OnPlayAttackActionAnimationEffect(HitTypeBuffer);
        this.OnPlayAttackActionAnimationEffect(HitTypeBoth);

        // The attack event is raised directly rather than from an animation frame, so everything
        // it triggers runs inside PlayEffect.
        FrameEventCallBack(Constant.ROLE_ANIMATION_ATTACK, attack);
    }

    /// <summary>
    /// OnCompleteEvent
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="roleId"></param>
    /// <param name="param"></param>
    public override void FrameEventCallBack(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.ROLE_ANIMATION_ATTACK))
        {
            OnFrameEventAttackEffect();
            OnSkillHurtEvent();

            this.OnSkillStrikeEvent();

            // Lowers the count from 1 to 0, which ends the trap unless other units were added.
            SetActionCount(-1, "陷阱ATTACK播放完毕: " + roleId);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_ATTACK_EFFECT))
        {
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_DIE))
        {
            // Each death event also removes one unit.
            SetActionCount(-1, "角色死亡: "+roleId);
        }
    }

    /// <summary>
    /// Looks the trap up again by id and creates its asset effect once per taker, at that taker;
    /// nothing is created when the asset name is null or empty.
    /// </summary>
    public void OnFrameEventAttackEffect()
    {
        
        //播放该动作的幀播放特效
        var trapObject = this.combatDelegate.GetTrapById(attack);
        foreach (SkillEffData data in effectTakers)
        {
            if (!String.IsNullOrEmpty(trapObject.trapEffectAssert))
                combatDelegate.CreateSkillEffect(trapObject.trapEffectAssert, data.takerId, this);
        }
    }

    /// <summary>
    /// Empty overrides, so effects created with this process as owner trigger nothing here.
    /// </summary>
    public override void OnEffectHurtEvent(int roleId = 0)
    {
    }

    public override void OnEffectStrikeEvent(int roleId = 0)
    {
        
    }

    public override void OnEffectEndEvent(int roleId = 0)
    {
    }

    /// <summary>
    /// There is no once-only flag here, unlike the strike pass, so each call takes one more HP tip
    /// for each matching taker. Only roleId 0 or the taker's own id matches.
    /// </summary>
    public void OnSkillHurtEvent(int roleId = 0)
    {
        foreach (SkillEffData data in effectTakers)
        {
            if (roleId == 0 || roleId == data.takerId)
            {
                SkillTip tip = null;
                if (data.hpTipsArray.Count > 0)
                {
                    tip = data.hpTipsArray[0];
                    data.hpTipsArray.RemoveAt(0);
                }
                if (tip != null)
                {
                    combatDelegate.PlayHurtAndShowHPTip(data.takerId, tip);
                }
                if (data.skillOnHurt != null)
                {
                    SkillOnHurt(data.skillOnHurt);
                    data.skillOnHurt = null;
                }
                if (data.buffOnHurt != null)
                {
                    BuffOnHurt(data.buffOnHurt);
                    data.buffOnHurt = null;
                }
            }
        }
    }

    /// <summary>
    /// BOSS登场处理时，需要播放BOSS出场的ICON提示和动作效果,然后调用此处,直接播放BUFF生效
    /// </summary>
    public virtual void OnSkillStrikeEvent(int roleId = 0)
    {
        // Each matching taker is struck once, guarded by isStrikeProcess, and any forced move is
        // applied and cleared before the strike.
        foreach (var data in effectTakers)
        {
            if (roleId == 0 || roleId == data.takerId || !data.skillTaker)
            {
                if (!data.isStrikeProcess)
                {
                    // innerDash技能用此处做位置偏移
                    if (data.forceMove)
                    {
                        // Plays a 0.2 hit-back to the target cell, then sets the grid coordinate
                        // and resets the move data so it is not repeated.
                        List<ICoord> path = new List<ICoord>();
                        path.Add(new ICoord(data.moveToX, data.moveToY));
                        combatDelegate.SkillHitBack(data.takerId, path.ToArray(), 0.2f);

                        combatDelegate.SetRoleICoord(data.takerId, data.moveToX, data.moveToY);

                        data.forceMove = false;
                        data.moveToX = 0;
                        data.moveToY = 0;
                    }

                    data.isStrikeProcess = true;
                    var roleObject = combatDelegate.GetRoleById(data.takerId);
                    if (roleObject != null)
                        combatDelegate.SkillAttackStrike(data);
                }
            }
        }
    }

    public override void SetActionCount(int count, string tmp = "未知")
    {
        // Zero changes are ignored, and the end runs only when the count lands exactly on zero.
        if(count != 0)
        {
            if (GameConstant.CombatDebug)
            {
                Log.Debug(new object[] { "<color=green>" + this.GetType().FullName + "</color><color=red>Count: [" + actionCount + "] 调用点: [" + tmp + "] " + count + "</color>" });
            }
            this.actionCount = this.actionCount + count;
            if (this.actionCount == 0)
            {
                this.TrapActionEnd();
            }
        }
        
    }

    /// <summary>
    /// takerId is used as a trap id here. The trap is dropped from the manager and the scene if it
    /// still exists, and the flag is cleared either way, so a second call does nothing.
    /// </summary>
    public void CheckTrapRemove()
    {
        foreach (var data in effectTakers)
        {
			
			if (data.removeTrap) {
				
				TrapObject trapObj = combatDelegate.GetTrapById (data.takerId);
				if(trapObj != null)
				{
					
					this.combatDelegate.RemoveTrapById (data.takerId);
					this.combatDelegate.RemoveTrapFromScene (data.takerId);
				}
				data.removeTrap = false;
			}
        }
    }

    public void TrapActionEnd()
    {
        // From here on the trap no longer points at this process.
        if (attackTrap != null) {
            attackTrap.trapProcess = null;
        }
        CheckTrapRemove();
        // With a parent, one unit of the parent's count is released and the parent decides what
        // comes next.
        if (baseProcessDelegate != null)
        {
            baseProcessDelegate.SetActionCount(-1, "陷阱效果处理完毕");
        }
        else
        {
            //播放完该阶段文案时，停留约1s显示跳转下一阶段
            APIGame.Instance().StartCoroutine(OnAttackEnd());
        }
    }

    public IEnumerator OnAttackEnd()
    {
        // Waits 0.5 seconds before the next combat action.
        yield return new WaitForSeconds(0.5f);
        this.combatDelegate.DoAction("陷阱效果处理完毕");
    }

    public void OnPlayAttackActionAnimationEffect(int animationType)
    {
        foreach (var effData in this.effectTakers)
        {
            OnPlayAttackActionAnimationEffectByRole(animationType, effData);
        }
    }

    /// <summary>
    /// 播放玩家特效的示例方法
    /// </summary>
    public void OnPlayAttackActionAnimationEffectByRole(int animationType, SkillEffData effData, bool notHpTips = false)
    {
        if (effData == null)
        {
            return;
        }

        string resourceId;
        Resource resource;

        // Only one branch runs per call, chosen by animationType; eEffectName and sEffectName are
        // set to null after use so each plays once.
        if (animationType == HitTypeBoth && effData.eEffectName != null)
        {
            resourceId = effData.eEffectName;
            resource = DataHelper.GetResource(resourceId);
            this.combatDelegate.CreateSkillEffect(resource.animation, effData.takerId, this);
            effData.eEffectName = null;
        }
        else if (animationType == HitTypeBuffer && effData.sEffectName != null)
        {
            resourceId = effData.sEffectName;
            resource = DataHelper.GetResource(resourceId);
            this.combatDelegate.CreateSkillEffect(resource.animation, effData.takerId, this);

            effData.sEffectName = null;
        }
        else if (animationType == HitTypeSkill && effData.hEffectName.Count > 0)
        {
            // Takes hEffectName entries front to back while the taker has no HP tips left, or
            // always when notHpTips is true. Example: names [a, b] with no tips plays both; with
            // one tip queued it plays neither and leaves the list as it is.
            while (effData.hEffectName.Count > 0 && (effData.hpTipsArray.Count <= 0 || notHpTips))
            {
                resourceId = effData.hEffectName[0];
                effData.hEffectName.RemoveAt(0);
                resource = DataHelper.GetResource(resourceId);
                combatDelegate.CreateSkillEffect(resource.animation, effData.takerId, this);
            }
        }
    }
}
