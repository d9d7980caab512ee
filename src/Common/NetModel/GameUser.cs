/*
 * Plain data holder pairing a numeric id with a string userId, with no logic of its own.
 */
using UnityEngine;
using ProtoBuf;
using UnityEngine.Scripting;

public class GameUser
{

	public GameUser ()
	{

	}

    public long id { get; set; }

	public string userId { get; set; }
}
