/*
 * Starts with the black cover effect. On the attack-effect frame it first starts knockback for
 * every forced taker, then spawns the skill hurt effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillGrandSkyfall : SkillProcess
{
    public SkillGrandSkyfall()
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
		ForceMoveChange();
        this.CreateAttackSfx(attackRole.skillHurtEffectName);
    }

	private void ForceMoveChange()
	{
		foreach(SkillEffData effData in this.effectTakers)
		{
			if (effData.forceMove)
			{
				SetActionCount(1, "击退");
				List<ICoord> paths = new List<ICoord>();
				paths.Add(new ICoord(effData.moveToX, effData.moveToY));
				roleHitBackTitle[effData.takerId] = new ICoord(effData.moveToX, effData.moveToY);
				combatDelegate.SkillHitBack(effData.takerId, paths.ToArray(), hitBackDuration, this);
				effData.takerPosition.x = effData.moveToX;
				effData.takerPosition.y = effData.moveToY;
				// Clearing the flag and destination keeps a taker from being knocked back twice; a
				// destination of (3,5) becomes its takerPosition, and the fields reset to 0.
				effData.forceMove = false;
				effData.moveToX = 0;
				effData.moveToY = 0;
			}
		}
	}
}
