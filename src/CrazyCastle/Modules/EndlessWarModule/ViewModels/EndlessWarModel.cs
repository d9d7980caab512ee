/*
 * Holds the endless-war dashboard received from the server or from notifications, and turns it,
 * together with static chapter and chest data, into view objects and navigation events. Server
 * calls for the dashboard, raids, combat start and chest opening run through GameService callbacks
 * that replace _dashboard and then show views through moduleManager. _maxSn caches the highest
 * unlocked chapter sn so CheckNewChapterHadOpened can detect a newly unlocked one, and _moppingSn
 * carries a raided chapter to SelectDefaultChapterSn once. Most methods read _dashboard without a
 * null check, so a dashboard must have arrived by notification, SetDashboard or OpenEndlessWar
 * before they run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class EndlessWarModel : ViewModel
{
    private ActorEndlessDashboard _dashboard;
    public event Action EndlessWarAwardOpened;
    public event Action OnEndlessWarCombatReportClosed;
    public event Action OnMembershipChange;


    /// <summary>
    /// -1 means no unlocked chapter is known yet; CheckNewChapterHadOpened compares against it.
    /// </summary>
    private int _maxSn = -1;
    /// <summary>
    /// 0 means no raid is pending; MoppingUpEndless sets it and SelectDefaultChapterSn consumes it
    /// once.
    /// </summary>
    private int _moppingSn = 0;

    public EndlessWarModel(){ }

    public override string[] InterestedNotifications() {
        return new [] {
            "ACTOR_ENDLESS_DASHBOARD_CHANGED",
            "ENDLESS_WAR_AWARD_CHANGED",
            "ACTOR_ENDLESS_WAR_COMBAT_REPORT_CLOSED",
            "ACTOR_ENDLESS_WAR_COMBAT_START",
            "actor_chest_opened",
            "MEMBERSHIP_CHANGED"
        };
    }

    /// <summary>
    /// Dashboard-bearing notices replace _dashboard and refresh views; award, chest and membership
    /// notices are forwarded to a view or an event without touching _dashboard.
    /// </summary>
    public override void HandleNotification(Notice notice) {
        switch(notice.Name) {
            case "ACTOR_ENDLESS_DASHBOARD_CHANGED":
                _dashboard = notice.Body as ActorEndlessDashboard;
                DispatchChange();
                // Resetting the cache here means a later CheckNewChapterHadOpened only reacts to
                // chapters unlocked after this dashboard.
                _maxSn = GetMaxSn();
                break;

            case "ACTOR_ENDLESS_WAR_COMBAT_REPORT_CLOSED":
                _dashboard = notice.Body as ActorEndlessDashboard;
                DispatchChange();
                break;

            case "ENDLESS_WAR_AWARD_CHANGED":
                EndlessAwardChange change = notice.Body as EndlessAwardChange;
                ShowEndlessWarAward(change);
                break;

            case "ACTOR_ENDLESS_WAR_COMBAT_START":
                // Caching the sn when a combat starts lets CheckNewChapterHadOpened compare
                // against the state from before that fight.
                _maxSn = GetMaxSn();
                break;

            case "actor_chest_opened":
                if(EndlessWarAwardOpened != null) {
                    EndlessWarAwardOpened();
                }
                break;

            case "MEMBERSHIP_CHANGED":
                if(OnMembershipChange != null) {
                    OnMembershipChange();
                }
                break;

            default:
                Debug.Log("nothing to do!");
                break;
        }
    }

    /// <summary>
    /// Walks every endless chapter in the dictionary's enumeration order and keeps the sn of the
    /// last one the actor has a record for, or returns -1 when there is none. E.g. with chapters sn
    /// 1, 2, 3 enumerated in that order and records for 1 and 2, the result is 2.
    /// </summary>
    public int GetMaxSn() {
        int sn = -1;
        Dictionary<int,Chapter> dic = DataHelper.GetChapters((int)ChapterType.ENDLESS);
        foreach(KeyValuePair<int,Chapter> each in dic) {
            Chapter _chapter = each.Value;
            ActorChapter actor = GameData.actor.GetActorChapter((int)ChapterType.ENDLESS, _chapter.sn);
            if(actor != null) {
                sn = _chapter.sn;
            }

        }
        Debug.Log("max sn : " + sn);
        return sn;
    }

    /// <summary>
    /// Shows the unlock view with the new sn only when it exceeds the cached one, e.g. cached 2 and
    /// now 3; the cache is updated either way, so the view fires once per increase.
    /// </summary>
    public void CheckNewChapterHadOpened() {
        int sn = GetMaxSn();
        if(sn > _maxSn) {
            APIGame.moduleManager.DispaterEventToModule(
                "EndlessWarModule", 
                "EndlessWarUnlockDegreeModule_show", 
                sn
            );
        }
        _maxSn = sn;
    }

    /// <summary>
    /// Picks the chapter to select on open: 1 with no dashboard; with a pending chest, the running
    /// combat's chapter, else a raided chapter's sn once, else 1; with no chest, GetMaxSn, which is
    /// -1 when nothing is unlocked.
    /// </summary>
    public int SelectDefaultChapterSn() {
        int sn = 1;
        if(_dashboard != null) {
            if(_dashboard.chest != null) {
                if(_dashboard.combat != null) {
                    Chapter chapter = DataHelper.GetChapter(_dashboard.combat.site.chapterId);
                    sn = chapter.sn;
                } else if(_moppingSn != 0) {
                    sn = _moppingSn;
                    // Cleared so the raided chapter is selected only on the first call after the
                    // raid.
                    _moppingSn = 0;
                }
            } else {
                sn = GetMaxSn();
            }
        }
        return sn;
    }

    /// <summary>
    /// Builds one DegreeVO per endless chapter, locked unless the actor has a record for it.
    /// </summary>
    public List<DegreeVO> GetDegreeVos() {
        List<DegreeVO> vos = new List<DegreeVO>();
        Dictionary<int, Chapter> dic = DataHelper.GetChapters((int) ChapterType.ENDLESS);
        foreach (KeyValuePair<int, Chapter> each in dic) {
            Chapter value = each.Value;
            DegreeVO chapter = DegreeVO.Initialize(value);

            ActorChapter actor = GameData.actor.GetActorChapter((int) ChapterType.ENDLESS, value.sn);
            if (actor != null) {
                chapter.locked = false;
            } else {
                chapter.locked = true;
            }
            vos.Add(chapter);
        }
        return vos;
    }


    /// <summary>
    /// -1 stands for the current combat's chapter, so combat must then be non-null; an id missing
    /// from chapters leaves actorChapter null for Initialize.
    /// </summary>
    public EndlessChapterVO GetSelectedEndlessChapterVo(int selectedEndlessChpaterId) {
        if(selectedEndlessChpaterId == -1)
            selectedEndlessChpaterId = _dashboard.combat.site.chapterId;
        EndlessChapterVO chapter = null;
        ActorEndlessChapter actorChapter;
        _dashboard.chapters.TryGetValue(selectedEndlessChpaterId,out actorChapter);
        chapter = EndlessChapterVO.Initialize(actorChapter,_dashboard.combat,_dashboard.status);
        return chapter;
    }

    /// <summary>
    /// Throws a NullReferenceException if read before any dashboard has been set.
    /// </summary>
    public int currentStatus {
        get {
            return _dashboard.status;
        }
    }

    /// <summary>
    /// Returns false until a dashboard has been received.
    /// </summary>
    public bool CheckBonusChance() {
        if(_dashboard != null)
            return _dashboard.bonusChance;
        return false; 
    }

    public List<DegreeVO> GetChapters() {
        Dictionary<int,Chapter> dic = DataHelper.GetChapters((int)ChapterType.ENDLESS);
        List<DegreeVO> chapters = new List<DegreeVO>();
        foreach(KeyValuePair<int,Chapter> each in dic) {
            Chapter _chapter = each.Value;
        }
        return chapters;
    }

    /// <summary>
    /// Collects the chests configured for one chapter, or an empty list when it has none, sorted by
    /// ranking parsed as an integer, highest first: rankings "1", "3", "2" come out as 3, 2, 1.
    /// Every ranking must parse as an int.
    /// </summary>
    public List<RankingAwardVO> GetAllChest(int chapterId) {
        List<RankingAwardVO> vos = new List<RankingAwardVO>();
        Dictionary<int,Dictionary<int,EndlessChest>> dics = DataHelper.GetEndlessChests();
        Dictionary<int, EndlessChest> chest;
        dics.TryGetValue(chapterId,out chest);

        if(chest != null) {
            foreach(KeyValuePair<int,EndlessChest> each in chest) {
                RankingAwardVO element = RankingAwardVO.Initialize(each.Value);
                vos.Add(element);
            }   
        }

        vos.Sort((RankingAwardVO a,RankingAwardVO b) => -(int.Parse(a.ranking) - int.Parse(b.ranking)));
        return vos;
    }

    /// <summary>
    /// Shows the predefined chest for the site's chapter and boss-kill count; an unknown site or a
    /// null chest entry ends without showing anything.
    /// </summary>
    private void ShowEndlessWarAward(EndlessAwardChange change) {
        Site _site = DataHelper.GetSite(change.siteId);
        if(_site == null) {
            return;
        }
        ActorPredefinedChestVO chestVo = GetPredefineChests(_site.chapterId, change.dieBossNum);
        if (chestVo == null) {
            return;
        }

        APIGame.viewManager.ShowView<PredefinedChestView>(chestVo);
    }

    /// <summary>
    /// Returns null when no chest is configured for this chapter at this kill amount.
    /// </summary>
    public EndlessWarChapterDailyAwardVO GetDailyAwardVo(int chapterId,int killAmount) {
        EndlessChest dailyChest = DataHelper.GetEndlessChest(chapterId,killAmount);
        if(dailyChest == null)
            return null;
        EndlessWarChapterDailyAwardVO dailyAwardVo = EndlessWarChapterDailyAwardVO.Initialize(chapterId, dailyChest);
        return dailyAwardVo;
    }

    /// <summary>
    /// chestVo is built from the mercenaries before the request; on success the new dashboard's
    /// chest fills it and the open-chest module shows it.
    /// </summary>
    public void SendOpenChestRequest(string source) {
        ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
        HUDView.Show();
        GameService.OpenEndlessBossSlainChest(response => {
            HUDView.Remove();
            if(GameUtil.CheckResponse(response)) {
                Result<ActorEndlessDashboard> result = response.message as Result<ActorEndlessDashboard>;
                this._dashboard = result.result;
                ArenaDailyOpendAwardVO awardVo = ArenaDailyOpendAwardVO.Initialize(_dashboard.chest);
                chestVo.Update(source, _dashboard.chest);
                APIGame.moduleManager.DispaterEventToModule(
                    "OpenChestModule", 
                    "OpenChestModule_show", 
                    chestVo
                );

                // Clearing the chest after showing it means later reads, such as
                // SelectDefaultChapterSn, see no pending chest.
                _dashboard.chest = null;
            }
        });
    }

    /// <summary>
    /// Opens the rules view with the chapter's predefined chests sorted by the number after the
    /// dash in their sn, highest first, e.g. 3-10 before 3-5, plus localized rule texts.
    /// </summary>
    public void OpenRuleView(int chapterId) {
        List<ActorPredefinedChestVO> vos = GetAllPredefineChests(chapterId);
        vos.Sort((ActorPredefinedChestVO x, ActorPredefinedChestVO y) => {
            string[] xstrs = x.sn.Split('-');
            string[] ystrs = y.sn.Split('-');
            // Each sn must contain a dash, or index 1 is out of range.
            int xValue = Utils.CheckInt(xstrs[1]);
            int yValue = Utils.CheckInt(ystrs[1]);
            return yValue - xValue;
        });
        Tuple<List<ActorPredefinedChestVO>,string,string,string,int> vo = new Tuple<List<ActorPredefinedChestVO>, string, string, string, int>(
            vos,
            APIGame.LOC_TEXT_N("RULES_ENDLESS"),
            APIGame.LOC_TEXT("ENDLESSWAR_TEXT_07"),
            APIGame.LOC_TEXT("ENDLESSWAR_TEXT_13"),
            0
        );
        APIGame.moduleManager.DispaterEventToModule(
            "EndlessWarModule", 
            "EndlessWarRuleModule_show", 
            vo
        );
    }

    /// <summary>
    /// Matching on the prefix including the dash keeps chapter 1 from picking up keys such as 12-3.
    /// </summary>
    public List<ActorPredefinedChestVO> GetAllPredefineChests(int chapterId) {
        List<ActorPredefinedChestVO> vos = new List<ActorPredefinedChestVO>();
        foreach (KeyValuePair<string,ActorPredefinedChestVO> each in _dashboard.predefinedChests) {
            string key = each.Key;
            if(key.StartsWith(chapterId + "-")) {
                vos.Add(each.Value);
            }
        }
        return vos;
    }

    /// <summary>
    /// Keys join the chapter id and kill count with a dash, e.g. chapter 3 with 5 kills reads
    /// "3-5".
    /// </summary>
    public ActorPredefinedChestVO GetPredefineChests(int chapterId, int killNum) {
        return _dashboard.predefinedChests[chapterId + "-" + killNum];
    }
    

    //获得备胎名单
    private List<CombatInitReserveRoleVO> GetReserveRoles(List<CombatFormUnit> formUnits) {
        // Every owned mercenary whose id is not in the formation becomes a reserve.
        List<CombatInitReserveRoleVO> heroes = new List<CombatInitReserveRoleVO>();
        IntJsonMap<ActorMercenary> hs = GameData.actor.mercenaries;
        foreach(KeyValuePair<int, ActorMercenary> item in hs) {
            if(!formUnits.Exists(unit => unit.mercenaryId == item.Key)) {
                heroes.Add(new CombatInitReserveRoleVO().TransformFromActorMercenary(item.Value));
            }
        }

        // 当同等级同稀有度的英雄按pototypeId，id大的排前面，id小的排后面
        heroes.Sort((a, b) => {
            // Orders by level, then rarity, then prototypeId, each descending.
            return (a.level == b.level) ?
                ((a.rarity == b.rarity) ?
                    (a.prototypeId.CompareTo(b.prototypeId) * -1) :
                    (a.rarity.CompareTo(b.rarity) * -1)) :
                (a.level.CompareTo(b.level) * -1);
        });

        return heroes;
    }

    /// <summary>
    /// Looks the chapter up with the indexer, so the id must be in chapters. On success it builds
    /// combat init data from the site config, the server's random values, the formation, the
    /// reserves and the chapter's defense team, stashes the loading, talk and award views, shows
    /// the combat module and reports a mission start. On failure it only removes the loading view.
    /// </summary>
    public void StartCombat(int chapterId,FormationVO formation) {
        ActorEndlessChapter endlessChapter = this._dashboard.chapters[chapterId];
        CombatForm form = CombatForm.TransformFromFormationVO(formation.attackForm);

        GameService.StartEndlessCombat(endlessChapter.chapter.id,form,response =>{
            if (GameUtil.CheckResponse(response)) {
                Result<EndlessCombatStartResult> result = response.message as Result<EndlessCombatStartResult>;
                List<float> values = result.result.randomValues;
                Site _site = DataHelper.GetSite(endlessChapter.siteId);
                CombatInitTeamVO attackerTeam = CombatInitTeamVO.CreateAttackTeam(form.form,_site,true);
                attackerTeam.maxMember = _site.attackerMemberLimit;

                //获得玩家备胎名单
                attackerTeam.reserveMembers = GetReserveRoles(form.form);

                CombatInitDataVO combatInitData = new CombatInitDataVO();
                combatInitData.roundLimit = _site.roundLimit;
                combatInitData.randomNumberList = values;
                combatInitData.initTeamAttack = attackerTeam;
                combatInitData.initTeamDefense = endlessChapter.GetDefenseTeam();
                combatInitData.initMap = CombatInitMapVO.TransformFromSiteMap(_site.id, _site.siteMap);
                combatInitData.mode = CombatConstant.COMBAT_MODE_ENDLESS;
                combatInitData.needTrap = false;
                Log.Debug("StartEndlessCombat:", JSON.Encode(combatInitData));

                CombatStartData submitCombatData = new CombatStartData();
                submitCombatData.combatId = 0;
                submitCombatData.site =_site;
                submitCombatData.combatInitData = combatInitData;

                APIGame.viewManager.Stash(
                    APIGame.viewManager.GetView<LoadingView>(),
                    APIGame.viewManager.GetView<TalkView>(),
                    APIGame.viewManager.GetView<GameAwardView>()
                );

                APIGame.moduleManager.DispaterEventToModule(
                    "CombatModule", 
                    "CombatModule_show", 
                    submitCombatData
                );

                APIGame.viewManager.GetView<LoadingView>().IsCommunicationComplete = true;
                APIGame.ddnaManager.SendMissionStatus(
                    DDNAManager.DDNA_EVENT_MISSION_STARTED, 
                    _site.id.ToString(), 
                    _site.name, 
                    _site.GetBelongChapter().id.ToString(), 
                    string.Empty
                );
            } else {
                APIGame.viewManager.GetView<LoadingView>().Remove();
            }
        });
    }
 
    /// <summary>
    /// Both this and ClaimAward return false while the endless game function is inactive or no
    /// dashboard is held; otherwise each tests the status for a single value.
    /// </summary>
    public bool ChallengeEnable() {
        GameFunction function = DataHelper.GetGameFunction("endless");
        if(!function.CheckActive()) return false;
        if (_dashboard != null) {
            return _dashboard.status == (int)EndlessWarStatus.CHALLENGE;
        }
        return false;
    }
       
    public bool ClaimAward() {
        GameFunction function = DataHelper.GetGameFunction("endless");
        if(!function.CheckActive()) return false;
        if (_dashboard != null) {
            return _dashboard.status == (int)EndlessWarStatus.AWARD;
        }
        return false;
    }

    /// <summary>
    /// Also dispatches REFRESH_ADVANCE on the game object; OpenEndlessWar and MoppingUpEndless
    /// store their dashboards through here.
    /// </summary>
    public void SetDashboard(ActorEndlessDashboard _dashboard) {
        this._dashboard = _dashboard;
        superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject,"REFRESH_ADVANCE");
    }

    /// <summary>
    /// With showPanel false the dashboard is only fetched and stored: no HUD, no view and no update
    /// to the cached sn.
    /// </summary>
    public void OpenEndlessWar(bool showPanel) {
        if(showPanel) {
            HUDView.Show();
        }
        GameService.EndlessDashboard(response => {
            if(showPanel) {
                HUDView.Remove();
            }
            if (GameUtil.CheckResponse(response)) {
                Result<ActorEndlessDashboard> result = response.message as Result<ActorEndlessDashboard>;
                this.SetDashboard(result.result);
                if (showPanel) {
                    // A boss fight still in progress resumes combat, with the loading view running
                    // evt, which shows the combat module with the dashboard; otherwise the main
                    // view opens.
                    if(_dashboard != null && _dashboard.status == (int)EndlessWarStatus.BOSS_FIGHT_CHALLENGE_IN_PROGRESS) {
                        _dashboard.Notify("ACTOR_ENDLESS_WAR_COMBAT_START", _dashboard);
                        UnityEvent evt = new UnityEvent();
                        evt.AddListener(() => {
                            /// continue combat
                            APIGame.moduleManager.DispaterEventToModule(
                                "CombatModule", 
                                "CombatModule_show", 
                                _dashboard
                            );
                            APIGame.viewManager.GetView<LoadingView>().IsCommunicationComplete = true;
                        });
                        APIGame.viewManager.Stash();
                        APIGame.viewManager.ShowView<LoadingView>(evt);
                    } else {
                        APIGame.moduleManager.DispaterEventToModule(
                            "EndlessWarModule",
                            "EndlessWarMainModule_show",
                            null
                        );
                    }
                    DispatchChange();
                    _maxSn = GetMaxSn();
                }
            }
        });
    }

    /// <summary>
    /// On success it records the raided chapter's sn for SelectDefaultChapterSn before storing the
    /// new dashboard, then refreshes views and calls callback; on failure callback is not called.
    /// </summary>
    public void MoppingUpEndless(int chapterId, Action callback = null) {
        HUDView.Show();
        GameService.EndlessRaid(chapterId, response => {
            HUDView.Remove();
            if(GameUtil.CheckResponse(response)) {
                Chapter chapter = DataHelper.GetChapter(chapterId);
                _moppingSn = chapter.sn;
                Result<ActorEndlessDashboard> result = response.message as Result<ActorEndlessDashboard>;
                SetDashboard(result.result);
                DispatchChange();
                if(callback != null) {
                    callback();
                }
            }
        });
    }
}
