/*
 * Serves a chapter-and-site selection screen. It turns the actor's chapter records and static
 * chapter data into view objects and keeps one selected actor site. It then answers questions
 * about that site, such as its enemies, drops, costs and neighbours. ChangeSelectedSiteInfo or
 * FindActorSite sets the selection, and most other methods read _actorSite with no null check, so
 * one of those two must run first. Server calls for raids, chest opening and data sync write their
 * results into GameData.actor or view objects and report through the public events, as do chapter
 * and fitness notifications.
 */
using System;
using System.Collections.Generic;
using superFunction;
using UnityEngine;

public class StoryViewModel : ViewModel
{

    /// <summary>
    /// Raised from the SendRaidCombatRequest callback with the raid rewards wrapped in a RaidVO.
    /// </summary>
    public event Action<RaidVO> OnRaidEnd;
    
    public event Action OnSiteStatusChanged;

    public event Action OnFitnessChanged;
    public event Action<string> StoryChestOpened;

    /// <summary>
    /// Carries the int body of a COMBAT_REPORT_CLICK_NEXT notice.
    /// </summary>
    public event Action<int> RefreshAllSites;

    /// <summary>
    /// Static chapters of type 1, filled by GetStoryChapters; nothing else in this class reads it.
    /// </summary>
    private Dictionary<int, Chapter> chapterDic;

    /// <summary>
    /// Reloads chapterDic and runs InitializeChapters, whose ChapterVO list is dropped here; the
    /// static dictionary is what callers get.
    /// </summary>
    public Dictionary<int, Chapter> GetStoryChapters() {
        chapterDic = DataHelper.GetChapters(1);
        InitializeChapters();
        return chapterDic;
    }

    /// <summary>
    /// Builds one ChapterVO per chapter the actor holds for the given type, in the dictionary's
    /// enumeration order. It then appends the chapter after the last one so the next, not yet
    /// reached chapter can be shown. A type the actor has no chapters for returns an empty list.
    /// </summary>
    public List<ChapterVO> InitializeChapters(int type = 1) {
        List<ChapterVO> chapterVos = new List<ChapterVO>();

        Dictionary<int, Dictionary<int, ActorChapter>> actor_chpaters = GameData.actor.chapters;
        Dictionary<int, ActorChapter> ActorChapters = null;
        bool ok = actor_chpaters.TryGetValue(type, out ActorChapters);
        if (!ok)
            return chapterVos;

        foreach (KeyValuePair<int, ActorChapter> pair in ActorChapters) {
            ActorChapter actorChpater = pair.Value;
            ChapterVO chapterVo = ChapterVO.Initialize(actorChpater);
            chapterVos.Add(chapterVo);
        }

        // The last VO's chapterId picks the static chapter whose successor is checked. For
        // example, records for chapters 1 and 2 add a VO built by TransformFromChapter for
        // whatever chapter 2's GetNext returns.
        Chapter lastChapter = DataHelper.GetChapter(chapterVos[chapterVos.Count - 1].chapterId);
        if (lastChapter.GetNext() != null) {
            ActorChapter actorChpater = ActorChapter.TransformFromChapter(lastChapter.GetNext());
            ChapterVO chapterVo = ChapterVO.Initialize(actorChpater);
            chapterVos.Add(chapterVo);
        }
        return chapterVos;
    }
    /// <summary>
    /// Currently selected site, shared by the navigation, enemy, drop, cost, raid and combat
    /// methods.
    /// </summary>
    private ActorSite _actorSite;
    // 对某个关卡的点击选中
    public SiteDetailVO ChangeSelectedSiteInfo(int siteId) {

        // An id the actor does not know still clears the selection, because probe is stored even
        // when null and the method then returns null.
        ActorSite probe = GameData.actor.GetActorSite(siteId);

        _actorSite = probe;
        SiteDetailVO siteDetailVo = NewSiteDetailVo(probe);
        // UpdateMercenaries runs here only for its sort of the site's defense list; the list it
        // returns is discarded.
        if (probe != null) UpdateMercenaries();
        return siteDetailVo;
    }

    /// <summary>
    /// Tells whether a step in the given direction is possible. Backward (negative) needs a
    /// navigable previous actor site; forward only needs the static site to have a next one. A
    /// direction of 0 takes the forward branch here, while NavigateActorSite treats 0 as backward.
    /// </summary>
    public bool FindSite(int direction) {
        if (_actorSite == null)
            return false;

        ActorSite probe = NavigateActorSite(_actorSite, direction);

        if (direction < 0) {
            return probe != null;

        }
        else {
            if (_actorSite.site.GetNext() == null) {
                return false;
            }
            else {
                return probe != null || _actorSite.site.GetNext() != null;
            }

        }
    }
    /** 跳转到到下一个/上一个  Navigable 的 关卡 actorSite
         * 返回 null 表示所有 siteInfo 都不允许 Navigation
         */
    public SiteDetailVO FindActorSite(int direction) {
        SiteDetailVO temSiteDetailVo = null;
        ActorSite probe = NavigateActorSite(_actorSite, direction);

        // The selection moves only when a navigable neighbour exists; otherwise the old site stays
        // selected.
        if (probe != null) {
            _actorSite = probe;
            temSiteDetailVo = SiteDetailVO.Initialize(probe);
        }

        return temSiteDetailVo;

    }

    /// <summary>
    /// Peeks at the neighbour in the given direction without changing _actorSite.
    /// </summary>
    public SiteVO GetSiteVo(int direction) {
        SiteVO sitevo = null;
        ActorSite probe = NavigateActorSite(_actorSite, direction);

        if (probe != null) sitevo = SiteVO.Initialize(probe.site, probe.status);

        return sitevo;
    }

    /// <summary>
    /// Walks previous links (direction &lt;= 0) or next links, skipping each site whose IsNavigable
    /// is false. It stops at the first navigable site, or returns null at the end of the chain. For
    /// example, going forward from site 5 past a non-navigable 6 to a navigable 7 returns 7.
    /// </summary>
    public ActorSite NavigateActorSite(ActorSite currentActorSite, int direction) {
        while (true) {
            ActorSite probe = direction <= 0 ? currentActorSite.GetPrevious() : currentActorSite.GetNext();
            if (probe == null || probe.IsNavigable()) {
                return probe;
            }
            else {
                currentActorSite = probe;
            }
        }
    }

    private SiteDetailVO NewSiteDetailVo(ActorSite actorSite) {
        if (actorSite == null) {
            return null;
        }
        SiteDetailVO siteDetailVo = SiteDetailVO.Initialize(actorSite);
        return siteDetailVo;
    }

    /// <summary>
    /// 刷新佣兵
    /// </summary>
    public List<EnemyVO> UpdateMercenaries() {
        List<EnemyVO> enemyVos = new List<EnemyVO>();

        List<CombatTeamMember> monsters = _actorSite.site.GetDefenseTeamMembers();
        if (monsters != null) {
            // The list is sorted before VOs are built, so the EnemyVO order follows
            // sortTeamMember.
            monsters.Sort(sortTeamMember);
            foreach (CombatTeamMember teamMember in monsters) {
                Monster monster = teamMember.monster;
                EnemyVO enemyVo = EnemyVO.Initialize(monster);

                enemyVos.Add(enemyVo);
            }
        }
        return enemyVos;
    }


    /// <summary>
    /// Orders by roleType descending, then monsterId ascending. RoleTypes 3 and 1 give -(3-1) = -2,
    /// putting the roleType 3 member first; equal roleTypes with monsterIds 20 and 10 give 10,
    /// putting 10 first.
    /// </summary>
    public int sortTeamMember(CombatTeamMember a, CombatTeamMember b) {
        if (a.monster.roleType != b.monster.roleType) {
            return -(a.monster.roleType - b.monster.roleType);
        }
        return a.monsterId - b.monsterId;
    }

    /// <summary>
    /// The monsters argument is not read; drops come only from the selected site, and a null drop
    /// list gives an empty result.
    /// </summary>
    public List<StaticalCardVO> UpdateDropping(List<Monster> monsters = null) {
        List<StaticalCardVO> cardList = new List<StaticalCardVO>();

        List<SiteStepDropping> probes = _actorSite.site.GetSiteDroppings();
        if (probes == null) {
            return cardList;
        }
        foreach (SiteStepDropping dropping in probes) {
            StaticalCardVO cardVo = StaticalCardVO.Initialize(dropping);
            cardList.Add(cardVo);
        }

        return cardList;

    }

  
    /// <summary>
    /// Takes every fourth entry of fitnessCost, at indexes 0, 4, 8, 12 and 16, so the array needs
    /// at least 17 elements.
    /// </summary>
    public List<int> GetSiteFitnessCost() {
        List<int> totalFitnessCost = new List<int>();
        int[] fitnessCost = _actorSite.site.fitnessCost;
        totalFitnessCost.Add(fitnessCost[0]);
        totalFitnessCost.Add(fitnessCost[4]);
        totalFitnessCost.Add(fitnessCost[8]);
        totalFitnessCost.Add(fitnessCost[12]);
        totalFitnessCost.Add(fitnessCost[16]);
        return totalFitnessCost;
    }

    // 刷新关卡次数
    public int UpdateSiteDailyCount() {
        return _actorSite.dailyCount;
    }
    //刷新关卡胜利状态
    public int GetActorSiteStatus() {
        return _actorSite.status;
    }

    public int GetActorSiteSn() {
        return _actorSite.site.sn;
    }
    /// <summary>
    /// Re-reads the selected site from GameData.actor by id so its status and counts match the
    /// latest actor data; a null selection stays null.
    /// </summary>
    public void UpdateCurrentActorSite() {

        if (_actorSite != null) {
            _actorSite = GameData.actor.GetActorSite(_actorSite.siteId);
        }
       
    }
    // 打开的 story 章节数量
    public int GetOpenChapterCount() {
        // Counts static type 1 chapters, not the actor's own chapter records.
        Dictionary<int, Chapter> gameOpenedChapters = DataHelper.GetChapters(1);
        return gameOpenedChapters.Count;
    }
    // 发送扫荡请求
    public void SendRaidCombatRequest(int count, bool isMore) {

        // The callback removes the HUD whatever the response, so this Show is always paired with
        // one Remove.
        HUDView.Show();
        GameService.RaidSite(
            _actorSite.site.chapterId,
            _actorSite.site.sn,
            count,
            (ServiceResponse response) => {
                HUDView.Remove();
                if (GameUtil.CheckResponse(response)) {
                    Result<RaidResult> raidResultMap = response.message as Result<RaidResult>;
                    RaidResult raidResult = raidResultMap.result;
                    // isMore is only passed through into the RaidVO.
                    RaidVO raidVo = RaidVO.Initialize(raidResult.rewards, isMore);
                    OnRaidEnd(raidVo);
                }
            }
        );
    }
    /// <summary>
    /// Calls func with 1 and drops its string result.
    /// </summary>
    public void SendRaidCombatRequest2(Func<int, string> func) {
        func(1);
    }
    public bool IsHaveEnoughFitness(int cost) {
        return GameData.actor.CheckFitness(cost);
    }


    /// <summary>
    /// False when no site is selected. Otherwise it checks the selected actor site's own
    /// fitnessCost value, not the static array that GetSiteFitnessCost reads.
    /// </summary>
    public bool CheckSelectedSiteRaidFitnessCost() {
        return (_actorSite != null) && IsHaveEnoughFitness(_actorSite.fitnessCost);
    }

    /// <summary>
    /// actor_chest_opened is subscribed to but has no case below, so it reaches the default branch
    /// and is only logged.
    /// </summary>
    public override string[] InterestedNotifications() {
        return new string[] { "CHAPTER_CHANGED",
            "FITNESS_CHANGED",
            "actor_chest_opened",
        "COMBAT_REPORT_CLICK_NEXT"};
    }

    public override void HandleNotification(Notice notice) {
        switch (notice.Name) {
            case "CHAPTER_CHANGED":
                // The selection is refreshed before OnSiteStatusChanged fires, so listeners read
                // the new status through GetActorSiteStatus.
                UpdateCurrentActorSite();
                if (OnSiteStatusChanged != null) OnSiteStatusChanged();
                break;
            case "FITNESS_CHANGED":
                if (OnFitnessChanged != null) OnFitnessChanged();
                break;
            case "COMBAT_REPORT_CLICK_NEXT":
                // The notice body must be a boxed int for this cast.
                if(RefreshAllSites != null) RefreshAllSites((int)notice.Body);
                break;
            default:
                Log.Debug("nothing to do !");
                break;
        }
    }

    public FormationVO GetFormationVo() {
        FormationVO formation = FormationVO.InitializeDefenseFormation(_actorSite.siteId, _actorSite.site.GetDefenseTeamMembers());

        return formation;
    }


  
    /// <summary>
    /// Converts the attack side of the formation into a CombatForm and starts combat on the
    /// selected site's id. It then records an analytics user action tagged adventure/start with
    /// that id.
    /// </summary>
    public void StartCombat(FormationVO formation) {
        CombatForm combatForm = CombatForm.TransformFromFormationVO(formation.attackForm);
        GameUtil.StartCombat(_actorSite.site.id, combatForm,null,false);
        APIGame.ddnaManager.SendUserAction("adventure", "start", _actorSite.site.id.ToString(),string.Empty,string.Empty);
    }

    public void SendOpenStoryChestRequest(int chapterId, int sn) {
        HUDView.Show();
        // The ChestVO is built from the mercenaries as they are before the request and captured by
        // the callback.
        ChestVO _chestVO = ChestVO.Initialize(GameData.actor.mercenaries); 
        GameService.OpenCampaignChest(chapterId, sn,
                (ServiceResponse response) => {
                    HUDView.Remove();
                    if (GameUtil.CheckResponse(response)) {
                        Result<ActorChest> openChestResult = response.message as Result<ActorChest>;
                        ActorChest actorChest = openChestResult.result;
                        // StoryChestOpened receives the chestCode before the chest view opens.
                        if (StoryChestOpened != null) StoryChestOpened(openChestResult.result.chestCode);
                        OpenChestView(actorChest, _chestVO);
                    }
                }
                );
    }
    private void OpenChestView(ActorChest actorChest, ChestVO chestVO) {
        chestVO.Update(actorChest.chest.resource.animation, actorChest);
        APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", chestVO);
    }

    public void SyncChapterData() {
        // Replaces GameData.actor.chapters with the server's copy without showing the HUD; a
        // failed response leaves the old chapters in place.
        GameService.SyncActorData(
                        (ServiceResponse response) => {
                            if (GameUtil.CheckResponse(response)) {
                                Result<Actor> actorResult = response.message as Result<Actor>;
                                
                                    GameData.actor.chapters = actorResult.result.chapters;
                                

                            }
                        }
                    );
    }

}
