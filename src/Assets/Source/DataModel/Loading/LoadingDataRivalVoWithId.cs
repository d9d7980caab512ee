/*
 * Extends the rival loading data with a long game id and nothing else.
 */
using UnityEngine;
using UnityEngine.Events;

public class LoadingDataRivalVoWithId : LoadingDataRivalVO
{
    public long gameId
    {
        get;
        set;
    }
}
