/*
 * Runs a leap attack as a chain of animations, each started by the end event of the one before.
 * First attack_prepare plays. Then attack_start plays while the attacker moves to the target at
 * double rSpeed. On arrival attack_end plays, and after it attack_over, which returns the role to
 * standing and closes the skill. Per-taker HitBack is disabled, so all knockbacks run together in
 * LastHitBack after the landing animation.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 跳击
/// </summary>
public class SkillJumpAttack : SkillProcess
{
    const string ROLE_ANIMATION_ATTACK_PREPARE = "attack_prepare";
    const string ROLE_ANIMATION_ATTACK_START = "attack_start";
    const string ROLE_ANIMATION_ATTACK = "attack";
    const string ROLE_ANIMATION_ATTACK_END = "attack_end";
    const string ROLE_ANIMATION_ATTACK_OVER = "attack_over";
    public SkillJumpAttack()
    {
        hitBackDuration = 0.233f;
        skillAnimationName = ROLE_ANIMATION_ATTACK_PREPARE;
    }
    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void SkillMoveToPointEnd()
    {
        combatDelegate.DoPlayRoleAnimation(attack, ROLE_ANIMATION_ATTACK_END, this);
    }

    public override void OnFrameEventOther(string eventName, int roleId, object param = null)
    {
        if (ROLE_ANIMATION_ATTACK_PREPARE.Equals(eventName))
        {
            combatDelegate.DoPlayRoleAnimation(attack, ROLE_ANIMATION_ATTACK_START, this);
            // Arrival at the target's middle_center_point is reported through SkillMoveToPointEnd,
            // which continues the chain.
            combatDelegate.SkillEffectRoleMoveToPoint(attack, target, "middle_center_point", attackRole.rSpeed * 2);
        }
        else if (eventName.Equals(ROLE_ANIMATION_ATTACK_END))
        {
            // Pushes are applied here, after the landing animation ends, not at hit time.
            LastHitBack();
            combatDelegate.DoPlayRoleAnimation(attack, ROLE_ANIMATION_ATTACK_OVER, this);
        }
        else if (ROLE_ANIMATION_ATTACK_OVER.Equals(eventName))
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
                // Indexer assignment replaces any earlier destination stored for this taker.
                roleHitBackTitle[eff.takerId] = new ICoord(eff.moveToX, eff.moveToY);
                combatDelegate.SkillHitBack(eff.takerId, position.ToArray(), hitBackDuration, this);
                // The taker's position is moved to the destination and forceMove is cleared, so a
                // second call skips it.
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

    public override void OnFrameEventAttackEffect()
    {

        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent(target);
        // The hurt event runs at once, while the strike (healing and damage settlement) is
        // delayed.
        DelayProcessSkillStrike(target);//延迟加血，掉血结算
    }

    
}
