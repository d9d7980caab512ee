/*
 * One effect on a taker: its id and position, effect data entries, buff change flags, a
 * skill-taker flag and an optional summon object.
 */
using System.Collections.Generic;
using System;

public class CombatEffectVO
{

    public int takerId;
    public ICoord takerPosition;
    public List<CombatEffectDataVO> data;
    public Dictionary<string, bool> buffChanges;
    public bool skillTaker = false;
    public System.Object summon = null;

    public CombatEffectVO()
    {
    }
}
