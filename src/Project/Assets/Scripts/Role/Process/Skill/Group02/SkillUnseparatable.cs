/*
 * Fires a projectile from the attacker to the target and, when the target is struck, links the
 * first two roles carrying a BuffChained buff with a chain effect. The projectile and the chain
 * each add one to the action count when they start and remove one when they finish.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillUnseparatable : SkillProcess {
	public SkillUnseparatable() : base()
	{
		//抛物线
		skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
	}

	public override void OnPlay () 
	{
		PlaySkillAction();
	}
	public override void OnFrameEventPoint(object sPoint = null)
	{
		base.OnFrameEventPoint(sPoint);
		SetActionCount(1, "弓箭运行");
		CreateArrow(attackRole.arrowName,attackRole.arrowType,attackRole.arrowSpeed,attackRole.arrowAngle,attack,target,"attackpoint","middle_center_point");
	}
	public override void PlayArrowEnd()
	{
		base.PlayArrowEnd();
		CreateAttackSfx("cupid_skill_1_hurt");
		SetActionCount(-1, "弓箭运行完毕");
	}
	public override void OnEffectStrikeEvent(int roleId = 0)
	{
		base.OnEffectStrikeEvent(roleId);
		// Strike events for other roles are ignored, so the chain is built at most once per strike
		// on the main target.
		if(roleId != target)
		{
			return;
		}
		if(skillBuffs.Count > 0)
		{
			List<int> roles = new List<int>();
			foreach(KeyValuePair<int, List<Dictionary<string, bool>>> keyvalue in skillBuffs)
			{
				foreach(Dictionary<string, bool> childDictionary in keyvalue.Value)
				{
					foreach(KeyValuePair<string, bool>childKeyValue in childDictionary)
					{
						if(childKeyValue.Key.Equals("BuffChained"))
						{
							roles.Add(keyvalue.Key);
						}
					}
				}
			}
			// A role is added once per matching buff dictionary, so one role with two BuffChained
			// entries fills both slots: roles = [5, 5] chains role 5 to itself. Order follows
			// skillBuffs enumeration.
			if(roles.Count >= 2)
			{
				List<int> targetsId = new List<int>();
				targetsId.Add(roles[1]);
				float delay = 1;
				SetActionCount(1, "链子");
				combatDelegate.CreateLightning(roles[0], roles[0], targetsId, "middle_center_point", "middle_center_point",delay, this, EmissionBaseType.chain);
			}
		}
	}
	public override void OnLineEffectReachEnd(object param = null)
	{
		SetActionCount(-1, "链子完毕");
	}
}
