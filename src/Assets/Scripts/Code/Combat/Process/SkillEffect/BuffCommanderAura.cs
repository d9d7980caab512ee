/// <summary>
/// 指挥官光环
/// </summary>

public class BuffCommanderAura : BuffProcess
{
    public BuffCommanderAura()
    {
        // Sets only buffCode; every other member comes unchanged from BuffProcess.
        buffCode = "BuffCommanderAura";
    }
}
