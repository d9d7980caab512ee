/*
 * Plays ATTACK and spawns the attack hurt effect on the attack-effect frame without calling the
 * base handler.
 */
using UnityEngine;

public class SkillChargeAttack:SkillProcess
{
	public SkillChargeAttack()
	{
		skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
	}

	public override void OnPlay()
	{
        PlaySkillAction();
	}

    public override void OnFrameEventAttackEffect()
    {
        CreateAttackSfx(attackRole.attackHurtEffectName, false);
    }
}
