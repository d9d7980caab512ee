/*
 * Plays the attack animation. At its frame event, the skill adds a unit and fires the role's arrow
 * at the target. When the arrow ends, it plays the role's arrow hurt effect and releases that
 * unit.
 */
using UnityEngine;

public class SkillAPCR : SkillProcess
{
	public SkillAPCR ()
	{
		skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
	}

	public override void OnPlay ()
	{
		PlaySkillAction ();
	}

	public override void OnFrameEventPoint (object sPoint = null)
	{
		base.OnFrameEventPoint (sPoint);
		SetActionCount (1, "弓箭运行");
		CreateArrow (attackRole.arrowName, attackRole.arrowType, attackRole.arrowSpeed, attackRole.arrowAngle, attack, target, "attackpoint", "middle_center_point");
	}

	public override void PlayArrowEnd ()
	{
		base.PlayArrowEnd ();
		CreateAttackSfx (attackRole.arrowHurtEffectName);
		SetActionCount (-1, "弓箭运行完毕");
	}
}
