/*
 * Supplies the main city screen with actor data and turns framework notifications into C# events
 * that listeners subscribe to. Simple getters read the global GameData.actor. Service calls for
 * the prize dashboard, mailbox, title and face run asynchronously and act only when
 * GameUtil.CheckResponse accepts the response. HandleNotification maps each notice name to an
 * integer through a lazily built static table, then raises the matching event, stores the prize
 * dashboard, or forwards work to the view or the game event system. The country list is computed
 * once and cached in an instance field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MainCityViewModel : ViewModel
{
    #region Property

    #endregion

    #region Event

    public event Action ActorNameChange;
    public event Action ActorChanged;
    public event Action ActorExpChanged;

    public event Action EntrustChange;
    public event Action<ActorGuildDashboard> GuildDashBoardChange;
    public event Action<List<String>> ActorLevelUp;
    public event Action ActorFaceChanged;
    public event Action<List<ActorMail>> RefreshMailRedPoint;
    public event Action PvpRankChange;
    /// <summary>
    /// Last prize dashboard received through a notification; set in HandleNotification just before
    /// DispatchChange is called.
    /// </summary>
    private ActorPrizeDashboard actorPrizeDashBoard;

    #endregion
    #region Function

    public int GetActorLevel()
    {
        return GameData.actor.level;
    }

    public int GetCurrentExp()
    {
        return GameData.actor.exp;
    }

    /// <summary>
    /// Looks up the row for level + 1 and returns 0 when the table has no such row.
    /// </summary>
    public int GetNextLevelExp()
    {
        ActorLevel l = DataHelper.GetActorLevel(GameData.actor.level + 1);
        return l == null ? 0 : l.exp;
    }

    public string GetActorName()
    {
        return GameData.actor.name;
    }

    /// <summary>
    /// Fetches the dashboard and broadcasts it as Actor_prizeDashBoard_updated, a name this view
    /// model lists in InterestedNotifications, then asks the module manager to show the prize main
    /// module; nothing happens when the response check fails.
    /// </summary>
    public void GetPrizeDashboard()
    {
        GameService.PrizeDashboard(delegate(ServiceResponse response)
        {
            if (GameUtil.CheckResponse(response, true, true))
            {
                var result = response.message as Result<ActorPrizeDashboard>;
                var dot = result.result;
                dot.Notify("Actor_prizeDashBoard_updated", dot);
                APIGame.moduleManager.DispaterEventToModule("PrizeModule", "PrizeMainModule_show", null);
            }
        });
    }

    /// <summary>
    /// Same fetch and broadcast as the overload above, but runs the optional callback instead of
    /// opening the prize module.
    /// </summary>
    public void GetPrizeDashboard(Action callback)
    {
        GameService.PrizeDashboard(delegate(ServiceResponse response)
        {
            if (GameUtil.CheckResponse(response, true, true))
            {
                var result = response.message as Result<ActorPrizeDashboard>;
                var dot = result.result;
                dot.Notify("Actor_prizeDashBoard_updated", dot);
                if (callback != null)
                    callback();
            }
        });
    }

    /// <summary>
    /// Returns one country per belongTo group, sorted by sn, and caches the list so later calls
    /// return the same instance. When initialBean.IsCN() is true, countries in
    /// MERGED_TO_CN_COUNTRIES are skipped entirely.
    /// </summary>
    public List<Country> NoRepeatCountries()
    {
        if (_countries != null)
            return _countries;
        var dictionary = DataHelper.GetCountries();
        var list = dictionary.Values.ToList();
        bool isCn = GameData.initialBean.IsCN();
        _countries = new List<Country>();
        foreach (var item in list)
        {
            if (isCn && GameConstant.MERGED_TO_CN_COUNTRIES.Contains(item.countryCode))
                continue;
            if (_countries.Find(x => x.belongTo == item.belongTo) == null)
            {
                // Adds the group's owner entry looked up by belongTo, not the item itself; if A
                // and B both belong to A, only A is added, once. The indexer throws if belongTo is
                // not a key in the dictionary.
                _countries.Add(dictionary[item.belongTo]);
            }
        }
        // Sorting by sn makes the result independent of dictionary enumeration order.
        _countries.Sort((x, y) => x.sn.CompareTo(y.sn));
        return _countries;
    }
    #endregion

    public void CheckMailRedPoint(Action<List<ActorMail>> callback)
    {
        GameService.MailBox(delegate (ServiceResponse response)
        {
            if (GameUtil.CheckResponse(response, true, true))
            {
                // The callback receives the mail list only when the response check passes; on
                // failure it is never called.
                Result<List<ActorMail>> result = response.message as Result<List<ActorMail>>;

                List<ActorMail> data = result.result;

                if (callback != null)
                    callback(data);
            }
        });
    }

    public override string[] InterestedNotifications()
    {
        // Subscription list for HandleNotification; a name that reaches HandleNotification but is
        // absent from the key table only produces the debug log.
        return new string[] { "ACTOR_CHANGED", "NAME_CHANGED", "EXP_CHANGED", "LEVEL_CHANGED", "Actor_prizeDashBoard_updated", "ACTOR_PVP_RANK_CHANGE", "ENTRUST_CHANGE", "MAIN_GUILD_DASHBOARD_CHANGED", "MEMBERSHIP_CHANGED" };
    }


    public override void HandleNotification(Notice notice)
    {
        string name = notice.Name;
        if (name != null)
        {
            int key;
            // The table is static and built on first use, so every instance shares it; two names
            // map to 4 so both update the prize dashboard.
            if (_notificationKeys == null)
            {
                // Capacity 11 is only an initial size; the table holds twelve entries.
                _notificationKeys = new Dictionary<string, int>(11)
                {
                    {"ACTOR_CHANGED", 0},
                    {"EXP_CHANGED", 1},
                    {"NAME_CHANGED", 2},
                    {"LEVEL_CHANGED", 3},
                    {"Actor_checkin_updated", 4},
                    {"Actor_prizeDashBoard_updated", 4},
                    {"FACE_CHANGE", 5},
                    {"MONTHLY_CARD_CHANGED", 6},
                    {"ACTOR_PVP_RANK_CHANGE", 7},
                    {"ENTRUST_CHANGE", 8},
                    {"MAIN_GUILD_DASHBOARD_CHANGED", 9},
                    {"MEMBERSHIP_CHANGED", 10}
                };
            }
            // Unknown names, and a null name, fall through to the debug log at the end; every
            // matched case returns early.
            if (_notificationKeys.TryGetValue(name, out key))
            {
                switch (key)
                {
                    case 0:
                        // Each event is checked for null because raising an event with no
                        // subscribers would throw.
                        if (ActorChanged != null)
                            ActorChanged();
                        return;
                    case 1:
                        if (ActorExpChanged != null)
                            ActorExpChanged();
                        return;
                    case 2:
                        if (ActorNameChange != null)
                            ActorNameChange();
                        return;
                    case 3:
                        if (ActorLevelUp != null)
                        {
                            // Body is cast with as, so a body of another type reaches the handler
                            // as null.
                            var data = notice.Body as List<String>;

                            ActorLevelUp(data);
                        }
                        return;
                    case 4:
                        // Stores the body even when it is not an ActorPrizeDashboard, in which
                        // case the field becomes null, then calls DispatchChange.
                        actorPrizeDashBoard = notice.Body as ActorPrizeDashboard;
                        DispatchChange();
                        return;
                    case 5:
                        if (ActorFaceChanged != null)
                            ActorFaceChanged();
                        return;
                    case 6:
                        // Calls the main city view directly rather than raising an event.
                        APIGame.viewManager.GetView<MainCityView>().RefreshMonthlyCard();
                        return;
                    case 7:
                        if(PvpRankChange != null)
                            PvpRankChange();
                        return;
                    case 8:
                        if(EntrustChange != null)
                            EntrustChange();
                        return;
                    case 9:
                        if (GuildDashBoardChange != null)
                        {
                            GuildDashBoardChange(notice.Body as ActorGuildDashboard);
                        }
                        return;
                    case 10:
                        Log.Debug("=========================>>>>>>!!!!!!!");
                        // Membership updates are forwarded as a MEMBERSHIP_SYNC game event instead
                        // of a view model event.
                        Game.DispatchEvent("MEMBERSHIP_SYNC");
                        return;
                }
            }
        }
        Log.Debug("nothing to do !");
    }

    public List<int> SortFaceList(List<int> list)
    {
        // Sorts in place in descending order, so [3, 9, 5] becomes [9, 5, 3], and returns the same
        // list object.
        list.Sort((x, y) => -x.CompareTo(y));
        return list;
    }

    public List<PlayerTitleVO> GetCollectedTitles(List<int> unLocked)
    {
        var result = new List<PlayerTitleVO>();
        // Produces one unlocked title VO per id in the given order, duplicates included.
        for (int i = 0; i < unLocked.Count; i++)
        {
            Title title = DataHelper.GetTitle(unLocked[i]);

            PlayerTitleVO vo = PlayerTitleVO.TransformUnlockedTitle(title);
            result.Add(vo);
        }
        return result;
    }

    public List<PlayerTitleVO> GetUncollectedTitle(Dictionary<int, string> locked)
    {
        var result = new List<PlayerTitleVO>();

        // Each entry's string value is passed with its title to build the locked VO; output order
        // follows dictionary enumeration.
        foreach (var item in locked)
        {
            Title title = DataHelper.GetTitle(item.Key);

            PlayerTitleVO vo = PlayerTitleVO.TransformLockedTitle(title, item.Value);

            result.Add(vo);
        }

        return result;
    }

    public void ChangeTitle(int id)
    {
        // Shows the HUD before the request and removes it first in the callback regardless of the
        // response outcome; PLAYER_TITLE_CHANGE is dispatched only on success.
        HUDView.Show(null);
        GameService.ChangeTitle(id, response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true, true))
                APIGame.eventManager.Dispatcher(EventNotifyType.PLAYER_TITLE_CHANGE, null);
        });
    }

    public void ChangeFace(int id)
    {
        // Same HUD and dispatch pattern as ChangeTitle, dispatching PLAYER_INFO_FACE_CHANGE on
        // success.
        HUDView.Show(null);
        GameService.ChangeFace(id, response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true, true))
                APIGame.eventManager.Dispatcher(EventNotifyType.PLAYER_INFO_FACE_CHANGE, null);
        });
    }

    #region FiledStatement
    /// <summary>
    /// Cache filled by NoRepeatCountries; null until its first call.
    /// </summary>
    List<Country> _countries;
    private ActorSegPvpDashboard _mineDashboard;
    #endregion

    /// <summary>
    /// Shared by all instances and built lazily in HandleNotification.
    /// </summary>
    private static Dictionary<string, int> _notificationKeys;
}
