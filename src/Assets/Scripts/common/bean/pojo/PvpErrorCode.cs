/// <summary>
/// Pvp端错误码
/// </summary>
public class PvpErrorCode
{
    public const int OK = 0;//成功
    /// <summary>
    /// Every failure code lies in the block 40001 to 40020 and none repeats. Only 0 means success,
    /// so a new code needs the next unused number.
    /// </summary>
    public const int MATCH_TIMEOUT = 40001;//匹配超时
    public const int MATCH_CANCELED_BY_USER = 40002;//匹配被用户取消
    public const int MATCH_NOT_EXISTS = 40003;//匹配不存在
    public const int IN_COMBAT = 40004;//用户已在战斗中
    public const int EVENT_CLOSED = 40005;//活动已关闭
    public const int TICKET_OVER = 40006;//活动门票超限
    public const int MAP_CHANGED = 40007;//站点地图发生了变化
    public const int NOT_IN_EVENT = 40008;//没有参与活动
    public const int IN_MATCHING = 40009;//匹配进行中
    public const int HAS_ACTOR_EVENT = 40010;//身份已参加活动
    public const int EVENT_NOT_EXIST = 40011;//该活动不存在
    public const int ACTOR_INFO_NOT_EXIST = 40012;//玩家信息不存在
    public const int EVENT_NOT_OPENED = 40013;//活动还没开放
    public const int EVENT_IS_OVER = 40014;//活动已结束
    public const int COMBAT_NOT_EXIST = 40015; //战斗不存在
    public const int SEASON_NOT_EXIST = 40016;//赛季不存在
    public const int USER_REMATCHING = 40017;//玩家已在匹配加速中
    public const int IN_EVENT = 40018;//玩家已在活动中
    public const int SEASON_NOT_OPEN = 40019;//赛季未开启
    public const int SEASON_CLOSED = 40020;//赛季已关闭
}
