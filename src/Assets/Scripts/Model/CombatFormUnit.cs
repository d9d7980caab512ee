/// <summary>
/// 矩阵中的单位
/// </summary>
public class CombatFormUnit
{
    public CombatFormUnit()
    {
    }

    public long actorId
    {
        get;
        set;
    }

    public int mercenaryId
    {
        get;
        set;
    }

    public StageActorMercenary mercenary
    {
        get;
        set;
    }

    public int x
    {
        get;
        set;
    }

    public int y
    {
        get;
        set;
    }

    public int level
    {
        get;
        set;
    }

    /// <summary>
    /// Copies id and level from the wrapped unit and converts the position; actorId and mercenary
    /// stay at their defaults, 0 and null.
    /// </summary>
    public static CombatFormUnit TransformFromFormationUnit(FormationUnit unit)
    {
        CombatFormUnit formUnit = new CombatFormUnit();
        formUnit.mercenaryId = unit.unit.id;
        // Position components pass through Utils.CheckInt to become integer grid coordinates.
        formUnit.x = Utils.CheckInt(unit.position.x);
        formUnit.y = Utils.CheckInt(unit.position.y);
        formUnit.level = unit.unit.level;

        return formUnit;
    }
}
