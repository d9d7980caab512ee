/*
 * Co-attack message holding a target id and the list of actors joining in, each with an actor id,
 * a skill id and untyped skill data.
 */
using System.Collections.Generic;
using System;

public class CombatCoattackActorDataVO : CombatActionVO
{
    public Int32 actorId;
    public Int32 skillId;
    public System.Object skillData;

    public CombatCoattackActorDataVO()
    {
    }
}

public class CombatActionCoattackVO : CombatActionVO
{

    public List<CombatCoattackActorDataVO> actors;
    public int targetId;


    public CombatActionCoattackVO()
    {
    }

}
