/*
 * Fetches leaderboard data from the game server for several ranking views and turns each response
 * into lists of display objects. The views are the PvP ladder's global, country and group boards,
 * the guild ladder, guild expedition rankings, a tournament board and weekly challenges. Each
 * fetch method shows the HUDView loading overlay and sends a GameService request. Its response
 * handler removes the overlay, checks the response with GameUtil.CheckResponse, copies the
 * player's own rank and score into the matching my* property and converts the top list, then
 * dispatches a "Rank_show" event to PlayerInfoModule, calls the caller's callback, or both. Ladder
 * and guild requests take their season from actorPvpLadderDashboard, which the Open* methods and
 * GetCurGuildRank load from GameData or fetch first; previous-season variants query that season id
 * minus one and fill the myLast* properties.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps state between calls: every my* value and stored board stays at its last fetched result
/// until the matching request succeeds again.
/// </summary>
public class RankListViewModel : ViewModel {
    /// <summary>
    /// Current-season group board from the last successful GetGroupRankList; null until then, and
    /// read by OpenRankList, GetPlayGroupStatus and GetGroupRankAward.
    /// </summary>
    private LeadingBoardVO _groupLeadingBoardVO;
    /// <summary>
    /// Previous-season group board from the last successful GetLastSeasonGroupRankList; null until
    /// then, read only by GetPlayLastGroupStatus and the LastGroupLeadingBoardVO getter.
    /// </summary>
    private LeadingBoardVO _lastGroupLeadingBoardVO;
    /// <summary>
    /// Its actorSeason.id gives the season for ladder and guild requests; methods that read it rely
    /// on OpenRankList, OpenGuildRankList, GetCurGuildRank or this setter having set it first.
    /// </summary>
    public ActorPvpLadderDashboard actorPvpLadderDashboard { get; set; }
    /// <summary>
    /// Own ranks and scores from the latest responses; each is reset to 0 when a successful
    /// response carries no own entry, so 0 covers both unranked and not yet fetched.
    /// </summary>
    public long myGlobalRank { get; set; }
    /// <summary>
    /// Set only by GetCountryRankListData; the country request stores no score.
    /// </summary>
    public long myCountryRank { get; set; }
    public double myLadderScore { get; set; }
    /// <summary>
    /// The myLast* values come from the same endpoints queried with the current season id minus
    /// one.
    /// </summary>
    public long myLastGlobalRank { get; set; }
    public long myLastCountryRank { get; set; }
    public double myLastLadderScore { get; set; }

    /// <summary>
    /// Guild ladder rank and score are set by GetGuildLadderRank; the expedition rank and points by
    /// GetGuildExpeditionRank.
    /// </summary>
    public int myGuildRank { get; set; }
    public int myGuildExpeditionRank { get; set; }
    public double myGuildLadderScore { get; set; }
    public int myGuildExpeditionPoint { get; set; }
    public int myLastGuildRank { get; set; }
    public double myLastGuildLadderScore { get; set; }

    public long myGroupRank { get; set; }
    public double myGroupScore { get; set; }
    public long myLastGroupRank { get; set; }
    public double myLastGroupScore { get; set; }

    /// <summary>
    /// Copied from the board on every successful group fetch; GetGroupRankAward filters by the
    /// stored board's grade, not by this property.
    /// </summary>
    public int myGroupGrade { get; set; }
    public int myLastGroupGrade { get; set; }

    /// <summary>
    /// Filled by GetWeeklyChallengeRank for the event last requested.
    /// </summary>
    public long myChallengeRank { get; set; }
    public double myChallengeScore { get; set; }

    public LeadingBoardVO GroupLeadingBoardVO
    {
        get { return _groupLeadingBoardVO; }
    }

    public LeadingBoardVO LastGroupLeadingBoardVO
    {
        get { return _lastGroupLeadingBoardVO; }
    }

    /// <summary>
    /// Entry point for the player ranking panel: first makes sure the PvP dashboard is known,
    /// taking it from GameData.initialBean and fetching it from the server only when that is null,
    /// then chooses which board to show.
    /// </summary>
    public void OpenRankList()
    {
        long actorId = GameData.actor.id;
        actorPvpLadderDashboard = GameData.initialBean.pvpDashboard;
        if (actorPvpLadderDashboard == null)
        {
            // Covers the dashboard request; the failure branches below remove it before returning.
            HUDView.Show(null);
            GameService.PvpLadderDashboard(new ServiceResponseHandler(delegate(ServiceResponse re)
            {
                // A transport-level failure ends the flow here without opening any panel.
                if(!re.ok)
                {
                    HUDView.Remove();
                    return;
                }
                if (GameUtil.CheckResponse(re))
                {
                    // A message of another type gives null from the as-cast and is handled like a
                    // failure.
                    Result<ActorPvpLadderDashboard> resultPvp = re.message as Result<ActorPvpLadderDashboard>;
                    if (resultPvp == null)
                    {
                        HUDView.Remove();
                        return;
                    }
                    // Stored so that later ladder calls in this class use the fetched season.
                    actorPvpLadderDashboard = resultPvp.result;
                    if (_groupLeadingBoardVO != null)
                    {
                        // If a group board was fetched before and has status 1 or an empty top
                        // list, the global ladder is shown instead. Otherwise, and also when no
                        // group board exists yet, the current season's group board is requested,
                        // which refreshes the stored board.
                        if (_groupLeadingBoardVO.status == 1 || _groupLeadingBoardVO.topList.Count == 0)
                        {
                            GetPVPLadderGlobalRank(true);
                        }
                        else
                        {
                            GetGroupRankList(actorPvpLadderDashboard.actorSeason.id, true, true);
                        }
                    }
                    else
                    {
                        GetGroupRankList(actorPvpLadderDashboard.actorSeason.id, true, true);
                    }
                }
                else
                {
                    HUDView.Remove();
                }
            }));
        }
        else
        {
            // Same choice as in the response handler above, made at once because the dashboard is
            // already available.
            if (_groupLeadingBoardVO != null)
            {
                if (_groupLeadingBoardVO.status == 1 || _groupLeadingBoardVO.topList.Count == 0)
                {
                    GetPVPLadderGlobalRank(true);
                }
                else
                {
                    GetGroupRankList(actorPvpLadderDashboard.actorSeason.id, true, true);
                }
            }
            else
            {
                GetGroupRankList(actorPvpLadderDashboard.actorSeason.id, true, true);
            }
        }
    }

    /// <summary>
    /// Requests the current season's global ladder and stores the player's rank and score. It
    /// converts every top-list entry in server order, then optionally raises Rank_show with the
    /// list and passes the same list to callback. When CheckResponse fails, neither the panel nor
    /// the callback is triggered.
    /// </summary>
    public void GetPVPLadderGlobalRank(bool _showPanel, Action<List<RankPlayerVO>> callback = null)
    {
        HUDView.Show(null);
        GameService.GetPVPLadderGlobalRank(actorPvpLadderDashboard.actorSeason.id, GameData.actor.id, new ServiceResponseHandler(delegate (ServiceResponse response)
        {
            // The overlay is removed before the result check, so it also disappears on failed
            // responses.
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                LeadingBoardVO resultRank = response.message as LeadingBoardVO;
                // No own entry means the player is not on this board; rank and score then read 0.
                if(resultRank.myRank != null)
                {
                    myGlobalRank = resultRank.myRank.rank;
                    myLadderScore = resultRank.myRank.score;
                }
                else
                {
                    myGlobalRank = 0;
                    myLadderScore = 0;
                }
                List<LeadingBoardItem> topList = resultRank.topList;
                List<RankPlayerVO> list = new List<RankPlayerVO>();
                foreach (LeadingBoardItem item in topList)
                {
                    RankPlayerVO rankPlayerVO = RankPlayerVO.TransformLeadingBoardItem(item);
                    list.Add(rankPlayerVO);
                }
                if(_showPanel)
                {
                    APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "Rank_show", list);
                }
                if (callback != null)
                {
                    callback(list);
                }
            }
        }));
    }

    /// <summary>
    /// Fetches the tournament leaderboard and hands its top list, own rank and tournament data to
    /// OpenRanklistViewFormLeadingBoard, which builds and delivers the result.
    /// </summary>
    public void GetTournamentRank(bool _showPanel, Action<TwitchTournamentData> callback = null)
    {
        HUDView.Show(null);
        GameService.PostGetTwitchTournamentLeaderboard(GameData.actorId, new ServiceResponseHandler(delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                TwitchTournamentLeaderBoardVO result = response.message as TwitchTournamentLeaderBoardVO;
                OpenRanklistViewFormLeadingBoard(result.result.topList, result.result.myRank, result.result.tournament, _showPanel, callback);
            }
        }));
    }

    /// <summary>
    /// Fetches guild expedition rankings for the current expedition season held in GameData; no
    /// panel is opened, so the result only reaches the caller through callback.
    /// </summary>
    public void GetGuildExpeditionRank(Action<GuildExpeditionSeasonRankingResultVO> callback = null)
    {
        HUDView.Show(null);
        GameService.GetGuildExpeditionSeasonRankings(GameData.actorGuildExpeditionDashboard.currentSeason.season.id, new ServiceResponseHandler(delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                Result<GuildExpeditionSeasonRankingResultVO> result = response.message as Result<GuildExpeditionSeasonRankingResultVO>;
                // A null ranking entry means the guild is not ranked on this board; rank and
                // points then read 0.
                if(result.result.myGuildExpeditionRankingVo != null)
                {
                    myGuildExpeditionRank = result.result.myGuildExpeditionRankingVo.ranking;
                    myGuildExpeditionPoint = result.result.myGuildExpeditionRankingVo.points;
                }
                else
                {
                    myGuildExpeditionRank = 0;
                    myGuildExpeditionPoint = 0;
                }
                if (callback != null)
                {
                    callback(result.result);
                }
            }
        }));
    }

    /// <summary>
    /// Shared tail of GetTournamentRank. It writes the same myGlobalRank and myLadderScore as the
    /// global ladder, so after a tournament fetch those hold tournament figures until the next
    /// global ladder response. The converted list and tournament info go into one
    /// TwitchTournamentData, which is both the Rank_show payload and the callback argument.
    /// </summary>
    private void OpenRanklistViewFormLeadingBoard(List<LeadingBoardItem> list, LeadingBoardItem myRank, TwitchTournamentVO tVo,bool _showPanel, Action<TwitchTournamentData> callback = null)
    {
        if (myRank != null)
        {
            myGlobalRank = myRank.rank;
            myLadderScore = myRank.score;
        }
        else
        {
            myGlobalRank = 0;
            myLadderScore = 0;
        }
        List<LeadingBoardItem> topList = list;
        List<RankPlayerVO> rList = new List<RankPlayerVO>();
        foreach (LeadingBoardItem item in topList)
        {
            RankPlayerVO rankPlayerVO = RankPlayerVO.TransformLeadingBoardItem(item);
            rList.Add(rankPlayerVO);
        }
        TwitchTournamentData tList = new TwitchTournamentData();
        tList.tournament = tVo;
        tList.rankPlayerVOs = rList;
        if (_showPanel)
        {
            APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "Rank_show", tList);
        }
        if (callback != null)
        {
            callback(tList);
        }
    }

    /// <summary>
    /// Fetches one weekly event's leaderboard in the current UI language and keeps own rank and
    /// score in the myChallenge* values. It wraps event id, event data and converted players in a
    /// WeeklyEventVo for the panel and callback.
    /// </summary>
    public void GetWeeklyChallengeRank(bool _showPanel, long _eventId, Action<WeeklyEventVo> callback=null)
    { 
        HUDView.Show(null);
        GameService.GetWeeklyChallengeRank(GameData.actor.id, APIGame.languageManager.language, _eventId, new ServiceResponseHandler(delegate (ServiceResponse response)
        { 
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                Result<WeeklyEventLeaderBoardVO> result = response.message as Result<WeeklyEventLeaderBoardVO>;
                if (result.result.myRank != null)
                { 
                    myChallengeRank = result.result.myRank.rank;
                    myChallengeScore = result.result.myRank.score;
                }
                else
                { 
                    myChallengeRank = 0;
                    myChallengeScore = 0;
                }
                List<LeadingBoardItem> topList = result.result.topList;
                List<RankPlayerVO> list = new List<RankPlayerVO>();
                foreach (LeadingBoardItem item in topList)
                { 
                    RankPlayerVO rankPlayerVO = RankPlayerVO.TransformLeadingBoardItem(item);
                    list.Add(rankPlayerVO);
                }
                WeeklyEventVo tEventVo = new WeeklyEventVo(); 
                tEventVo.eventId = result.result.eventId;
                tEventVo.events = result.result.events;
                tEventVo.rankPlayerVO = list;
                if (_showPanel)
                {
                    APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "Rank_show", tEventVo);
                }
                if (callback != null)
                {
                    callback(tEventVo);
                }
            }
        }));
    }

    /// <summary>
    /// Fetches the current season's board for one country. Only the rank is stored, and the
    /// converted list always goes to callback, which therefore has to be non-null. A null top list
    /// yields an empty list.
    /// </summary>
    public void GetCountryRankListData(string countryCode, Action<List<RankPlayerVO>> callback)
    {
        HUDView.Show(null);
        GameService.GetPVPLadderCountryRank(actorPvpLadderDashboard.actorSeason.id, GameData.actor.id, countryCode, new ServiceResponseHandler(delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                LeadingBoardVO resultRank = response.message as LeadingBoardVO;
                if (resultRank.myRank != null)
                {
                    myCountryRank = resultRank.myRank.rank;
                }
                else
                {
                    myCountryRank = 0;
                }
                List<LeadingBoardItem> topList = resultRank.topList;
                List<RankPlayerVO> list = new List<RankPlayerVO>();
                if (topList != null)
                {
                    foreach (LeadingBoardItem item in topList)
                    {
                        RankPlayerVO rankPlayerVO = RankPlayerVO.TransformLeadingBoardItem(item);
                        list.Add(rankPlayerVO);
                    }
                }
                callback(list);
            }
        }));
    }

    /// <summary>
    /// Previous-season global ladder: the season id is the current one minus one, so 12 becomes 11.
    /// Results land in myLastGlobalRank and myLastLadderScore, and the list goes to callback
    /// without opening a panel.
    /// </summary>
    public void GetLastSeasonGlobalRank(Action<List<RankPlayerVO>> callbcak)
    {
        HUDView.Show(null);
        GameService.GetPVPLadderGlobalRank(actorPvpLadderDashboard.actorSeason.id - 1, GameData.actor.id, new ServiceResponseHandler(delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                LeadingBoardVO resultRank = response.message as LeadingBoardVO;
                if (resultRank.myRank != null)
                {
                    myLastGlobalRank = resultRank.myRank.rank;
                    myLastLadderScore = resultRank.myRank.score;
                }
                else
                {
                    myLastGlobalRank = 0;
                    myLastLadderScore = 0;
                }
                List<LeadingBoardItem> topList = resultRank.topList;
                List<RankPlayerVO> list = new List<RankPlayerVO>();
                if (topList != null)
                {
                    foreach (LeadingBoardItem item in topList)
                    {
                        RankPlayerVO rankPlayerVO = RankPlayerVO.TransformLeadingBoardItem(item);
                        list.Add(rankPlayerVO);
                    }
                }
                callbcak(list);
            }
        }));
    }

    /// <summary>
    /// Country board for the previous season; stores only myLastCountryRank and always passes the
    /// list to callback.
    /// </summary>
    public void GetLastSeasonCountryRank(string countryCode, Action<List<RankPlayerVO>> callback)
    {
        HUDView.Show(null);
        GameService.GetPVPLadderCountryRank(actorPvpLadderDashboard.actorSeason.id - 1, GameData.actor.id, countryCode, new ServiceResponseHandler(delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                LeadingBoardVO resultRank = response.message as LeadingBoardVO;
                if (resultRank.myRank != null)
                {
                    myLastCountryRank = resultRank.myRank.rank;
                }
                else
                {
                    myLastCountryRank = 0;
                }
                List<LeadingBoardItem> topList = resultRank.topList;
                List<RankPlayerVO> list = new List<RankPlayerVO>();
                if (topList != null)
                {
                    foreach (LeadingBoardItem item in topList)
                    {
                        RankPlayerVO rankPlayerVO = RankPlayerVO.TransformLeadingBoardItem(item);
                        list.Add(rankPlayerVO);
                    }
                }
                callback(list);
            }
        }));
    }

    /// <summary>
    /// Guild counterpart of OpenRankList: gets the dashboard the same way, then calls
    /// GetGuildLadderRank without a callback so the guild list opens in the Rank_show panel.
    /// </summary>
    public void OpenGuildRankList()
    {
        long actorId = GameData.actor.id;
        actorPvpLadderDashboard = GameData.initialBean.pvpDashboard;
        if (actorPvpLadderDashboard == null)
        {
            HUDView.Show(null);
            GameService.PvpLadderDashboard(new ServiceResponseHandler(delegate (ServiceResponse re)
            {
                if (!re.ok)
                {
                    HUDView.Remove();
                    return;
                }
                if (GameUtil.CheckResponse(re))
                {
                    Result<ActorPvpLadderDashboard> resultPvp = re.message as Result<ActorPvpLadderDashboard>;
                    if (resultPvp == null)
                    {
                        HUDView.Remove();
                        return;
                    }
                    actorPvpLadderDashboard = resultPvp.result;
                    GetGuildLadderRank(actorPvpLadderDashboard.actorSeason.id, actorId);
                }
                else
                {
                    HUDView.Remove();
                }
            }));
        }
        else
        {
            GetGuildLadderRank(actorPvpLadderDashboard.actorSeason.id, actorId);
        }
    }

    /// <summary>
    /// Fetches the guild ladder for the given season and actor and stores the player's guild rank
    /// and score. Delivery is exclusive: with no callBack the list is dispatched to the panel, and
    /// with one it goes to callBack only.
    /// </summary>
    public void GetGuildLadderRank(int seasonId, long actorId, Action<List<RankGuildVO>> callBack = null)
    {
        HUDView.Show(null);
        GameService.GetGuildRank(seasonId, actorId, new ServiceResponseHandler(delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                ClanLeadingBoardVO resultRank = response.message as ClanLeadingBoardVO;
                if (resultRank.myRank != null)
                {
                    myGuildRank = resultRank.myRank.rank;
                    myGuildLadderScore = resultRank.myRank.score;
                }
                else
                {
                    myGuildRank = 0;
                    myGuildLadderScore = 0;
                }
                List<ClanBoardItem> topList = resultRank.topList;
                List<RankGuildVO> list = new List<RankGuildVO>();
                if (topList != null)
                {
                    foreach (ClanBoardItem item in topList)
                    {
                        RankGuildVO rankPlayerVO = RankGuildVO.TransformClanBoardItem(item);
                        list.Add(rankPlayerVO);
                    }
                }
                if(callBack == null)
                {
                    APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "Rank_show", list);
                }
                else
                {
                    callBack(list);
                }
            }
        }));
    }

    /// <summary>
    /// Like OpenGuildRankList but forwards callBack, so the current-season guild list comes back to
    /// the caller instead of opening the panel.
    /// </summary>
    public void GetCurGuildRank(Action<List<RankGuildVO>> callBack)
    {
        long actorId = GameData.actor.id;
        actorPvpLadderDashboard = GameData.initialBean.pvpDashboard;
        if (actorPvpLadderDashboard == null)
        {
            HUDView.Show(null);
            GameService.PvpLadderDashboard(new ServiceResponseHandler(delegate (ServiceResponse re)
            {
                if (!re.ok)
                {
                    HUDView.Remove();
                    return;
                }
                if (GameUtil.CheckResponse(re))
                {
                    Result<ActorPvpLadderDashboard> resultPvp = re.message as Result<ActorPvpLadderDashboard>;
                    if (resultPvp == null)
                    {
                        HUDView.Remove();
                        return;
                    }
                    actorPvpLadderDashboard = resultPvp.result;
                    GetGuildLadderRank(actorPvpLadderDashboard.actorSeason.id, actorId, callBack);
                }
                else
                {
                    HUDView.Remove();
                }
            }));
        }
        else
        {
            GetGuildLadderRank(actorPvpLadderDashboard.actorSeason.id, actorId, callBack);
        }
    }

    /// <summary>
    /// Same request as GetGuildLadderRank, but results go to the myLastGuild* values and the list
    /// is only passed to callBack, which has to be non-null; the caller picks the season.
    /// </summary>
    public void GetLastGuildLadderRank(int seasonId, long actorId, Action<List<RankGuildVO>> callBack)
    {
        HUDView.Show(null);
        GameService.GetGuildRank(seasonId, actorId, new ServiceResponseHandler(delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                ClanLeadingBoardVO resultRank = response.message as ClanLeadingBoardVO;
                if (resultRank.myRank != null)
                {
                    myLastGuildRank = resultRank.myRank.rank;
                    myLastGuildLadderScore = resultRank.myRank.score;
                }
                else
                {
                    myLastGuildRank = 0;
                    myLastGuildLadderScore = 0;
                }
                List<ClanBoardItem> topList = resultRank.topList;
                List<RankGuildVO> list = new List<RankGuildVO>();
                if (topList != null)
                {
                    foreach (ClanBoardItem item in topList)
                    {
                        RankGuildVO rankPlayerVO = RankGuildVO.TransformClanBoardItem(item);
                        list.Add(rankPlayerVO);
                    }
                }
                callBack(list);
            }
        }));
    }

    /// <summary>
    /// Fetches the player's group board for a season; _showHUD false runs it without showing or
    /// removing the overlay. The response replaces the stored current group board whatever seasonId
    /// was passed, and its grade goes to myGroupGrade.
    /// </summary>
    public void GetGroupRankList(int seasonId, bool _showHUD = true, bool _showPanel = true,Action<List<RankPlayerVO>> callback = null)
    {
        if(_showHUD)
        {
            HUDView.Show(null);
        }
        
        GameService.GetGroupLeadingboard(GameData.actor.id, seasonId, new ServiceResponseHandler(delegate (ServiceResponse response)
        {
            if (_showHUD)
            {
                HUDView.Remove();
            }
            if (GameUtil.CheckResponse(response))
            {
                LeadingBoardVO resultRank = response.message as LeadingBoardVO;
                _groupLeadingBoardVO = resultRank;
                myGroupGrade = _groupLeadingBoardVO.grade;
                if (resultRank.myRank != null)
                {
                    myGroupRank = resultRank.myRank.rank;
                    myGroupScore = resultRank.myRank.score;
                }
                else
                {
                    myGroupRank = 0;
                    myGroupScore = 0;
                }
                List<LeadingBoardItem> topList = resultRank.topList;
                // List.Sort works in place, so the top list inside the stored board ends up
                // ordered by rank as well.
                topList.Sort(delegate (LeadingBoardItem x, LeadingBoardItem y)
                {
                    return x.rank.CompareTo(y.rank);
                });
                List<RankPlayerVO> list = new List<RankPlayerVO>();
                for (int i = 0; i < topList.Count; i++)
                {
                    LeadingBoardItem item = topList[i];
                    RankPlayerVO rankPlayerVO = RankPlayerVO.TransformLeadingBoardItem(item);
                    // Ties: an entry whose ladderScore equals the previous entry's takes that
                    // entry's ladderRank. With scores 500, 500, 400 the second entry gets the
                    // first one's ladderRank and the third keeps its own. A longer run of equal
                    // scores all inherit from the first of the run, because each copies an already
                    // copied value.
                    if (list.Count > 0 && rankPlayerVO.ladderScore == list[list.Count - 1].ladderScore)
                    {
                        rankPlayerVO.ladderRank = list[list.Count - 1].ladderRank;
                    }
                    list.Add(rankPlayerVO);
                }
                if (_showPanel)
                {
                    APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "Rank_show", list);
                }
                if( callback != null)
                {
                    callback(list);
                }
            }
        }));
    }

    /// <summary>
    /// Previous-season group board (current season id minus one): stored as the last group board,
    /// with grade, rank and score in the myLast* values. It is sorted and tie-ranked like
    /// GetGroupRankList and handed to callback only.
    /// </summary>
    public void GetLastSeasonGroupRankList(Action<List<RankPlayerVO>> callback)
    {
        HUDView.Show(null);
        GameService.GetGroupLeadingboard(GameData.actor.id, actorPvpLadderDashboard.actorSeason.id - 1, new ServiceResponseHandler(delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                LeadingBoardVO resultRank = response.message as LeadingBoardVO;
                _lastGroupLeadingBoardVO = resultRank;
                myLastGroupGrade = _lastGroupLeadingBoardVO.grade;
                if (resultRank.myRank != null)
                {
                    myLastGroupRank = resultRank.myRank.rank;
                    myLastGroupScore = resultRank.myRank.score;
                }
                else
                {
                    myLastGroupRank = 0;
                    myLastGroupScore = 0;
                }
                List<LeadingBoardItem> topList = resultRank.topList;
                topList.Sort(delegate (LeadingBoardItem x, LeadingBoardItem y)
                {
                    return x.rank.CompareTo(y.rank);
                });
                List<RankPlayerVO> list = new List<RankPlayerVO>();
                for (int i = 0; i < topList.Count; i++)
                {
                    LeadingBoardItem item = topList[i];
                    RankPlayerVO rankPlayerVO = RankPlayerVO.TransformLeadingBoardItem(item);
                    if (list.Count > 0 && rankPlayerVO.ladderScore == list[list.Count - 1].ladderScore)
                    {
                        rankPlayerVO.ladderRank = list[list.Count - 1].ladderRank;
                    }
                    list.Add(rankPlayerVO);
                }
                callback(list);
            }
        }));
    }

    /// <summary>
    /// Status of the stored current group board, or 0 when none has been fetched; OpenRankList
    /// treats status 1 as a reason to show the global ladder instead.
    /// </summary>
    public int GetPlayGroupStatus()
    {
        if (_groupLeadingBoardVO == null)
        {
            return 0;
        }
        return _groupLeadingBoardVO.status;
    }

    /// <summary>
    /// Same for the previous-season board; 0 until GetLastSeasonGroupRankList has succeeded.
    /// </summary>
    public int GetPlayLastGroupStatus()
    {
        if (_lastGroupLeadingBoardVO == null)
        {
            return 0;
        }
        return _lastGroupLeadingBoardVO.status;
    }

    /// <summary>
    /// Builds the reward table for the stored group board's grade. It keeps the configured ladder
    /// group rewards whose ladderGrade matches, orders them by ranking ascending and wraps each in
    /// a RankingAwardVO. Returns null when no group board has been fetched and an empty list when
    /// no reward matches the grade.
    /// </summary>
    public List<RankingAwardVO> GetGroupRankAward()
    {
        if (_groupLeadingBoardVO == null)
        {
            return null;
        }
        List<RankingAwardVO> rankingAwards = new List<RankingAwardVO>();
        List<LadderGroupReward> rankingRewards = DataHelper.GetLadderGroupRewards();
        List<LadderGroupReward> groupRewards = new List<LadderGroupReward>();
        foreach (LadderGroupReward reward in rankingRewards)
        {
            if (reward.ladderGrade == _groupLeadingBoardVO.grade)
            {
                groupRewards.Add(reward);
            }
        }
        groupRewards.Sort(delegate (LadderGroupReward x, LadderGroupReward y)
        {
            return x.ranking.CompareTo(y.ranking);
        });
        for (int i = 0; i < groupRewards.Count; i++)
        {
            rankingAwards.Add(RankingAwardVO.Initialize(groupRewards[i]));
        }
        return rankingAwards;
    }
}
