/// <summary>
/// Combat start message with the combat, site and both side ids, plus side names that default to
/// empty strings.
/// </summary>
public class CombatActionCombatStartVO : CombatActionVO
{

    public int id;
    public int siteId;
    public int attackerId;
    public int defenderId;
    public string attackerName = string.Empty;
    public string defenderName = string.Empty;

    public CombatActionCombatStartVO()
    {
    }

}
