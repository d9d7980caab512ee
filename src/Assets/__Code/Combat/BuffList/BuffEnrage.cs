/*
 * Attaches one role-buff entry per ';'-separated animation name and removes the same keys on
 * removal. Each action plays a hurt effect on every taker and then applies buff changes.
 */
using System;
using UnityEngine;

public class BuffEnrage : BuffProcess
{
	public BuffEnrage ()
	{
		buffCode = "BuffEnrage";
	}

	public override void CreateBuff ()
	{
		combatDelegate.AddBuffToRole (attack, buffCode, this);
		string[] animationSplit = resource.animation.Split (';');
		foreach (string param in animationSplit) {
			combatDelegate.AddBuffToCombatRole (attack, param, param, 1);
		}
	}
	
	public override void RemoveBuff ()
	{

		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		string[] animationSplit = resource.animation.Split (';');
		foreach (string param in animationSplit) {
			combatDelegate.RemoveBuffFromCombatRole (attack, param);
		}
	}

	public override void PlayEffect (CombatActionBuffVO action)
	{
		// Starting from 0 lets CreateAttackSfx set the count to the number of takers; with two
		// takers, it ends after two effect ends.
		actionCount = 0;
		base.PlayEffect (action);
		CreateAttackSfx ("common_attack_hurt");
		SkillBuffChanges ();
	}
}
