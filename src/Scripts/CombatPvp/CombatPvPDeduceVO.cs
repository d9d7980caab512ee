/// <summary>
/// 实时对战的推演结果
/// </summary>
public class CombatPvPDeduceVO
{
    /// <summary>
    /// 4:战斗未结束（重启战斗） 1/3:战斗已经结束（发送FinishCombat，拿战报）
    /// </summary>
    public int state { get; set; }

    public string gameId { get; set; }
    public int subtype { get; set; }
    public string activityId { get; set; }
    /// <summary>
    /// The attacker and defender sides pair with the per-side think times and afk flags in
    /// combatPvpClientDataVo.
    /// </summary>
    public RaceActor attacker { get; set; }
    public RaceActor defender { get; set; }
    public CombatPvpClientDataVO combatPvpClientDataVo { get; set; }
}
