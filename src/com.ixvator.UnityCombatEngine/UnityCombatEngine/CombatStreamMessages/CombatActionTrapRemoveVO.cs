/*
 * Trap removal message listing the ids of the removed traps.
 */
using System.Collections.Generic;

public class CombatActionTrapRemoveVO : CombatActionVO
{
    public List<int> trapIds;

    public CombatActionTrapRemoveVO()
    {
    }
}
