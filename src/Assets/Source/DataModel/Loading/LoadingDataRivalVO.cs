/*
 * Carries a combat type, a replay type, a UnityEvent and two RivalVO sides, challenger and
 * rivaler; values are only stored.
 */
using UnityEngine;
using UnityEngine.Events;


public class LoadingDataRivalVO
{
    public int combatType
    {
        get;
        set;
    }

    public int replayType
    {
        get;
        set;
    }

    public UnityEvent unityEvent
    {
        get;
        set;
    }

    public RivalVO challenger
    {
        get;
        set;
    }

    public RivalVO rivaler
    {
        get;
        set;
    }
}
