/*
 * Runs a dash skill as an animation chain after the screen darkens. When the prepare animation
 * ends, skill_start plays and the attacker moves to the target's bottom_center_point at double
 * rSpeed. On arrival it faces the target and plays skill_end. That event's end pushes the takers
 * and plays skill_over, whose end returns the role to standing and closes the skill. Per-taker
 * HitBack is empty, so all knockbacks go through LastHitBack.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 吻之恶狼技能
/// </summary>
public class SkillKissOfWolf : SkillProcess
{
    const string ROLE_ANIMATION_SKILL_PREPARE = "skill_prepare";
	const string ROLE_ANIMATION_SKILL_START = "skill_start";
    const string ROLE_ANIMATION_SKILL_END = "skill_end";
    const string ROLE_ANIMATION_SKILL_OVER = "skill_over";
    public SkillKissOfWolf()
    {
        hitBackDuration = 0.233f;
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_PREPARE;
    }
    public override void OnPlay()
    {
        CoverBlackEffect();
    }

    public override void SkillMoveToPointEnd()
    {
       // Uses the target's current tile, so the attacker faces it after moving.
       combatDelegate.SetRoleDirection(attack, new ICoord(targetRole.roleData.x, targetRole.roleData.y));
       combatDelegate.DoPlayRoleAnimation(attack, ROLE_ANIMATION_SKILL_END, this);
    }

    public override void OnFrameEventOther(string eventName, int roleId, object param = null)
    {
        // This compares with the class's own prepare name, while the constructor starts
        // Constant.ROLE_ANIMATION_SKILL_PREPARE.
        if (ROLE_ANIMATION_SKILL_PREPARE.Equals(eventName))
        {
            combatDelegate.DoPlayRoleAnimation(attack, ROLE_ANIMATION_SKILL_START, this);
            combatDelegate.SkillEffectRoleMoveToPoint(attack, target, "bottom_center_point", attackRole.rSpeed * 2);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_END))
        {
            // Pushes are applied only after the ending animation, not at hit time.
            LastHitBack();
            combatDelegate.DoPlayRoleAnimation(attack, ROLE_ANIMATION_SKILL_OVER, this);
        }
        else if (ROLE_ANIMATION_SKILL_OVER.Equals(eventName))
        {
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_STAND, null);
            // The guard makes closing the skill and lowering the count happen at most once.
            if (!_skillAnimationOver)
            {
                _skillAnimationOver = true;
                OnFrameEventAttackEnd();
                SetActionCount(-1, eventName + "播放完毕: " + roleId);
            }
        }
    }

    private void LastHitBack()
    {
        foreach (SkillEffData eff in effectTakers)
        {
            if (eff.forceMove)
            {
                // The action count is raised once for each pushed taker.
                SetActionCount(1, "击退");
                List<ICoord> position = new List<ICoord>();
                position.Add(new ICoord(eff.moveToX, eff.moveToY));
                roleHitBackTitle.Add(eff.takerId, new ICoord(eff.moveToX, eff.moveToY));
                combatDelegate.SkillHitBack(eff.takerId, position.ToArray(), hitBackDuration, this);
                // The taker's position is moved to the destination and forceMove is cleared, so
                // later calls skip it.
                eff.takerPosition.x = eff.moveToX;
                eff.takerPosition.y = eff.moveToY;
                eff.forceMove = false;
                eff.moveToX = 0;
                eff.moveToY = 0;
            }
        }
    }

    /// <summary>
    /// Empty, so knockbacks wait for LastHitBack.
    /// </summary>
    public override void HitBack(SkillEffData effData) { }

     /// <summary>
     /// 帧动画元件回调接口
     /// 类型  攻击特效
     /// </summary>
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);
    }

}
