/// <summary>
/// 保护光环 : 利贝拉
/// </summary>

public class BuffBossAuraLowhpDefense : BuffProcess
{
    public BuffBossAuraLowhpDefense()
    {
        // Only sets buffCode. All behaviour comes from BuffProcess unchanged.
        buffCode = "BuffBossAuraLowhpDefense";
    }
}
