/*
 * Holds a battle result: the opponent, both sides' card lists, and a final status with a win flag
 * and each role's hp, ap and damage done. The sorted team properties reorder their list by damage
 * done, highest first, every time they are read.
 */
using System; 
using System.Collections.Generic;

public class BattleFightingResultVO
{
    public RaceActorVOString opponent { get; set; }
    public List<BattleCardVO> attackerCards { get; set; }
    public List<BattleCardVO> defenderCards { get; set; }
    public CombatStatusVOWin combatStatus { get; set; }
}

public class CombatStatusVOWin
{
    public bool win { get; set; }
    public List<CombatRoleFinalStatusVODmg> attackTeam { get; set; }

    public List<CombatRoleFinalStatusVODmg> sortAttackTeam
    {
        get
        {
            // Sorts attackTeam in place and returns that same list, so reading this property also
            // reorders attackTeam. A null attackTeam throws. List.Sort is unstable, so roles with
            // equal dmgDone may swap places between reads.
            attackTeam.Sort((CombatRoleFinalStatusVODmg x, CombatRoleFinalStatusVODmg y) =>
            {
                // Negating CompareTo turns ascending order into descending: dmgDone values 50,
                // 120, 80 become 120, 80, 50.
                return -x.dmgDone.CompareTo(y.dmgDone);
            });

            return attackTeam;
        }
    }
    public List<CombatRoleFinalStatusVODmg> defenseTeam { get; set; }

    public List<CombatRoleFinalStatusVODmg> sortDefenseTeam
    {
        get
        {
            // Applies the same in-place, highest-first sort to defenseTeam.
            defenseTeam.Sort((CombatRoleFinalStatusVODmg x, CombatRoleFinalStatusVODmg y) =>
            {
                return -x.dmgDone.CompareTo(y.dmgDone);
            });

            return defenseTeam;
        }
    }
}

public class CombatRoleFinalStatusVODmg
{
    public int id { get; set; }
    public int hp { get; set; }
    public int ap { get; set; }
    public int maxHp { get; set; }

    public int dmgDone { get; set; }
}
