/*
 * Plays SKILL_1 and treats the attack-effect frame as a toggle. The first call hides the caster
 * and its HP/AP bar and moves it to its forced-move destination. The next call shows it there and
 * fires hurt and strike. faerieDragonHide carries the state between frames, so an odd number of
 * these frames per cast leaves the caster hidden.
 */
using UnityEngine;

public class SkillAstralTeleport:SkillProcess
{
    /// <summary>
    /// False while the caster is shown; flipped on every attack-effect frame.
    /// </summary>
    private bool faerieDragonHide = false;
    public SkillAstralTeleport()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }
    
    /// <summary>
    /// Fades in the dead-role status at the target's cell. It then writes every pending forced move
    /// to the caster's grid coordinate, scene position, cached roleData and the taker's recorded
    /// position. Each move is cleared so it is applied only once.
    /// </summary>
    private void DoRoleMove()
    {
        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.forceMove)
            {
                CombatRoleData roleData = targetRole.roleData;
                combatDelegate.DeadRoleStatuWithFadeIn(roleData.x, roleData.y);
                //位置信息
                combatDelegate.SetRoleICoord(attack, effData.moveToX, effData.moveToY);
                combatDelegate.SyncRolePosition(attack, effData.moveToX, effData.moveToY);
                attackRole.roleData.x = effData.moveToX;
                attackRole.roleData.y = effData.moveToY;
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

        if (!faerieDragonHide)
        {
            faerieDragonHide = true;

            CombatRoleData roleData = attackRole.roleData;
            combatDelegate.DeadRoleStatuWithFadeIn(roleData.x, roleData.y);
            combatDelegate.SetHpApProgressVisible(attack,HpApProgressState.INVISIBLE);
            //隐身
            combatDelegate.SetRoleVisible(attack, false);
            DoRoleMove();
        }
        else
        {
            faerieDragonHide = false;

            combatDelegate.DeadRoleStatuWithFadeOut(attackRole.roleData.x, attackRole.roleData.y);
            combatDelegate.SetHpApProgressVisible(attack, HpApProgressState.VISIBLE);
            //显示
            combatDelegate.SetRoleVisible(attack, true);
            OnSkillHurtEvent();
            OnSkillStrikeEvent();
        }

    }
	
}
