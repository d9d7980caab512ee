/*
 * Holds shared ladder-battle state and a request queue that sends one request at a time.
 * LadderCombatAct enqueues a request and tries to send it. SendLadderCombat starts the head of the
 * queue only when no request is in flight, setting Sendding and storing the request in
 * CurrentRequest. ContinueQueue must be called when a request finishes: with continueCur true it
 * reruns the current request, otherwise it clears the in-flight flag and starts the next one.
 * ReInit discards everything queued.
 */
using System;
using System.Collections.Generic;

public static class LadderUtils{
	/// <summary>
	/// Read once, when the class is first initialised, and not updated when GameData.actorId
	/// changes later.
	/// </summary>
	public static long ACTOR_ID = GameData.actorId;
	public static long GAME_ID = 1050L;
	public static int SEASON_ID = 0;
	public static string DATA = string.Empty;
	public static string MD5 = string.Empty;
	public static int AI = 0;
	public static long attackerThinkTimeLeft = 180000;
	public static long defenderThinkTimeLeft = 180000;
	public static long currentExecutorThinkTime = 15000;
	public static bool startCallBack = false;
	public static bool PRETEST = false;

	public static RaceActor attacker;
	public static RaceActor defender;
	public static bool attackerAfk;
	public static bool defenderAfk;
	public static Dictionary<long, LadderCommandManager> CommandCache = new Dictionary<long, LadderCommandManager>();
	public static PvpCombatGame combatGame;


	public static List<Action> LadderRequestPoll = new List<Action>();
	public static bool Sendding = false;
	public static Action CurrentRequest = null;

	public static void ReInit(){
		LadderRequestPoll.Clear();
		Sendding = false;
		CurrentRequest = null;
	}

	public static void LadderCombatAct(Action handler){
        LadderRequestPoll.Add(handler);
        SendLadderCombat();
	}

	public static void ContinueQueue(bool continueCur = false){
		if (continueCur && CurrentRequest != null) {
			// A rerun leaves Sendding set, so the queue stays blocked until a later ContinueQueue
			// call without continueCur.
			CurrentRequest ();
			return;
		}
		Sendding = false;
		SendLadderCombat ();
	}

	public static void SendLadderCombat(){
		if (Sendding) {
			return;
		}
		if(LadderRequestPoll==null || LadderRequestPoll.Count <= 0){
			return;
		}
		Sendding = true;
		CurrentRequest = LadderRequestPoll[0];
		LadderRequestPoll.RemoveAt(0);
        CurrentRequest();
	}
}
