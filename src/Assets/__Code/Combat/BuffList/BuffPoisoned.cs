/*
 * Counter starts at 0; each action plays hurt effects on the takers, then applies buff changes.
 */
using UnityEngine;

public class BuffPoisoned : BuffProcess
{
	public BuffPoisoned ()
	{
		actionCount = 0;
		buffCode = "BuffPoisoned";
	}

	public override void PlayEffect (CombatActionBuffVO action)
	{
		base.PlayEffect (action);
		CreateAttackSfx ("medusa_attack_arrow_hurt");
		SkillBuffChanges ();
	}
}
