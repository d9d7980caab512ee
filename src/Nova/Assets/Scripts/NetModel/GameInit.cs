/*
 * Start-of-game data: game id, map, the rands string, ban limit, preparation time, and the
 * challenger and challengee actors.
 */
using UnityEngine;
using ProtoBuf;
using UnityEngine.Scripting;

public class GameInit
{
	public GameInit ()
	{
	}

	public string gameId {
		get;
		set;
	}

	public int mapId {
		get;
		set;
	}

	public string rands {
		get;
		set;
	}

	public int banLimit {
		get;
		set;
	}

	public long prepareTime {
		get;
		set;
	}

	public RaceActor challenger {
		get;
		set;
	}

	public RaceActor challengee {
		get;
		set;
	}
}
