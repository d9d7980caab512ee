/// <summary>
/// The kind of a charging skill (SkillProcess.chargeType): its charge split or not.
/// </summary>
public enum ChargeType
{
    NOTSPLIT,
    SPLIT
}
