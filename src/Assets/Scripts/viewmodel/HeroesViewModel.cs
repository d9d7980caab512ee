/*
 * Builds and serves the hero card lists for the heroes screen and runs mercenary upgrades against
 * the server. Init fills three cached lists from GameData.actor.mercenaries and the full mercenary
 * table, and must run before the list properties, Filtrate or the next/previous lookups are used.
 * Filtrate narrows the collected list by the tag filter in FiltrateType, and collected navigation
 * walks that filtered result, while uncollected navigation walks the cached list. An upgrade
 * snapshots the actor's level state, calls the server, then updates local data and raises the view
 * events; notices raise the same refresh events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HeroesViewModel : ViewModel
{
    /// <summary>
    /// Cached lists set by Init; they stay null until then, and later changes to actor data don't
    /// reach them until Init runs again.
    /// </summary>
    private List<HeroCardVO> _collectedMercenaries = null;
    private List<HeroCardVO> _uncollectedMercenaries = null;
    private List<HeroCardVO> _comingSoonMercenaries = null;
    /// <summary>
    /// Raised with the mercenary record after an upgrade attempt finishes, whether the server
    /// accepted it or the data was resynced.
    /// </summary>
    public event Action<ActorMercenary> UpgradeHero;
    public event Action RefreshHeroesView;
    public event Action<int> RefreshHeroDetail;
    /// <summary>
    /// Actor level, exp and fitness captured at the start of the latest UpgradeActorMercenary call,
    /// even when that call then returns early.
    /// </summary>
    private ActorBeforLevelUp _actorBeforLevelUp;
    private int _filtrateType = 0; // 0:not conditions

    private int _testLevel = 2;

    public HeroesViewModel()
    {}

    public ActorBeforLevelUp actoBeforLevelUp
    {
        get { return _actorBeforLevelUp; }
        set { _actorBeforLevelUp = value; }
    }

    public int FiltrateType
    {
        get { return _filtrateType; }
        set { _filtrateType = value; }
    }

    public void Init()
    {
        this._collectedMercenaries = this.GetCollectedMercenaries();
        this._uncollectedMercenaries = this.GetUncollectedMercenaries();
        this._comingSoonMercenaries = this.GetComingSoonMercenaries();
    }

    public List<HeroCardVO> collectedMercenaries
    {
        get { return this._collectedMercenaries; }
    }

    public List<HeroCardVO> uncollectedMercenaries
    {
        get { return this._uncollectedMercenaries; }
    }

    public List<HeroCardVO> comingSoonMercenaries
    {
        get { return this._comingSoonMercenaries; }
    }

    private List<HeroCardVO> GetCollectedMercenaries()
    {
        IntJsonMap<ActorMercenary> mercenaries = GameData.actor.mercenaries;
        // Every owned mercenary becomes a card, flagged new when its id is in the actor's
        // newMercenaries; the order comes from the actor's SortHeroesData comparer.
        List<HeroCardVO> list = mercenaries.Values.Map(am => {
            HeroCardVO vo = HeroCardVO.TransformActorMercenary(am);
            vo.isNew = GameData.actor.newMercenaries.Contains(am.mercenaryId);
            return vo;
        });
        list.Sort(GameData.actor.SortHeroesData);
        return list;
    }

    private List<HeroCardVO> GetUncollectedMercenaries()
    {
        Dictionary<int, Mercenary> allMercenaries = DataHelper.GetMercenaries();
        IntJsonMap<ActorMercenary> mercenaries = GameData.actor.mercenaries;
        List<HeroCardVO> list = new List<HeroCardVO>();
        foreach (var kv in allMercenaries)
        {
            if (!mercenaries.ContainsKey(kv.Key))
            {
                // Unowned mercenaries with hidden value 2 go to the coming-soon list instead, and
                // those with value 3 appear in neither list.
                if (kv.Value.mercenaryHidden () != 2 && kv.Value.mercenaryHidden () != 3)
                {
                    HeroCardVO vo = HeroCardVO.TransformMercenary(kv.Value);
                    list.Add(vo);
                }
            }
        }
        // Orders by minimum actor level, then by id. Example: (level 5, id 7), (level 3, id 9),
        // (level 3, id 2) sorts to ids 2, 9, 7.
        list.Sort((vo1, vo2) => {
            if (vo1.minActorLevel != vo2.minActorLevel)
            {
                return vo1.minActorLevel.CompareTo(vo2.minActorLevel);
            }
            else
            {
                return vo1.id.CompareTo(vo2.id);
            }
        });
        return list;
    }

    private List<HeroCardVO> GetComingSoonMercenaries()
    {
        Dictionary<int, Mercenary> allMercenaries = DataHelper.GetMercenaries();
        IntJsonMap<ActorMercenary> mercenaries = GameData.actor.mercenaries;
        List<HeroCardVO> list = new List<HeroCardVO>();
        foreach (var kv in allMercenaries)
        {
            if (!mercenaries.ContainsKey(kv.Key))
            {
                if (kv.Value.mercenaryHidden() == 2)
                {
                    HeroCardVO vo = HeroCardVO.TransformMercenary(kv.Value);
                    list.Add(vo);
                }
            }
        }
        list.Sort((vo1, vo2) => {
            if (vo1.minActorLevel != vo2.minActorLevel)
            {
                return vo1.minActorLevel.CompareTo(vo2.minActorLevel);
            }
            else
            {
                return vo1.id.CompareTo(vo2.id);
            }
        });
        return list;
    }

    public int GetCollectedPreviousMercenaryId(int currentMercenaryId)
    {
        // Works on the filtered list, so the step stays inside the current tag filter.
        List<HeroCardVO> filtrated = Filtrate();
        int currentSelectedIndex = filtrated.FindIndex(vo => vo.id == currentMercenaryId);
        // Index 0 or not found (-1) wraps to the last card. Example with 5 cards: index 0 gives 4,
        // index 3 gives 2. The list needs at least one card.
        currentSelectedIndex = currentSelectedIndex > 0 ? --currentSelectedIndex : filtrated.Count - 1;

        return filtrated[currentSelectedIndex].id;
    }

    public int GetCollectedNextMercenaryId(int currentMercenaryId)
    {
        List<HeroCardVO> filtrated = Filtrate();

        int currentSelectedIndex = filtrated.FindIndex(vo => vo.id == currentMercenaryId);
        // Not found, or on the last card, wraps to index 0. Example with 5 cards: index 4 gives 0,
        // index 1 gives 2.
        currentSelectedIndex = currentSelectedIndex != -1 && currentSelectedIndex < filtrated.Count - 1 ? ++currentSelectedIndex : 0;

        return filtrated[currentSelectedIndex].id;
    }

    public int GetUncollectedPreviousMercenaryId(int currentMercenaryId)
    {
        // Uses the cached list from Init rather than a fresh filter, with the same wrap rules as
        // the collected lookups.
        int currentSelectedIndex = _uncollectedMercenaries.FindIndex(vo => vo.id == currentMercenaryId);
        currentSelectedIndex = currentSelectedIndex > 0 ? --currentSelectedIndex : _uncollectedMercenaries.Count - 1;
        return _uncollectedMercenaries[currentSelectedIndex].id;
    }

    public int GetUncollectedNextMercenaryId(int currentMercenaryId)
    {
        int currentSelectedIndex = _uncollectedMercenaries.FindIndex(vo => vo.id == currentMercenaryId);
        currentSelectedIndex = currentSelectedIndex != -1 && currentSelectedIndex < _uncollectedMercenaries.Count - 1 ? ++currentSelectedIndex : 0;
        return _uncollectedMercenaries[currentSelectedIndex].id;
    }

    public void UpgradeActorMercenary(int mercenaryId, Action callback)
    {
        // The snapshot is taken before any check, so it is refreshed even when the mercenary is
        // missing or CheckUpgrade fails.
        this._actorBeforLevelUp = new ActorBeforLevelUp();
        this._actorBeforLevelUp.level = GameData.actor.level;
        this._actorBeforLevelUp.exp = GameData.actor.exp;
        this._actorBeforLevelUp.fitness = GameData.actor.fitness;
        ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(mercenaryId);
        if (actorMercenary == null)
        {
            return;
        }
        Log.Debug(string.Format(">>>Before Upgrade<<<level:{0},amount:{1},guildPoint:{2}", actorMercenary.level, actorMercenary.amount, GameData.actor.guildPoints));
        // Guild points and money entry 91 are read before the request so their drops can be
        // reported once the server has answered.
        int beforeGuildPoint = GameData.actor.guildPoints;
        var checkResult = actorMercenary.CheckUpgrade();
        if (!checkResult.success)
        {
            Log.Warn("CheckUpgrade failed:", checkResult.message);
            return;
        }

        HUDView.Show();
        long goldAmount = GameData.actor.GetMoney(91).amount;
        // Asks for exactly one level above the local level; the local check above must pass first,
        // or no request is sent.
        GameService.UpgradeMercenary(mercenaryId, actorMercenary.level + 1, new ServiceResponseHandler(delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, false, true))
            {
                Result<ActorMercenary> result = response.message as Result<ActorMercenary>;
                // Only level and amount are copied from the server result into the local record,
                // which the callback and events then see.
                actorMercenary.level = result.result.level;
                actorMercenary.amount = result.result.amount;
                callback();
                this.UpgradeHero(actorMercenary);
                Log.Debug(
                    string.Format(">>>After Upgrade<<<level:{0},amount:{1},guildPoint:{2}", 
                        actorMercenary.level, 
                        actorMercenary.amount, 
                        GameData.actor.guildPoints)
                );
                GameData.actor.Notify("ACTOR_MERCENARY_LEVEL_CHANGED", actorMercenary);
                Trigger.Fire("MERCENARY_LEVEL_UP");
                if (RefreshHeroesView != null)
                {
                    RefreshHeroesView();
                }
                APIGame.ddnaManager.SendUserAction("monster", "levelup", actorMercenary.mercenaryId.ToString(), actorMercenary.level.ToString(), string.Empty);

                // Reports the guild point drop only when it changed. Example: 120 before and 100
                // after reports 20.
                var afterGuildPoint = GameData.actor.guildPoints;
                if (beforeGuildPoint!=afterGuildPoint){
                    int reduceGuid = beforeGuildPoint -afterGuildPoint;
                    APIGame.ddnaManager.SendUserAction("monster","guildpoint",actorMercenary.mercenaryId.ToString(),reduceGuid.ToString(),string.Empty);
                }

                // The drop in money entry 91 across the request, cast to int for the spend event.
                long goldSpent = goldAmount - GameData.actor.GetMoney(91).amount;
                GameUtil.SendSpentMoneyEvent((int)goldSpent, "upgrademercenary", actorMercenary.mercenaryId.ToString());
            }
            else
            {
                // Prefers the locally mapped text for the error code and falls back to the
                // server's message when no mapping exists.
                string error = DataHelper.GetErrorMessage(response.error.errorCode);
                if (!string.IsNullOrEmpty(error))
                {
                    Toast.Show(error, 2f, UITextStyleType.POP_TOAST);
                }
                else
                {
                    Toast.Show(response.error.errorMessage, 2f, UITextStyleType.POP_TOAST);
                }
                // After a failure, mercenary data is reloaded from the server so the callback and
                // events reflect server state instead of the local record.
                this.SyncCurrentHeroData(delegate () {
                    ActorMercenary actorMercenary1 = GameData.actor.GetActorMercenary(mercenaryId);
                    callback();
                    this.UpgradeHero(actorMercenary1);
                    Log.Debug(
                        string.Format(">>>After Upgrade<<<level:{0},amount:{1},guildPoint:{2}", 
                            actorMercenary1.level, 
                            actorMercenary1.amount, 
                            GameData.actor.guildPoints)
                    );
                    GameData.actor.Notify("ACTOR_MERCENARY_LEVEL_CHANGED", actorMercenary1);
                    if (RefreshHeroesView != null)
                    {
                        RefreshHeroesView();
                    }
                }, mercenaryId);
            }
        }));
    }

    /// <summary>
    /// Replaces the actor's whole mercenary map with the server copy; handle runs only when the
    /// response check passes.
    /// </summary>
    public void SyncCurrentHeroData(Action handle, int mercenaryId)
    {
        GameService.SyncActorData(new ServiceResponseHandler((ServiceResponse response) => {
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<Actor>;
                GameData.actor.mercenaries = result.result.mercenaries;
                handle();
            }
        }));
    }

    /// <summary>
    /// Shows the loading HUD around the request and logs on success; no local data is changed here.
    /// </summary>
    public void ExchangeActorMercenary(int mercenaryId)
    {
        HUDView.Show();
        GameService.ExchangeMercenary(mercenaryId, new ServiceResponseHandler(delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                Log.Debug("交换成功");
            }
        }));
    }

    public override string[] InterestedNotifications()
    {
        return new string[] { "MERCENARY_NEW_FLAG_CHANGED", "MERCENARY_CHANGED" };
    }

    public override void HandleNotification(Notice notice)
    {
        switch (notice.Name)
        {
            case "MERCENARY_NEW_FLAG_CHANGED":
                if (RefreshHeroesView != null)
                {
                    RefreshHeroesView();
                }
                break;
            case "MERCENARY_CHANGED":
                if (RefreshHeroDetail != null)
                {
                    // The notice body is expected to hold the mercenary id as an int; the detail
                    // view refreshes before the list.
                    RefreshHeroDetail((int)notice.Body);
                }
                if (RefreshHeroesView != null)
                {
                    RefreshHeroesView();
                }
                break;
            default:
                Log.Debug("nothing to do !");
                break;
        }
    }

    /// <summary>
    /// Returns null when the mercenary has no origins list, but an empty list when that list exists
    /// and is empty, so callers can tell the two apart.
    /// </summary>
    public List<ProductionVO> GetMercenaryProduction(int mercenaryId)
    {
        List<ProductionVO> list = new List<ProductionVO>();
        Mercenary mercenary = DataHelper.GetMercenary(mercenaryId);
        if (mercenary.origins == null)
        {
            return null;
        }
        foreach (MercenaryOrigin origin in mercenary.origins)
        {
            list.Add(ProductionVO.TransformMercenaryOrigin(origin));
        }
        return list;
    }

    /// <summary>
    /// Filter 0 returns the cached list itself, 4 keeps cards without tag 3, and any other value
    /// keeps cards that carry a tag with that id. Example: filter 2 keeps cards tagged 2.
    /// </summary>
    public List<HeroCardVO> Filtrate()
    {
        Func<HeroCardVO, int, bool> tagIsExist = (vo, tag) => {
            return vo.tags.Exists(x => x.id == tag);
        };
        if (_filtrateType == 4)
        {
            return collectedMercenaries.Where(x => !tagIsExist(x, 3)).ToList();
        }
        else if (_filtrateType == 0)
        {
            return collectedMercenaries;
        }

        return collectedMercenaries.Where(x => tagIsExist(x, _filtrateType)).ToList();
    }
}

/// <summary>
/// Holds the pre-upgrade actor snapshot taken by UpgradeActorMercenary.
/// </summary>
public class ActorBeforLevelUp
{
    public int level
    {
        get;
        set;
    }

    public int exp
    {
        get;
        set;
    }

    public ActorTimeAttribute fitness
    {
        get;
        set;
    }

    public ActorLevel actorLevel
    {
        // Looked up from the stored level on each read, so it follows the level table rather than
        // a saved copy.
        get
        {
            return DataHelper.GetActorLevel(this.level);
        }
    }
}
