/*
 * Counter starts at 0; each action plays hurt effects on the takers, then applies buff changes.
 */
using UnityEngine;

public class BuffIrradiated : BuffProcess
{
	public BuffIrradiated ()
	{
		actionCount = 0;
		buffCode = "BuffIrradiated";
	}

	public override void PlayEffect (CombatActionBuffVO action)
	{
		base.PlayEffect (action);
		CreateAttackSfx ("medusa_attack_arrow_hurt");
		SkillBuffChanges ();
	}
}
