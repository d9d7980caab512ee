/// <summary>
/// A combat form that also carries the owning actor's public profile.
/// </summary>
public class ActorCombatForm : CombatForm
{
    public ActorInfo actorInfo { get; set; }
}
