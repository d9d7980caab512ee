/// <summary>
/// 公会远征赛季的状态 (GuildExpeditionSeasonRecord.status, 服务器的数值)
/// </summary>
public enum SeasonStatus
{
    // 进行中
    ACTIVE = 1
}
