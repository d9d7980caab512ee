/*
 * Plays skill_1 and, at the moment the action starts, spawns a direction-dependent effect on the
 * attacker. GetAttackEffect picks that effect from the hex direction between the attacker's and
 * the target's cells. The attack-effect frame creates the attacker's skill hurt effect.
 */
using System;

public class SkillSonicBoom : SkillProcess
{
    public SkillSonicBoom()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void DoPlaySkillAction()
    {
        base.DoPlaySkillAction();
        string effectName = GetAttackEffect();
        combatDelegate.CreateSkillEffect(effectName, attack, this);
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.skillHurtEffectName);
    }

    /// <summary>
    /// Top directions map to _03, left and right to _02, bottom directions to _01, and any other
    /// value falls back to _02. Example: a target at DIRECTION_RIGHT_BOTTOM gives
    /// "harpy_skill_1_01".
    /// </summary>
    public string GetAttackEffect()
    {
        string effectName = String.Empty;
        ICoord attackPositon = new ICoord(attackRole.roleData.x, attackRole.roleData.y);
        ICoord targetPositioin = new ICoord(targetRole.roleData.x, targetRole.roleData.y);
        // The positions come from the roles' own roleData cells, not from the effect taker list.
        HexCellDirection direction = combatDelegate.GetTargetRoleDirection(attackPositon, targetPositioin);
        switch (direction)
        {
            case HexCellDirection.DIRECTION_LEFT_TOP:
            case HexCellDirection.DIRECTION_RIGHT_TOP:
                effectName = "harpy_skill_1_03";
                break;
            case HexCellDirection.DIRECTION_LEFT:
            case HexCellDirection.DIRECTION_RIGHT:
                effectName = "harpy_skill_1_02";
                break;
            case HexCellDirection.DIRECTION_LEFT_BOTTOM:
            case HexCellDirection.DIRECTION_RIGHT_BOTTOM:
                effectName = "harpy_skill_1_01";
                break;
            default:
                effectName = "harpy_skill_1_02";
                break;
        }
        return effectName;
    }
}
