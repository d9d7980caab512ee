/*
 * Plays the effects of a summon action and tracks the summoned roles until they have all appeared.
 * InitEffectReserve binds the combat manager, resets the effect, buff and hit-back containers, and
 * parses action.effects through DoProcessEffects and DoProcessBuffs. Each SetSummonReservePosition
 * or SetSummonPosition call raises actionCount by one and hands this process to the manager. Each
 * SummonRoleEffectEnd or death frame event lowers it. When it falls back to zero, ReserveActionEnd
 * shows flagged traps and calls DoAction to continue combat, while PlayEffect applies buff changes
 * and hurt tips at once and strikes one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 8. 预备队员参战
/// </summary>
public class ReserveProcess : BaseProcess
{
    
    /// <summary>
    /// Starts at 0, so the end is reached only after at least one increment and a matching
    /// decrement.
    /// </summary>
    public int actionCount;

    public ReserveProcess()
    {
        
    }

    /// <summary>
    /// ！该方法应该为预备队员登场技能所用，原为boss登场技能
    /// 初始化Buff后，处理动画阶段，播放动画、实例化预置、在新的坐标上显示动画。
    /// </summary>
    /// <param name="action"></param>
    public void InitEffectReserve(CombatManager combatDelegate, CombatActionSummonReserveVO action)
    {
        this.combatDelegate = combatDelegate;
        // New containers on each call, so state from an earlier action does not carry into this
        // one.
        this.effectTakers = new List<SkillEffData>();
        this.skillBuffs = new Dictionary<int, List<Dictionary<string, bool>>>();
        this.roleHitBackTitle = new Dictionary<int, ICoord>();
        this.effectData = action.effects;
        DoProcessEffects();
        DoProcessBuffs();
    }

    /// <summary>
    /// 预备队员登场需要算为一个动作
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public override void SetSummonReservePosition(int roleId, int x, int y)
    {
        // Runs the dead-role fade-out at the target cell, syncs the role to that cell, counts the
        // role, and asks the manager to show it with this process as the callback.
        this.combatDelegate.DeadRoleStatuWithFadeOut(x, y, 1);
        this.combatDelegate.SyncRolePosition(roleId, x, y);
        SetActionCount(1,"召唤预备队员"+roleId);
        combatDelegate.ShowSummonReserveRoleOnCombat(roleId, this);
    }

    public override void SetSummonPosition(int roleId, int x, int y)
    {
        this.combatDelegate.DeadRoleStatuWithFadeOut(x, y, 1);
        this.combatDelegate.SyncRolePosition(roleId, x, y);
        SetActionCount(1, "召唤小怪" + roleId);
        combatDelegate.ShowSummonRoleOnCombat(roleId, this);
    }

    public void PlayEffect()
    {
        // Buff changes and hurt tips run now, and strikes wait one frame through
        // DelayProcessSkillStrike.
        this.SkillBuffChanges();
        this.OnSkillHurtEvent();

        this.DelayProcessSkillStrike();
    }

    /// <summary>
    /// BOSS登场处理暂时不存在拖尾
    /// </summary>
    /// <param name="roleId"></param>
    public override void SummonRoleEffectEnd(int roleId)
    {
        SetActionCount(-1, "召唤角色完毕" + roleId);
    }

    /// <summary>
    /// roleId 0 selects every taker, and entries that are not skill takers always match.
    /// isHurtProcess makes each taker's hurt run once, and only the first queued HP tip is shown in
    /// that run. The on-hurt skill, buff and trap hooks are set to null after firing so they cannot
    /// fire twice.
    /// </summary>
    public virtual void OnSkillHurtEvent(int roleId = 0)
    {
        foreach (SkillEffData data in effectTakers)
		{
            Log.Debug(new object[]{ "<color=green>" + GetType().FullName + "</color>Boss出场EffectData处理: " + data.takerId});
            if (roleId == 0 || roleId == data.takerId || !data.skillTaker)
            {
                if (!data.isHurtProcess)
                {
                    data.isHurtProcess = true;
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
                    if (data.trapOnHurt != null)
                    {
                        TrapOnHurt(data.trapOnHurt);
                        data.trapOnHurt = null;
                    }
                }
            }
        }
	}

    /// <summary>
    /// BOSS登场处理时，需要播放BOSS出场的ICON提示和动作效果,然后调用此处
    /// </summary>
    public virtual void OnSkillStrikeEvent(int roleId = 0)
    {
        // Uses the same matching as OnSkillHurtEvent, with isStrikeProcess as the once-only flag.
        foreach (var data in effectTakers)
        {
            if (roleId == 0 || roleId == data.takerId || !data.skillTaker)
            {
                if (!data.isStrikeProcess)
                {
                    // innerDash技能用此处做位置偏移
                    if (data.forceMove)
                    {
                        // A forced move plays a 0.2 hit-back along a one-point path, then sets the
                        // grid coordinate and clears the move data so a later pass does not repeat
                        // it.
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
                    // A taker whose role is gone is still marked as struck but gets no strike.
                    if (roleObject != null)
                        combatDelegate.SkillAttackStrike(data);
                }
            }
        }
    }

    /// <summary>
    /// 缓冲播放，防止动画快于hp加载导致动画提示改变,延迟至该动作处理完毕
    /// </summary>
    public void DelayProcessSkillStrike(int roleId = 0)
    {
        APIGame.Instance().StartCoroutine(ProssSkillStrike(roleId));
    }

    /// <summary>
    /// yield return null resumes the coroutine on the next frame, which gives the one-frame delay;
    /// APIGame's instance runs the coroutine.
    /// </summary>
    private IEnumerator ProssSkillStrike(int roleId = 0)
    {
        yield return null;
        OnSkillStrikeEvent(roleId);
    }


    public override void SetActionCount(int count, string tmp = "未知")
    {
        // A zero change is ignored and not logged, and the end runs only when the count lands
        // exactly on zero.
        if(count != 0)
        {
            Log.Debug(new object[] { "<color=green>" + this.GetType().FullName + "</color><color=red>Count: [" + actionCount + "] 调用点: [" + tmp + "] " + count + "</color>" });
            this.actionCount = this.actionCount + count;
            if (this.actionCount == 0)
            {
                this.ReserveActionEnd();
            }
        }
        
    }

    /// <summary>
    /// 对应每个角色的JUMPTRAP补充为initTraps刷新出场 
    /// </summary>
    public void ReserveActionEnd()
    {
        // Traps are shown before DoAction, so they are visible when the next combat action starts.
        SysnTrapPosition();
        this.combatDelegate.DoAction("召唤角色处理完毕");
    }

    public void SysnTrapPosition()
    {
        // For each taker flagged isTrapOn, the trap is shown and its summon animation played; the
        // flag itself stays set.
        foreach (var data in effectTakers)
        {
            if (data.isTrapOn)
            {
                combatDelegate.SetTrapVisible(data.takerId, true);
				combatDelegate.DoPlayRoleAnimation(data.takerId, Constant.ROLE_ANIMATION_SUMMON);
            }
        }
    }

    public override void FrameEventCallBack(string eventName, int roleId, object param = null)
    {
        // Only the death animation is handled here, and each one removes one pending unit.
        if (eventName.Equals(Constant.ROLE_ANIMATION_DIE))
        {
            SetActionCount(-1,"角色死亡: "+roleId);
        }
    }
}
