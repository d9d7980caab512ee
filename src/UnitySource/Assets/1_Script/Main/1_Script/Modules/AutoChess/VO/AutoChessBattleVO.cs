using System.Collections.Generic;

/// <summary>
/// An auto-chess battle: its topic for the commands, its phase and round, the board map and the players.
/// </summary>
public class AutoChessBattleVO
{
    public string id { get; set; }

    public string topic { get; set; }

    public BattleStatus status { get; set; }

    public int round { get; set; }

    // Milliseconds until the next phase; the fight view counts it down.
    public int timeTillNextPhase { get; set; }

    public int siteMapId { get; set; }

    public int maxPlayerAmount { get; set; }

    public List<BattlePlayerVO> players { get; set; }

    public List<BattlePlayerVO> deadPlayers { get; set; }
}
