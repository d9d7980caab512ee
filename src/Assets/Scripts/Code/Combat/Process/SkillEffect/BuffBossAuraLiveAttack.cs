/// <summary>
/// 狂暴光环 : 狄洛牛
/// </summary>

public class BuffBossAuraLiveAttack : BuffProcess
{
    public BuffBossAuraLiveAttack()
    {
        // Only sets buffCode. All behaviour comes from BuffProcess unchanged.
        buffCode = "BuffBossAuraLiveAttack";
    }
}
