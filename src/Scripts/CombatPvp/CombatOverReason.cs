/// <summary>
/// Why a player-against-player battle ended (CombatPvpCombatResultVO.reason from the server): a team was
/// beaten, the round limit was reached, a player surrendered, or a player ran out of time too often.
/// </summary>
public enum CombatOverReason
{
    NORMAL,
    ROUND_LIMIT,
    SURRENDER,
    TIMEOUT
}
