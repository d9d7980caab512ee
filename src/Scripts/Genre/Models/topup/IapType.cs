/// <summary>
/// The kind of an in-app purchase item (DataHelper.GetIapItem).
/// </summary>
public enum IapType
{
    Crystal,
    Promotion,
    MonthlyCard,
    Membership
}
