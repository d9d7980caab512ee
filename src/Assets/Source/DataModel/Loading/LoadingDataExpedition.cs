/*
 * Pairs a combat type with a UnityEvent; plain storage with no logic.
 */
using UnityEngine;
using UnityEngine.Events;

public class LoadingDataExpedition
{
    public int combatType
    {
        get;
        set;
    }

    public UnityEvent unityEvent
    {
        get;
        set;
    }
}
