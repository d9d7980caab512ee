/// <summary>
/// 天梯实时战斗中发给服务器的一次客户端数据（动画结束或玩家操作）
/// </summary>
public class CombatPvpUserActionDataVO
{
    /// <summary>
    /// 行动序号
    /// </summary>
    public int sn { get; set; }

    /// <summary>
    /// 1:动画结束 2:玩家操作
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 玩家操作
    /// </summary>
    public CombatUserOperationVO operation { get; set; }

    /// <summary>
    /// 战斗状态的哈希，用于服务器校验
    /// </summary>
    public string hash { get; set; }
}
