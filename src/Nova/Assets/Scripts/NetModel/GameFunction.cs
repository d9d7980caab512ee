/*
 * Describes a game feature with its unlock level, messages and a check expression.
 */
using UnityEngine;
using ProtoBuf;
using UnityEngine.Scripting;

public class GameFunction : CModel
{
	public GameFunction ()
	{
	}
	public string code { get; set; }

	public string check { get; set; }

	public string unlockDialogTrigger { get; set; }

	public string description { get; set; }

	public string closeMessage { get; set; }

	public string unlockMessage { get; set; }

	public int unlockLevel { get; set; }

	public string resourceCode { get; set; }

	/// <summary>
	/// Evaluates only the check string through CheckerFactory with a null second argument;
	/// unlockLevel is not consulted here.
	/// </summary>
	public bool CheckActive() {
		return CheckerFactory.Check(check, null);
	}
}
