/*
 * Casts a laser-style lightning from the attacker through every skill taker plus the main target,
 * holding one action slot until the line reaches its end. Each time the line reaches a role, that
 * role's hurt effect is spawned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillUnstableLightning : SkillProcess {
	public SkillUnstableLightning() : base()
	{
		skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
	}

	public override void OnPlay () 
	{
		PlaySkillAction();
	}
	public override void OnFrameEventAttackEffect()
	{
		base.OnFrameEventAttackEffect ();
		List<int> targetsId = new List<int>();
		for(int i = 0;i < effectTakers.Count;i++)
		{
			if(effectTakers[i].skillTaker || effectTakers[i].takerId == target)
			{
				targetsId.Add(effectTakers[i].takerId);
			}
		}
		float time = 0.2f;
		SetActionCount(1, "闪电链");

		// The 0.2 second budget is split evenly across targets, so four targets give 0.05 seconds
		// per hop.
		combatDelegate.CreateLightning(this.attack,this.attack, targetsId, "attackpoint", "middle_center_point",time/targetsId.Count, this, EmissionBaseType.laser);
	}
	public override void OnLineEffectReachEnd(object param = null)
	{
		SetActionCount(-1, "弓箭运行完毕");
	}
	public override void OnLineEffectReachTarget(object param = null)
	{
		// The param carries the id of the role just reached; every taker entry with that id gets
		// the effect.
		int roleId = Convert.ToInt32(param);
		foreach(SkillEffData effData in effectTakers)
		{
			if(effData.takerId == roleId)
			{
				CreateNotMissAttackSfxByTarget (attackRole.attackHurtEffectName,effData.takerId);
			}
		}
	}
	public override void OnEffectEndEvent(int roleId = 0)
	{
		
	}
}
