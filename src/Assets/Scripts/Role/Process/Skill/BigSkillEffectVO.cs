/*
 * Carries a process, a role object, a skill and a left-side appearance flag together, with no
 * logic of its own.
 */
using UnityEngine;

public class BigSkillEffectVO
{
	public BigSkillEffectVO()
	{
	}
	
	public BaseProcess baseProcess{ get; set; }
    public object roleObject { get; set; }
    public Skill skill { get; set; }
    public bool appearLeft { get; set; }
}
