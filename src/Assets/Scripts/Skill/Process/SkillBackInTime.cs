/*
 * Declares a skill process with an empty constructor and no overrides.
 */
using UnityEngine;

public class SkillBackInTime:SkillProcess
{
	public SkillBackInTime()
	{
	}
}
