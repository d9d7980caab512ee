/// <summary>
/// Chest-opening reply with a code, an actor chest and a raw guildChest string.
/// </summary>
public class OpenActorGuildChestResultVO : Model
{
    public int code { get; set; }

    public ActorChest actorChest { get; set; }

    public string guildChest { get; set; }
}
