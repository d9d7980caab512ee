/*
 * Counter restarts at 0 and is raised per taker by the hurt effects.
 */
using UnityEngine;

public class BuffTwine : BuffProcess
{
	public BuffTwine ()
	{
		buffCode = "BuffTwine";
	}

	public override void PlayEffect (CombatActionBuffVO action)
	{
		actionCount = 0;
		base.PlayEffect (action);
		CreateAttackSfx ("common_attack_hurt");
		SkillBuffChanges ();
	}
}
