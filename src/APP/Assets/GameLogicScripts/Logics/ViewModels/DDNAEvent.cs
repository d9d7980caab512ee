/// <summary>
/// The sources of the money-acquired analytics event (GameUtil.SendMoneyAcquiredEvent).
/// </summary>
public static class DDNAEvent
{
    public const string ACQUIRE_FROM_CHECKIN = "acquire_from_checkin";
}
