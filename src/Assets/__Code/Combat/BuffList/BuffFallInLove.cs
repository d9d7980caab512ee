/*
 * Fires one arrow at each taker. On arrow end, it plays a hurt effect per taker and applies buff
 * changes. It then releases the initial unit, so with two takers the count goes 1, 3, 2, and ends
 * after both effects finish.
 */
using UnityEngine;

public class BuffFallInLove : BuffProcess
{
	public BuffFallInLove ()
	{
		buffCode = "BuffFallInLove";
	}

	public override void PlayEffect (CombatActionBuffVO action)
	{
		base.PlayEffect (action);
		DamageTransfer ();
	}

	public void DamageTransfer ()
	{
		foreach (SkillEffData effData in effectTakers) {
			combatDelegate.CreateArrow ("cupid_skill_fallinlove_arrow", attack, attack, effData.takerId, 10, 30, "middle_center_point", "middle_center_point", true, this, 1);
		}
	}

	public override void PlayArrowEnd ()
	{
		base.PlayArrowEnd ();
		CreateAttackSfx ("cupid_skill_hurt");
		SkillBuffChanges ();
		SetActionCount (-1, "心运行完毕");
	}
}
