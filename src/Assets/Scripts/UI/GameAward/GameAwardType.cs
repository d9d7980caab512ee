/// <summary>
/// GameAward.targetType: what flies to the header when a reward is shown (GameAwardView).
/// </summary>
public static class GameAwardType
{
    /// <summary>
    /// Gold.
    /// </summary>
    public const int FlyAdd_Money = 1;
    /// <summary>
    /// Diamonds.
    /// </summary>
    public const int FlyAdd_Diamond = 2;
    /// <summary>
    /// Guild points.
    /// </summary>
    public const int FlyAdd_BangGong = 3;
    /// <summary>
    /// Experience.
    /// </summary>
    public const int FlyAdd_Exp = 4;
    /// <summary>
    /// Guild expedition points.
    /// </summary>
    public const int FlyAdd_ExpeditionJF = 6;
    /// <summary>
    /// Recruit tokens (lottery tickets).
    /// </summary>
    public const int FlyAdd_ZhaoMuLin = 11;
}
