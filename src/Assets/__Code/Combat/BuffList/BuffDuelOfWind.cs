/*
 * Adds one role-buff entry per ';'-separated name in the resource animation, each used as both key
 * and animation. RemoveBuff splits the same string to remove exactly those keys.
 */
using System;

public class BuffDuelOfWind : BuffProcess
{
	public BuffDuelOfWind ()
	{
		buffCode = "BuffDuelOfWind";
	}

	public override void CreateBuff ()
	{
		combatDelegate.AddBuffToRole (attack, buffCode, this);
		string[] animationSplit = resource.animation.Split (';');
		foreach (string param in animationSplit) {
			combatDelegate.AddBuffToCombatRole (attack, param, param, 1);
		}
	}
	
	public override void RemoveBuff ()
	{
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		string[] animationSplit = resource.animation.Split (';');
		foreach (string param in animationSplit) {
			combatDelegate.RemoveBuffFromCombatRole (attack, param);
		}
	}
}
