/// <summary>
/// The action a buff's own model plays: attacking, defending, or being summoned.
/// </summary>
public enum BuffState
{
    attack,
    defense,
    summon
}
