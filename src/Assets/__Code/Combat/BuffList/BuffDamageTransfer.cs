/*
 * Sends one arrow from the buff owner to each taker. When an arrow reports its end, hurt tips run
 * at once, and strike handling follows a frame later. After that the counter's initial unit is
 * released.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffDamageTransfer : BuffProcess
{
	public BuffDamageTransfer ()
	{
		buffCode = "BuffDamageTransfer";
	}

	public override void PlayEffect (CombatActionBuffVO action)
	{
		base.PlayEffect (action);
		DamageTransfer ();
	}

	public void DamageTransfer ()
	{
		foreach (SkillEffData effData in effectTakers) {
			combatDelegate.CreateArrow ("frankenstein_skill_1_arrow_2", attack, attack, effData.takerId, 10, 0, "bottom_center_point", "bottom_center_point", true, this, 1);
		}
	}

	public override void PlayArrowEnd ()
	{
		base.PlayArrowEnd ();
		OnSkillHurtEvent ();
		APIGame.Instance().StartCoroutine (ProssSkillStrike ());
	}

	IEnumerator ProssSkillStrike ()
	{
		// Yielding null resumes on the next frame, so the strike always lands a frame after the
		// hurt tips.
		yield return null;
		OnSkillStrikeEvent ();
		SkillBuffChanges ();
		SetActionCount (-1, "DamageTransfer over");
	}
}
