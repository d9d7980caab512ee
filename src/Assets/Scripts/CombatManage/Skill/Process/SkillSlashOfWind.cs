/*
 * Runs a three-part animation, start, loop and end, in which the attacker may be carried along
 * with the pushed-back targets. When the start animation ends, the attacker plays the loop if it
 * is itself a forced-move taker and plays the end animation otherwise; then every forced-move
 * taker, attacker included, is moved one step. The attacker's own hit-back end starts the end
 * animation. The end event returns the attacker to stand and releases the action count once.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;

public class SkillSlashOfWind : SkillProcess
{
    private string ROLE_ANIMATION_SKILL_1_START = Constant.ROLE_ANIMATION_SKILL_1_START;
    private string ROLE_ANIMATION_SKILL_1_LOOP = Constant.ROLE_ANIMATION_SKILL_1_LOOP;
    private string ROLE_ANIMATION_SKILL_1_END = Constant.ROLE_ANIMATION_SKILL_1_END;

    public SkillSlashOfWind()
    {
        // LastHitBack passes this duration to every push.
        hitBackDuration = 0.2f;
        skillAnimationName = ROLE_ANIMATION_SKILL_1_START;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void OnFrameEventOther(string eventName, int roleId, System.Object param = null)
    {
        if (ROLE_ANIMATION_SKILL_1_START.Equals(eventName))
        {
            // Must be checked before LastHitBack, which clears forceMove on every entry it moves
            // and would make this test false.
            if (AttackerMove())
            {
                combatDelegate.DoPlayRoleAnimation(attack, ROLE_ANIMATION_SKILL_1_LOOP, this);
            }
            else
            {
                combatDelegate.DoPlayRoleAnimation(attack, ROLE_ANIMATION_SKILL_1_END, this);
            }
            LastHitBack();
        }
        else if (eventName.Equals(ROLE_ANIMATION_SKILL_1_END))
        {
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_STAND);
            // The guard runs the attack-end step and the -1 only once, even if the end event
            // arrives again.
            if (!_skillAnimationOver)
            {
                _skillAnimationOver = true;
                OnFrameEventAttackEnd();
                SetActionCount(-1, eventName + "播放完毕: " + roleId);
            }
        }
    }

    private bool AttackerMove()
    {
        bool move = false;
        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.takerId == attack && effData.forceMove)
            {
                move = true;
                break;
            }
        }
        return move;
    }

    /// <summary>
    /// For each forced-move taker: adds one to the action count, records the destination in
    /// roleHitBackTitle, moves it in one step to moveToX/moveToY, copies the destination into
    /// takerPosition, and clears the move fields so a later pass skips it.
    /// </summary>
    private void LastHitBack()
    {
        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.forceMove)
            {
                SetActionCount(1, "击退");
                List<ICoord> hitBackTitle = new List<ICoord>();
                hitBackTitle.Add(new ICoord(effData.moveToX, effData.moveToY));
                roleHitBackTitle[effData.takerId] = new ICoord(effData.moveToX, effData.moveToY);
                combatDelegate.SkillHitBack(effData.takerId, hitBackTitle.ToArray(), hitBackDuration, this);
                effData.takerPosition.x = effData.moveToX;
                effData.takerPosition.y = effData.moveToY;
                effData.forceMove = false;
                effData.moveToX = 0;
                effData.moveToY = 0;
            }
        }
    }

    /// <summary>
    /// An empty override keeps the base hit-back from running; the pushes happen only in
    /// LastHitBack.
    /// </summary>
    public override void HitBack(SkillEffData effData)
    {
    }

    public override void OnHitBackEnd(int roleId)
    {
        base.OnHitBackEnd(roleId);
        // Only the attacker's own arrival starts the end animation; other takers get just the base
        // handling.
        if (roleId == attack)
        {
            combatDelegate.DoPlayRoleAnimation(attack, ROLE_ANIMATION_SKILL_1_END, this);
        }
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.attackHurtEffectName);
    }

}
