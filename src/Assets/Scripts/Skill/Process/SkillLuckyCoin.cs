/*
 * Runs a self-revive gamble. The action count starts at 2 and gets one more when the attacker is
 * alive, so an alive attacker needs three decrements to finish. Those come from the SKILL_1 end,
 * the SKILL_2 revive end and the death events. The attack-effect frame runs hurt and strike for id
 * 0. The hurt then shows either a fail effect on a dead attacker or the SKILL_2 animation on a
 * living one.
 */
using UnityEngine;


/// <summary>
/// 幸运硬币 哥布林赌徒技能
/// </summary>
public class SkillLuckyCoin : SkillProcess
{
    public SkillLuckyCoin()
    {
        actionCount = 2;
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        if (!attackRole.isDie)
        {
            SetActionCount(1, "需要角色复活动作");
        }
        PlaySkillAction();
    }

    public override void DoPlaySkillAction()
    {
        // Stone buffs are removed and the HP/AP bar is hidden before the base plays the action.
        combatDelegate.RemoveAllStoneBuff(attack);
        combatDelegate.SetHpApProgressVisible(attack, HpApProgressState.INVISIBLE);
        base.DoPlaySkillAction();
    }

    /// <summary>
	/// 动画回调 eventName 事件名 roleId 动画角色id param 附加参数
	/// </summary>
	public override void FrameEventCallBack(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_1))
        {
            if (!_skillAnimationOver)
            {
                _skillAnimationOver = true;
                OnFrameEventAttackEnd();
               SetActionCount(-1, eventName + "播放完毕: " + roleId);
            }
            // This runs on every SKILL_1 end, even after the guard has already closed the skill.
            OnPlayAttackActionAnimationEffect(3);

        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_DIE))
        {
            // If the attacker dies before its skill animation closed, the decrement that SKILL_1's
            // end would have made is also taken here.
            if (roleId == attack && !_skillAnimationOver)
            {
                SetActionCount(-1, "角色死亡技能动作未完成: " + roleId);
            }
             SetActionCount(-1, "角色死亡: " + roleId);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_2))
        {
            SetActionCount(-1, "角色复活动作over" + roleId);

        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_ATTACK_EFFECT))
        {
            OnFrameEventAttackEffect();
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SUMMON))
        {
            OnFrameSummonEnd(roleId);
        }
    }

    /// <summary>
    /// 帧动画元件回调接口
    /// </summary>
    public virtual void OnFrameEventAttackEffect()
    {
        OnSkillHurtEvent(0);
        OnSkillStrikeEvent(0);
    }

    public override void OnEffectHurtEvent(int roleId = 0)
    {
        base.OnEffectHurtEvent(roleId);

        // A dead attacker gets the fail effect on itself. A living one plays SKILL_2.
        if (attackRole.isDie)
        {
            CreateNotMissAttackSfxByTarget("goblingamer_lucky_coin_fail", attack);
        }
        else
        {
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_2, null);
        }
    }
}
