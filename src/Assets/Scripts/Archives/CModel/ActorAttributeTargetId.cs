/// <summary>
/// Acquisition.targetId of the actor attributes whose amount names a face or a title.
/// </summary>
public enum ActorAttributeTargetId
{
    FACE = 6,
    TITLE = 7
}
