/// <summary>
/// 水晶保护I
/// </summary>

public class BuffBossAuraLiveDefense : BuffProcess
{
    public BuffBossAuraLiveDefense()
    {
        // Sets only buffCode; every other member comes unchanged from BuffProcess.
        buffCode = "BuffBossAuraLiveDefense";
    }
}
