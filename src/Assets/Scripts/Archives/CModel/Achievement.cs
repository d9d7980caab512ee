/*
 * Achievement record built on SocialData, with resourceCode mapped to the resource_code column
 * plus type, sn, points, description and check text.
 */
using SQLite4Unity3d;

public class Achievement : SocialData
{
	[Column("resource_code")]
	public string resourceCode {
		get;
		set;
    }

    public int type 
    {
        get;
        set;
    }

    public int sn 
    {
        get;
        set;
    }

    public int points
    {
        get;
        set;
    }

    public string descripton
    {
        get;
        set;
    }

    public string check
    {
        get;
        set;
    }
}
