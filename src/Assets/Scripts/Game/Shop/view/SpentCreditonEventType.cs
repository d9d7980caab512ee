/// <summary>
/// The content types of the "spent credits" analytics event (FBAnalytics.LogSpentCreditsEvent).
/// </summary>
public static class SpentCreditonEventType
{
    public const int OpenChest = 0;
}
