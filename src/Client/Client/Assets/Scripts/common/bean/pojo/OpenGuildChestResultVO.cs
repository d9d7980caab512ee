/// <summary>
/// Reply with a code, an ActorGuildChestVO and a raw guildChest string.
/// </summary>
public class OpenGuildChestResultVO : Model
{
	public int code { get; set; }

	public ActorGuildChestVO actorChest { get; set; }

	public string guildChest { get; set; }
}
