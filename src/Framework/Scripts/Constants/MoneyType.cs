/// <summary>
/// Currency ids of the actor's money (Actor.GetMoney).
/// </summary>
public static class MoneyType
{
    public const int GOLD = 91;
    public const int Diamond = 92;
}
