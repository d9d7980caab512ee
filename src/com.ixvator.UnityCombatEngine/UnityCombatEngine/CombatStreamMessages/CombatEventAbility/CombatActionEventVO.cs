/*
 * Event action message with an actor id, an event code and an untyped params object.
 */
using System;

public class CombatActionEventVO : CombatActionVO
{
    public int actorId;
    public string code;
    public System.Object paramsVO;

    public CombatActionEventVO()
    {
    }
}
