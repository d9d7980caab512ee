/*
 * Starts with the black cover effect and spawns the skill hurt effect on the attack-effect frame.
 * CheckRemoveDieRole removes each corpse that a taker names.
 */
using UnityEngine;

public class SkillEatThis : SkillProcess
{
    public SkillEatThis()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.skillHurtEffectName);
    }
	
	public override void CheckRemoveDieRole()
	{
		foreach(SkillEffData effData in this.effectTakers)
		{
			if (effData.removeCorpse != 0)
			{
				this.combatDelegate.RemoveOneDieRole(effData.removeCorpse);
				// Reset to 0 so the same corpse is removed only once.
				effData.removeCorpse = 0;
			}
		}
	}
}
