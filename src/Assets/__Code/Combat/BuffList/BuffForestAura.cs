/*
 * Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
 */
using UnityEngine;

public class BuffForestAura : BuffProcess
{
	public BuffForestAura ()
	{
		buffCode = "BuffForestAura";
	}
}
