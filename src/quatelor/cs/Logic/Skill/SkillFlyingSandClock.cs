/*
 * Plays the attack clip and turns knockback into a fade-out, a move and a fade-in. HitBack hides
 * the taker's bars and fades it out over 0.5 seconds, then moves it to its destination.
 * OnHitBackEnd shows the role and fades it in, and hands over to the base handler only after
 * another 0.5 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillFlyingSandClock : SkillProcess
{
    public SkillFlyingSandClock()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.attackHurtEffectName);
    }

	public override void HitBack(SkillEffData effData)
	{
		SetActionCount(1, "击退");
		CreateNotMissAttackSfxByTarget("timemaster_attack_effect_attachment_01", effData.takerId);
		combatDelegate.SetHpApProgressVisible(effData.takerId, HpApProgressState.INVISIBLE);
		combatDelegate.SetRoleFadeInOut(effData.takerId, false, 0.5f);
		
		// The move waits 0.5 seconds to match the fade-out; the position fields are updated and
		// cleared inside the delay, so they hold the old values until then.
		Utils.SetTimeout(delegate(){
			List<ICoord> paths = new List<ICoord>();
			paths.Add(new ICoord(effData.moveToX, effData.moveToY));
			roleHitBackTitle[effData.takerId] = new ICoord(effData.moveToX, effData.moveToY);
			combatDelegate.SkillHitBack(effData.takerId, paths.ToArray(), hitBackDuration, this);
			effData.takerPosition.x = effData.moveToX;
			effData.takerPosition.y = effData.moveToY;
			effData.forceMove = false;
			effData.moveToX = 0;
			effData.moveToY = 0;
		}, 0.5f, false);
	}
	
	public override void OnHitBackEnd(int roleId)
	{
		CreateNotMissAttackSfxByTarget("timemaster_attack_effect_attachment_02", roleId);
		combatDelegate.SetRoleVisible(roleId, true);
		combatDelegate.SetRoleFadeInOut(roleId, true, 0.5f);
		
		Utils.SetTimeout(delegate(){
			base.OnHitBackEnd(roleId);
		}, 0.5f, false);
	}
}
