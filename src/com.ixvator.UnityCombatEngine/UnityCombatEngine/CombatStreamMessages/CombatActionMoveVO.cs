/*
 * Move action message with the actor, a skill id and the path as move effects.
 */
using System.Collections.Generic;

public class CombatActionMoveVO : CombatActionVO
{

    public int actorId;
    public int skillId;
    public List<CombatMoveEffectVO> path;

    public CombatActionMoveVO()
    {
    }

}
