/*
 * Collects the current actor id, server id, channel name and membership flag from global game
 * state into string and bool fields. It also carries an optional session that defaults to null.
 */
using UnityEngine;

public class MatchVo
{

    public string session{get;set;}
    public string actorId { get; set; }
    public string serverId { get; set; }
    public string channel { get; set; }
    public bool vip { get; set; }

    public static MatchVo Initialize(string session = null)
    {
        var vo = new MatchVo();
        vo.actorId = GameData.actorId.ToString();
        vo.serverId = GameData.currentServer.id.ToString();
        vo.channel = GameConfig.Channel.name;
        vo.vip = GameData.actor.CheckMembership();
        vo.session = session;
        return vo;
    }

}
