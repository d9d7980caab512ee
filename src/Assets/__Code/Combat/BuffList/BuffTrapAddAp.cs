/*
 * Runs buff changes, hurt and strike synchronously, then drops the counter from 1 to 0, ending the
 * action.
 */
using UnityEngine;

public class BuffTrapAddAp : BuffProcess
{
	public BuffTrapAddAp ()
	{
		buffCode = "BuffTrapAddAp";
	}

	public override void PlayEffect (CombatActionBuffVO action)
	{
		actionCount = 1;
		base.PlayEffect (action);
		SkillBuffChanges ();
		OnSkillHurtEvent ();
		OnSkillStrikeEvent ();
		SetActionCount (-1, "未知");
	}
}
