/*
 * Reuses SkillSlash behavior unchanged, adding no state or overrides.
 */
using UnityEngine;

public class SkillWaitOppuntity : SkillSlash {
	public SkillWaitOppuntity () : base()
	{
	}
}
