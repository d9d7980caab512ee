/// <summary>
/// Holds a site account's numeric id, username, email, session id, guest flag and a separate string
/// user id, all as plain settable properties.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class SiteUser
{
	public SiteUser () {}

	public long id {
		get;
		set;
	}

	public string username { 
		get;
		set;
	}

	public string email {
		get;
		set;
	}

	public string sessionId {
		get;
		set;
	}

	public bool guest {
		get;
		set;
	}

	public string userid {
		get;
		set;
	}
}
