/*
 * Registry of reminder objects by type name, filled by Init with two entries whose checks return
 * false, so reminding either one posts a hide message. Remind returns false for unknown types, and
 * Init must run first because it creates the dictionary.
 */
using System.Collections.Generic;

public static class Reminder
{
	private static Dictionary<string,Remind> _reminds;

	public static void Init(){
		var checkin = new CheckInRemind ();
		var fitness = new FitnessRemind ();
		_reminds = new Dictionary<string, Remind> ();
		_reminds ["CHECK_IN"] = checkin;
		_reminds ["FITNESS"] = fitness;
	}

	public static Remind GetRemind(string type){
		Remind remind = null;
		if(!_reminds.TryGetValue (type, out remind)){
			return null;
		}
		return remind;
	}

	public static bool Remind(string type, object[] checkArgs = null, object[] remindArgs = null){
		var remind = GetRemind (type);
		if(remind == null){
			return false;
		}
		return remind.Execute(checkArgs, remindArgs);
	}


	private class CheckInRemind : Remind {
		public override bool Check (object[] args = null){
			return false;
		}

		public override bool Execute (object[] checkArgs = null, object[] remindArgs = null){
			// Discards the caller's arguments, so any parent reminder also receives nulls.
			return base.Execute (null, null);
		}
	}

	private class FitnessRemind : Remind {
		public override bool Check (object[] args = null){
			return false;
		}

		public override bool Execute (object[] checkArgs = null, object[] remindArgs = null){
			// Discards the caller's arguments, so any parent reminder also receives nulls.
			return base.Execute (null, null);
		}
	}
}
