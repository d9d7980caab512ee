/// <summary>
/// 圣诞帽头上的，建议取消
/// </summary>

public class BuffChristmasHat : BuffProcess
{
    public BuffChristmasHat()
    {
        // Sets only buffCode; every other member comes unchanged from BuffProcess.
        buffCode = "BuffChristmasHat";
    }
}
