/// <summary>
/// Pairs requiredCredit and bonusType with award, chest and card bonus fields, all public fields
/// rather than properties.
/// </summary>
public class PvpEventBonusVO : Model
{
    public int requiredCredit;
    public string bonusType;
    public IntJsonMap<Acquisition> awardBonus;
    public Chest chestBonus;
    public RandomCardAwardVO cardBonus;
}
