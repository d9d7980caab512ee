/// <summary>
/// The kind of a card (StaticalCardVO/ChestCardVO.cardType): the targetType of the acquisition it shows.
/// </summary>
public enum eCARD_TYPE
{
    TYPE_HERO = 1,
    TYPE_CURRENCY = 4,
    TYPE_ITEM = 8
}
