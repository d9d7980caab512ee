/*
 * Base class that gives action messages a list of effects.
 */
using System.Collections.Generic;

public class CombatEffectListVO
{
    public List<CombatEffectVO> effects;

    public CombatEffectListVO()
    {
    }

}
