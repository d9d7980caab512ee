/*
 * With a skill path, turns the attacker toward the path's last cell and moves it along the path at
 * its rSpeed, closing one action when the move ends. Without a path it uses the black cover effect
 * instead. The attack-effect frame spawns the skill hurt effect.
 */
using UnityEngine;

public class SkillDrillOut : SkillProcess
{
    public SkillDrillOut()
    {
        this.chargeType = ChargeType.SPLIT;
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        if (this.skillPath != null)
        {
            this.combatDelegate.SetRoleDirection(this.attack, this.skillPath[this.skillPath.Count - 1]);
            this.combatDelegate.SkillEffectRoleMove(this.attack, this.skillPath, this.attackRole.rSpeed, this);
        }
        else
            CoverBlackEffect();
    }

    public override void SkillMoveEnd()
    {
        SetActionCount(-1, "Skill Move End");
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.skillHurtEffectName);
    }
}
