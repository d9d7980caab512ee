/// <summary>
/// Acquisition.targetType numbers (also the targetType of awards and mail attachments).
/// </summary>
public static class AcquisitionType
{
    public const int MERCENARY = 1;
    public const int HERO = 1;
    public const int ACTOR_ATTRIBUTE = 2;
    public const int CHEST = 8;
    public const int CURRENCY = 4;
    public const int ITEM = 8;
}
