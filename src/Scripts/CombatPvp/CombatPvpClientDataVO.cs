/// <summary>
/// 天梯实时战斗的客户端数据：双方剩余思考时间、托管状态和推演数据
/// </summary>
public class CombatPvpClientDataVO
{
    public long attackerThinkTimeLeft { get; set; }
    public long defenderThinkTimeLeft { get; set; }
    /// <summary>
    /// The think time of the side now acting, kept apart from the two per-side totals.
    /// </summary>
    public long currentExecutorThinkTime { get; set; }
    /// <summary>
    /// One flag per side: the 托管 state named in the class summary.
    /// </summary>
    public bool attackerAfk { get; set; }
    public bool defenderAfk { get; set; }

    /// <summary>
    /// 推演数据（战斗步骤），重启战斗时使用
    /// </summary>
    public string deduceData { get; set; }
}
