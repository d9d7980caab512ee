/*
 * Attaches one role-buff entry per animation name in the resource's animation list and switches
 * the role into its crazy state; removal reverses both steps. Pieces are split on ';', so "a;b"
 * yields entries keyed "a" and "b".
 */
using System;

public class BuffCrazy : BuffProcess
{
	public BuffCrazy ()
	{
		buffCode = "BuffCrazy";
	}

	public override void CreateBuff ()
	{
		combatDelegate.AddBuffToRole (attack, buffCode , this);
		string[] animationSplit = resource.animation.Split (';');
		foreach (string param in animationSplit) {
			combatDelegate.AddBuffToCombatRole (attack, param, param, 1);
		}
		combatDelegate.StartCrazy (attack);
	}
	
	public override void RemoveBuff ()
	{
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		string[] animationSplit = resource.animation.Split (';');
		foreach (string param in animationSplit) {
			combatDelegate.RemoveBuffFromCombatRole (attack, param);
		}
		combatDelegate.StopCrazy (attack);
	}
}
