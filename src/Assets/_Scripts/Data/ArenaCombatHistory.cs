/// <summary>
/// One arena history entry: time, rival, combat id, victory flag and ranking change.
/// </summary>
public class ArenaCombatHistory
{
    public long challengeTime { get; set; }
    
    public ActorInfo rival { get; set; }
    
    public long combatId { get; set; }
    
    public bool victory { get; set; }
    
    public int rankingChanges { get; set; }
}
