/*
 * Builds a combat formation by mapping each formation unit through
 * CombatFormUnit.TransformFromFormationUnit into the form list.
 */
using System.Collections.Generic;

/// <summary>
/// 建的矩阵
/// </summary>
public class CombatForm : Model
{
    public List<CombatFormUnit> form
    {
        get;
        set;
    }

    public static CombatForm TransformFromFormationVO(List<FormationUnit> units)
    {
        CombatForm combatForm = new CombatForm();
        combatForm.form = Utils.Map(units, CombatFormUnit.TransformFromFormationUnit);

        return combatForm;
    }
}
