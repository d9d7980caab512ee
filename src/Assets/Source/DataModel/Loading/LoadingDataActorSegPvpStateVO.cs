/*
 * Bundles a combat type, a UnityEvent and attacker and defender state objects; it only stores
 * values and has no logic.
 */
using UnityEngine;
using UnityEngine.Events;

public class LoadingDataActorSegPvpStateVO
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

    public ActorSegPvpStateVO attacker
    {
        get;
        set;
    }

    public ActorSegPvpStateVO defender
    {
        get;
        set;
    }
}
