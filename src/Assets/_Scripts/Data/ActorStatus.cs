/*
 * Holds guide and intro flags that round-trip as JSON. Refresh sends the encoded status through
 * GameService.ChangeActorStatus, and GetRefreshResult checks the reply with
 * GameUtil.CheckResponse.
 */
using System;
using System.Collections.Generic;


public class ActorStatus
{
    public int guideIndex { get; set; }

    public List<int> guideWeakIndexList { get; set; }

    public bool canGetBonusEnterPvpIn24Hours { get; set; }

    public bool hasShowHeroesViewIntro { get; set; }

    public bool hasPassedAutoChessGuide { get; set; }

    public void Refresh()
    {
        GameService.ChangeActorStatus(ToJson(this), GetRefreshResult);
    }

    private void GetRefreshResult(ServiceResponse _response)
    {
        GameUtil.CheckResponse(_response, true, true);
    }

    public static String ToJson(ActorStatus _actorStatus)
    {
        return JSON.Encode(_actorStatus);
    }

    public static ActorStatus FromJson(String _str)
    {
        return JSON.Decode<ActorStatus>(_str);
    }
}
