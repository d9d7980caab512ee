/*
 * Sends an arrow from the owner to each taker. When an arrow ends, a hit effect plays on every
 * taker, hurt tips run, and strike handling follows a frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffDentistLicense : BuffProcess
{
	public BuffDentistLicense ()
	{
		buffCode = "BuffDentistLicense";
	}

	public override void PlayEffect (CombatActionBuffVO action)
	{
		base.PlayEffect (action);
		DamageTransfer ();
	}

	public void DamageTransfer ()
	{
		foreach (SkillEffData effData in effectTakers) {
			combatDelegate.CreateArrow ("fairy_buff_arrow", attack, attack, effData.takerId, 10, 10, "middle_center_point", "middle_center_point", true, this, 0);
		}
	}

	public override void PlayArrowEnd ()
	{
		base.PlayArrowEnd ();
		
		foreach (SkillEffData effData in effectTakers) {
			// These effects are spawned directly and not through CreateAttackSfx, so the action
			// counter is not raised for them.
			combatDelegate.CreateSkillEffect ("fairy_buff_hurt", effData.takerId, this);
		}
		
		OnSkillHurtEvent ();
		APIGame.Instance().StartCoroutine (ProssSkillStrike ());
	}

	IEnumerator ProssSkillStrike ()
	{
		yield return null;
		OnSkillStrikeEvent ();
		SkillBuffChanges ();
		SetActionCount (-1, "BuffDentistLicense teeth over");
	}
}
