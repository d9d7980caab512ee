/*
 * Caches the trial dashboard fetched from GameService and drives trial combats from it. Init loads
 * the dashboard and queues callers until the load finishes; state moves from 0 to 1 once
 * InitOverReal stores a result. Later combat results and cancellations patch the cached dashboard
 * and call DispatchChange. Starting a trial takes two steps: StartCombat(chapterId, index) builds
 * a defense formation from the chosen site's monsters and shows FormationView, and
 * StartCombat(FormationVO) asks the server for a combat id and random values, then builds the
 * combat init data and hands it to CombatModule. MEMBERSHIP_CHANGED notices raise
 * OnMembershipChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrialViewModel : ViewModel
{
    public const string TOWER_MEMBERSHIP_OPEN_LOCK_FORMATION = "TOWER_MEMBERSHIP_OPEN_LOCK_FORMATION";


    /// <summary>
    /// Callbacks waiting for the pending dashboard load; InitOverReal runs them in order and then
    /// clears the list.
    /// </summary>
    private List<Action> initOverCallBackList = new List<Action>();
    /// <summary>
    /// 0 means the dashboard must be fetched, and 1 means a dashboard is cached.
    /// </summary>
    public int state { get; private set; }

    /// <summary>
    /// Cache lifetime in seconds for the dashboard. At 0, any Init call made after Time.time has
    /// moved on refetches, and only a call in the same frame as the fetch reuses the cache.
    /// </summary>
    private const float getDashboardTimeGap = 0;
    private float lastGetDashboardTime;

    public TrialViewModel()
    {
        this.state = 0;
    }

    // 会员变化需要刷新天梯界面
    public event Action OnMembershipChange
    {
        add { _onMembershipChange += value; }
        remove { _onMembershipChange -= value; }
    }
    /// <summary>
    /// Backing delegate raised from HandleNotification; it is null when there are no subscribers.
    /// </summary>
    private Action _onMembershipChange;
    
    /// <summary>
    /// Cached server dashboard. It is null until the first successful load, and UpdateData and
    /// CancelTrial patch it afterwards.
    /// </summary>
    public ActorTrialDashboard dashboard;

    public override string[] InterestedNotifications()
    {
        return new string[]
        {
            "MEMBERSHIP_CHANGED"
        };
    }

    public override void HandleNotification(Notice notice)
    {
        string noticeName = notice.Name;
        if (noticeName == "MEMBERSHIP_CHANGED")
        {
            if (this._onMembershipChange != null)
            {
                this._onMembershipChange();
            }
            return;
        }
        Log.Debug("nothing to do !");
    }

    /// <summary>
    /// 主要请求Init并缓存数据,并在callback中执行回调
    /// </summary>
    public void Init(Action _callBack)
    {
        // In state 0 the callback is queued, the fetch time recorded, the loading HUD shown and a
        // request sent. Each such call sends its own request, and callbacks pile up until InitOver
        // succeeds.
        switch (state)
        {
            case 0:
                if (_callBack != null)
                {
                    initOverCallBackList.Add(_callBack);
                }
                this.lastGetDashboardTime = Time.time;
                HUDView.Show();
                GameService.TrialDashboard(this.InitOver);

                break;

            default:
                // Example: the dashboard was cached at Time.time 10.0 and Init is called at 12.5.
                // Since 2.5 > 0, state is reset and the call recurses into the fetch branch.
                if (Time.time - this.lastGetDashboardTime > getDashboardTimeGap)
                {
                    //超过缓存时间
                    this.state = 0;
                    this.Init(_callBack);
                }
                else
                {
                    if (_callBack != null)
                    {
                        _callBack();
                    }
                }

                break;
        }
    }

    /// <summary>
    /// 每次战斗结束刷新
    /// </summary>
    public void UpdateData(TrialCombatEndResult _result)
    {
        if (_result.chapter != null)
        {
            // The returned chapter replaces the cached one and becomes the chapter in battle,
            // which StartCombat(int, int) checks before opening another chapter.
            this.dashboard.chapters[_result.chapter.chapterId] = _result.chapter;
            this.dashboard.battleChapterId = _result.chapter.chapterId;
        }
        this.dashboard.bonusChance = _result.bonusChance;
        this.dashboard.dailyChallengeCount = _result.dailyChallengeCount;
        // A null chest keeps the cached chest rather than clearing it.
        if (_result.chest != null)
        {
            this.dashboard.chest = _result.chest;
        }
        this.DispatchChange();
    }

    /// <summary>
    /// 更新Dashboard
    /// </summary>
    public void UpdateDashboard(ActorTrialDashboard _dashboard)
    {
        this.dashboard = _dashboard;
    }

    /// <summary>
    /// 停止挑战
    /// </summary>
    public void CancelTrial(ActorTrialChapterVO _chapter)
    {
        this.dashboard.chapters[_chapter.chapterId] = _chapter;
        // 0 marks that no chapter is in battle, which lets StartCombat(int, int) open any chapter
        // again.
        this.dashboard.battleChapterId = 0;
        this.DispatchChange();
    }

    private void InitOver(ServiceResponse response)
    {
        HUDView.Remove();
        // On a failed response state stays 0 and the queued callbacks remain, to run after a later
        // successful load.
        if (GameUtil.CheckResponse(response, true, true))
        {
            Result<ActorTrialDashboard> model = response.message as Result<ActorTrialDashboard>;
            this.InitOverReal(model.result);
        }
    }

    public void InitOverReal(ActorTrialDashboard _dashboard)
    {
        this.state = 1;
        this.UpdateDashboard(_dashboard);
        for (int i = 0; i < this.initOverCallBackList.Count; i++)
        {
            this.initOverCallBackList[i]();
        }
        this.initOverCallBackList.Clear();
        
        // Dispatches REFRESH_ADVANCE on the APIGame object once the new dashboard and the queued
        // callbacks are done.
        superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "REFRESH_ADVANCE");
    }

    /// <summary>
    /// 点击具体开始副本
    /// </summary>
    /// <param name="index"> -1则是首次未打</param>
    public void StartCombat(int _chapterId, int index = -1)
    {
        // Proceeds only when no chapter is in battle or the requested chapter is the one in
        // battle; otherwise the call does nothing.
        if (this.dashboard.battleChapterId == 0 ||
            this.dashboard.battleChapterId == _chapterId)
        {
            ActorTrialChapterVO chapterVo = this.dashboard.chapters[_chapterId];
            ActorTrialSiteVO siteVO = null;
            if (index != -1)
            {
                // index picks a site by its position in the sites dictionary's enumeration order;
                // -1 picks the first site with status 0.
                var keyValue = chapterVo.sites.ElementAt(index);
                siteVO = keyValue.Value;
            }
            else
            {
                foreach (var pair in chapterVo.sites)
                {
                    if (pair.Value.status == 0)
                    {
                        siteVO = pair.Value;
                        break;
                    }
                }
            }
            
            // If no site matches, no formation view is shown.
            if (siteVO != null)
            {
                FormationVO formationVO = new FormationVO();
                formationVO.defenseForm = new List<FormationUnit>();
                formationVO.siteId = siteVO.siteId;
                formationVO.chapterId = _chapterId;

                Trial trial = DataHelper.GetTrial(_chapterId);
                for (int i = 0; i < siteVO.monsters.Length; ++i)
                {
                    ActorMercenary actorMercenary = new ActorMercenary();
                    actorMercenary.mercenaryId = siteVO.monsters[i].mercenaryId;
                    // Each monster gets the trial's monsterLevel and its stored x, y position in
                    // the defense formation.
                    actorMercenary.level = trial.monsterLevel;
                    FormationUnit unit = FormationUnit.Initialize(actorMercenary, siteVO.monsters[i].x,
                        siteVO.monsters[i].y);
                    formationVO.defenseForm.Add(unit);
                }

                APIGame.viewManager.ShowView<FormationView>(formationVO);
            }
        }
    }


    public int ChallengageTimeLeft()
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("trial");
        if (!gameFunction.CheckActive())
        {
            return 0;
        }
        
        // Remaining = configured daily chances + bonusChance - dailyChallengeCount; for example 5
        // + 2 - 3 = 4. Returns 0 when the trial function is inactive or no dashboard is loaded.
        return this.dashboard == null
            ? 0
            : Convert.ToInt32(DataHelper.GetConfigValue("TRIAL_DAILY_CHALLENGE_CHANCE")) +
              this.dashboard.bonusChance - this.dashboard.dailyChallengeCount;
    }


    /// <summary>
    /// 启动单挑战
    /// </summary>
    /// <param name="formation"></param>
    public void StartCombat(FormationVO formation)
    {
        ActorTrialChapterVO chapterVo = this.dashboard.chapters[formation.chapterId];
        ActorTrialSiteVO siteVO = null;
        // Picks the first site still at status 0, the same rule StartCombat(int, int) uses when no
        // index is given.
        foreach (var pair in chapterVo.sites)
        {
            if (pair.Value.status == 0)
            {
                siteVO = pair.Value;
                break;
            }
        }

        //挑战开始，向服务器请求combatId
        CombatForm attackForm = CombatForm.TransformFromFormationVO(formation.attackForm);
        CombatForm defenseForm = CombatForm.TransformFromFormationVO(formation.defenseForm);
        // The handler captures siteVO and both converted forms. The defense form is used only
        // here, while only the attack form is sent to the server.
        ServiceResponseHandler handler = delegate(ServiceResponse _response)
        {
            if (GameUtil.CheckResponse(_response, true, true))
            {
                var result = _response.message as Result<TrialCombatStartResult>;
                // The server's random values are copied into a new list and passed to the combat
                // as its random number list.
                List<float> randomValues = new List<float>(result.result.randomValues);
                Site site = DataHelper.GetSite(siteVO.siteId);
                CombatInitTeamVO attackTeam = CombatInitTeamVO.CreateTrialAttackTeam(attackForm.form, site);
                attackTeam.maxMember = site.attackerMemberLimit;
                CombatInitDataVO combatVo = new CombatInitDataVO();
                combatVo.roundLimit = site.roundLimit;
                combatVo.randomNumberList = randomValues;
            
                //攻击方
                combatVo.initTeamAttack = attackTeam;
                //防守方
                combatVo.initTeamDefense = CombatInitTeamVO.CreateTrialDefenseTeam(defenseForm.form, site);
                combatVo.initMap = CombatInitMapVO.TransformFromSiteMap(site.id, site.siteMap);
                combatVo.mode = CombatConstant.COMBAT_MODE_TRIAL;
                combatVo.needTrap = false;
                Log.Debug("StartEndlessCombat:", JSON.Encode(combatVo));
                
                CombatStartData _data = new CombatStartData();
                _data.combatId = result.result.combatId;
                _data.site = site;
                _data.combatInitData = combatVo;

                // Stashes the loading, talk and award views before CombatModule is shown.
                APIGame.viewManager.Stash(new BaseView[]
                {
                    APIGame.viewManager.GetView<LoadingView>(), 
                    APIGame.viewManager.GetView<TalkView>(), 
                    APIGame.viewManager.GetView<GameAwardView>()
                });
                
                APIGame.moduleManager.DispaterEventToModule(
                    "CombatModule",
                    "CombatModule_show", _data);

                //表示通讯完成；
                APIGame.viewManager.GetView<LoadingView>().IsCommunicationComplete = true;
                // Sends mission-started and user-action analytics for the site.
                APIGame.ddnaManager.SendMissionStatus(
                    DDNAManager.DDNA_EVENT_MISSION_STARTED, site.id.ToString(),
                    site.name, site.GetBelongChapter().id.ToString(), string.Empty);
                APIGame.ddnaManager.SendUserAction("trial", "start", site.id.ToString(),
                    string.Empty, string.Empty);
            
            } else {
                //未成功响应
                APIGame.viewManager.GetView<LoadingView>().Remove();
            }
        };
        // The request carries the dashboard's lastRefreshTime along with the chapter, the site id,
        // the site sn and the attack form.
        GameService.StartTrialCombat(formation.chapterId, siteVO.siteId, siteVO.sn, dashboard.lastRefreshTime, attackForm, handler);
    }
}
