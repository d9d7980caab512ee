/*
 * Two plain data models with only get/set properties and no logic: BossSeason holds a season's id,
 * sn and begin and end times as strings. BossData holds one boss entry tied to a season by
 * seasonId, with its site, boss id, free ticks, display texts and a resource code.
 */
using UnityEngine;

public class BossSeason : CModel
{
    public BossSeason ()
    {
    }

    public int id {
        get;
        set;
    }

    public int sn {
        get;
        set;
    }

    public string beginTime {
        get;
        set;
    }

    public string endTime {
        get;
        set;
    }

}

public class BossData : CModel
{
    public BossData ()
    {
    }

    public int seasonId {
        get;
        set;
    }

    public int sn {
        get;
        set;
    }

    /// <summary>
    /// Unlike BossSeason, this beginTime is an int, not a string.
    /// </summary>
    public int beginTime {
        get;
        set;
    }

    public string siteId {
        get;
        set;
    }

    public string bossId {
        get;
        set;
    }

    public int freeTicks {
        get;
        set;
    }

    public string bossTitle {
        get;
        set;
    }

    public string bossName {
        get;
        set;
    }

    public string bossInfo {
        get;
        set;
    }

    public string resourceCode {
        get;
        set;
    }
}
