/// <summary>
/// ChestCardVO.cardType: a hero card or money.
/// </summary>
public enum CardType
{
    HERO = 1,
    MONEY = 4
}
