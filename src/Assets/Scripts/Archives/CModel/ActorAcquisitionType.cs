/// <summary>
/// 玩家获得物的类型 (Acquisition.targetType, 服务器的数值)
/// </summary>
public enum ActorAcquisitionType
{
    // 英雄卡牌
    MERCENARY = 1,

    // 资源 (金币等)
    RESOURCE = 4
}
