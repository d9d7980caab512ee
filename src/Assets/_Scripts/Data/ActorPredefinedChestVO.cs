/// <summary>
/// A player chest that also carries a string serial number.
/// </summary>
public class ActorPredefinedChestVO : ActorChest
{
    public string sn { get; set; }
}
