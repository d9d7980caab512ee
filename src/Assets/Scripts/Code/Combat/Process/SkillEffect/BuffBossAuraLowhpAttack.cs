/// <summary>
/// 濒死光环 : 须佐
/// </summary>

public class BuffBossAuraLowhpAttack : BuffProcess
{
    public BuffBossAuraLowhpAttack()
    {
        // Only sets buffCode. All behaviour comes from BuffProcess unchanged.
        buffCode = "BuffBossAuraLowhpAttack";
    }
}
