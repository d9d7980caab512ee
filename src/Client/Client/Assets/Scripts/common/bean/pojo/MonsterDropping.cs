/// <summary>
/// Table: monster_dropping.
/// </summary>
public class MonsterDropping
{
    /// <summary>
    /// Lists the mercenary ids tied to one instance.
    /// </summary>
    public int instanceId { get; set; }
    public int[] mercenaries { get; set; }
}
