/*
 * Data shapes for Twitch tournaments. TwitchTournamentVO describes a tournament's id, title, time
 * window, entrant count and access-key flag. The state types wrap it with the player's code entry,
 * score, rank and match. The list and leaderboard responses carry several tournaments, or a top
 * list plus the player's own row, while TwitchTournamentData pairs one tournament with its ranked
 * players.
 */
using System.Collections.Generic;

public class TwitchTournamentStateVO {
    public bool codeEntered;
    public TwitchTournamentVO tournament;
    public int score;
    public int rank;
    public string matchId;
}

public class TwitchTournamentVO {
    public string tournamentId;
    public string title;
    public long startTime;
    public long endTime;
    public int playersEntered;
    public bool hasAccessKey;
}

public class TwitchTournamentStateUpdateVO {
    public TwitchTournamentStateVO twitchTournamentState;
}

public class TwitchTournamentListResponseVO {
    public List<TwitchTournamentVO> tournaments;
}

/// <summary>
/// The leaderboard payload sits one level down, under result.
/// </summary>
public class TwitchTournamentLeaderBoardVO {
    public TwitchTournamentLeaderBoardMessageVO result;
}

public class TwitchTournamentLeaderBoardMessageVO {
    public TwitchTournamentVO tournament;
    public List<LeadingBoardItem> topList;
    public LeadingBoardItem myRank;
}

public class TwitchTournamentData {
    // tournament info
    public TwitchTournamentVO tournament{ get; set; }

    // tournament rank list
    public List<RankPlayerVO> rankPlayerVOs { get; set; }
}
