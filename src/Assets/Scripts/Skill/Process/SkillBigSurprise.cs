/*
 * Runs the cover effect first. On the attack-effect frame it hides the target and applies its
 * forced moves to relocate it. At attack end it adds a pending action and spawns the skill hurt
 * effect on the target. That effect's hurt event shows the target again and fires hurt, and its
 * strike event fires the strike. hitBackDuration is set to 0.1 seconds.
 */
using UnityEngine;

public class SkillBigSurprise:SkillProcess
{
    public SkillBigSurprise()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
        hitBackDuration = 0.1f;
    }

    public override void OnPlay()
    {
        CoverBlackEffect();
    }

    public override void OnFrameEventAttackEnd()
    {
        // The base attack-end handler is not called, so this effect is the only work started here.
        SetActionCount(1, "创建打击特效");

        CombatRoleData roleData = targetRole.roleData;
        combatDelegate.DeadRoleStatuWithFadeIn(roleData.x, roleData.y);
        combatDelegate.CreateSkillEffect(attackRole.skillHurtEffectName, target, this);
        

    }
    /// <summary>
    /// Writes each pending forced move to the target's grid coordinate, its scene position and the
    /// taker's recorded position, then clears it so it runs only once.
    /// </summary>
    private void DoThrowMove()
    {
        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.forceMove)
            {
                CombatRoleData roleData2 = targetRole.roleData;
                combatDelegate.DeadRoleStatuWithFadeIn(roleData2.x, roleData2.y);
                //位置信息
                combatDelegate.SetRoleICoord(target, effData.moveToX, effData.moveToY);
                combatDelegate.SyncRolePosition(target, effData.moveToX, effData.moveToY);
                //位置数据
                effData.takerPosition.x = effData.moveToX;
                effData.takerPosition.y = effData.moveToY;

                effData.forceMove = false;
                effData.moveToX = 0;
                effData.moveToY = 0;
            }
        }
    }
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        combatDelegate.SetRoleVisible(target, false);
        DoThrowMove();
    }

    public override void OnEffectHurtEvent(int roleId = 0)
    {
        combatDelegate.SetRoleVisible(target, true);
        OnSkillHurtEvent();
        
    }

    public override void OnEffectStrikeEvent(int roleId = 0)
    {
        OnSkillStrikeEvent();
    }
}
