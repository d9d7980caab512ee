/*
 * A guild chest entry for an actor: its chest record, points, status, chest code and the guild
 * member.
 */
using UnityEngine;

public class ActorGuildChestVO : Model
{
    public long id { get; set; }
    public long actorId { get; set; }
    public GuildChestRecordVO guildChest { get; set; }
    public int points { get; set; }
    public int status { get; set; }
    public string chestCode { get; set; }
    public GuildMember member { get; set; }
}
