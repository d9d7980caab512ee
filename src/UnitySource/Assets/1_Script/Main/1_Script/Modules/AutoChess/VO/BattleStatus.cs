/// <summary>
/// The phase of an auto-chess battle (AutoChessBattleVO.status): preparing the formation, raiding a card, fighting, over.
/// </summary>
public enum BattleStatus
{
    /// <summary>
    /// PREPARING is 0, the value a new field of this type holds.
    /// </summary>
    PREPARING,
    RAIDING,
    FIGHTING,
    OVER
}
