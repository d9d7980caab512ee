/*
 * Holds the arena dashboard cached from notifications and serves it to the arena UI. Most getters
 * and request callbacks read or change that shared object, so a dashboard must arrive through
 * arena_dashboard_changed or InitializeArenaData before any of them is used. Request methods call
 * GameService and, only when GameUtil.CheckResponse passes, update the cached dashboard and then
 * raise an event, run a caller callback or dispatch a module event. Combat and report-close
 * notifications either apply a local update or replace the dashboard.
 */
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Arena view model.
/// 竞技场视图模型
/// </summary>
public class ArenaViewModel : ViewModel
{

    public event Action OnNameChanged;

    public event Action OnDefenseFormChanged;

    public event Action<long> OnCdTimeChanged;

    public event Action OnCombatReportClosed;

    /// <summary>
    /// Shared dashboard that holds the rivals, the record (challenge count, cooldown, ranking,
    /// defense form), the site id and the chest; it is null until the first non-null dashboard is
    /// set.
    /// </summary>
    private ActorArenaDashboard _arena = null;

    public override string[] InterestedNotifications()
    {
        return new string[] {
			NotificationNames.arena_dashboard_changed,
            NotificationNames.arena_defense_form_changed,
            NotificationNames.arena_combat_report_closed,
            NotificationNames.ARENA_COMBAT_CLOSED
		};
    }

    public override void HandleNotification(Notice notice)
    {
        string name = notice.Name;
        switch (name)
        {
            case NotificationNames.arena_dashboard_changed:
                // A body that is not a dashboard becomes null, which keeps the old dashboard, yet
                // DispatchChange still fires.
                this.InitializeArenaData(notice.Body as ActorArenaDashboard);
                this.DispatchChange();
                break;

            case NotificationNames.arena_defense_form_changed:
                this.UpdateDefenseForm(notice.Body as CombatForm);
                if (this.OnDefenseFormChanged != null)
                {
                    this.OnDefenseFormChanged();
                }
                break;

            case "actor_chest_opened":
                break;

            case NotificationNames.ARENA_COMBAT_CLOSED:
            case NotificationNames.arena_combat_report_closed:
                // A null body means no new dashboard came back, so the count and cooldown are
                // updated locally: for example, a count of 2 becomes 3, and the cooldown is reset
                // from config.
                if (notice.Body == null)
                {
                    _arena.record.todayChallengeCount += 1;
                    _arena.record.cdTime = ConfigValue.GetCDTime();
                }
                else
                {
                    this.InitializeArenaData(notice.Body as ActorArenaDashboard);
                }

                if (this.OnCombatReportClosed != null)
                {
                    this.OnCombatReportClosed();
                }

                break;
            default:
                Log.Debug("nothing to do !");
                break;
        }
    }

    //初始竞技场信息
    public void InitializeArenaData(ActorArenaDashboard arena)
    {
        // A null argument is ignored and the previous dashboard stays in place.
        if (arena == null)
        {
            return;
        }
        _arena = arena;
    }
    //点击自己的名字，保存进入过竞技场前10里面的标记 并发送已经看过 有奖励
    public void SaveTagToLocal()
    {
        // The key ends with the actor id, so each account on the device keeps its own flag.
        UnityEngine.PlayerPrefs.SetString("arena_first_in_top_rank_tiped" + GameData.actor.id, "tip_over");
    }

    /// <summary>
    /// 获取竞技场基础信息
    /// </summary>
    /// <returns></returns>
    public ArenaBasicInfoVO GetArenaBasicInfo()
    {
        ArenaBasicInfoVO basicInfoVO = ArenaBasicInfoVO.Initialize(_arena);
        return basicInfoVO;
    }

    //获取对手列表
    public List<ChallengerVO> GetChallengesList()
    {
        List<ActorArenaInfo> rivals = _arena.rivals;
        // Null rivals are dropped, but the rivals list itself must not be null; every entry is
        // tagged with the dashboard's site id.
        return rivals.Where(rival => (rival != null)).Select(rival => ChallengerVO.Initialize(_arena.siteId, rival)).ToList();
    }

    /// <summary>
    /// 自己的防守阵容
    /// </summary>
    /// <returns></returns>
    public FormationVO GetSelfDefenseFormation()
    {
        var unitList = _arena.record.combatForm.form;
        // Returns null when no defense form is stored; otherwise the result is built as a Defense
        // formation and sorted before it is returned.
        if (unitList == null)
        {
            return null;
        }
        var temp = FormationVO.InitializeSelfDefenseFormation(_arena.siteId, unitList, FormationVO.FormType.Defense);
        temp.SortDefenseForm();
        return temp;
    }

    /// <summary>
    /// 点击刷新对手列表
    /// </summary>
    /// <param name="callback"></param>
    public void SendRefreshChallengeList(Action callback)
    {
        GameService.RefreshArenaRivals((response) =>
        {
            // On a failed response the rivals stay as they were and the callback is not run.
            if (!GameUtil.CheckResponse(response)) { return; }
            //1从响应体中取出数据
            var result = response.message as Result<List<ActorArenaInfo>>;

            //2处理数据格式
            _arena.rivals = result.result;
            //3进行下一步的业务逻辑
            callback.Invoke();
        });
    }

    /// <summary>
    ///  点击购买竞技场挑战次数
    /// </summary>
    /// <param name="func"></param>
    public void SendBuyChallengeCountRequest(Action func)
    {
        // The HUD is removed at the start of the callback, whether or not the request succeeded.
        HUDView.Show();
        GameService.BuyArenaTicket((response) =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<ActorDailyValue>;

                // Daily values are updated before ARENA_TICKET_CHANGED is sent, so listeners read
                // the new ticket state.
                GameData.actor.UpdateDailyValue(result.result);
                GameData.actor.Notify(NotificationNames.ARENA_TICKET_CHANGED, null);

                func.Invoke();
            }

        });
    }

    /// <summary>
    /// 点击结束冷却时间
    /// </summary>
    public void SendEndCoolDownTimeRequest()
    {
        GameService.ResetArenaCD((response) =>
        {
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<int>;
                int value = result.result;
                // Only the cached cooldown is cleared, and listeners are then told the new value,
                // which is always 0.
                _arena.record.cdTime = 0;
                if (OnCdTimeChanged != null)
                {
                    OnCdTimeChanged(_arena.record.cdTime);
                }
            }

        });
    }

    public int dailyChallengeCount
    {
        get
        {
            return this._arena.record.todayChallengeCount;
        }
    }

    public void UpdateDefenseForm(CombatForm form)
    {
        // Replaces only the unit list and leaves the rest of the record untouched.
        this._arena.record.combatForm.form = form.form;
    }

    /// <summary>
    /// Gets the arena daily ranking award vo.
    /// </summary>
    /// <returns></returns>
    public ActorRankingAwardVO GetArenaDailyRankingAwardVo()
    {
        // Disabled only when both rules fail: 2 challenges at rank 5 gives Disabled, while 2
        // challenges at rank 1, or 3 at rank 5, gives Ready.
        ChestState chestState = this._arena.record.todayChallengeCount < 3 && this._arena.record.currentRanking != 1 ? ChestState.Disabled : ChestState.Ready;

        ActorRankingAwardVO result = ActorRankingAwardVO.Initialize(this._arena.chest, chestState);

        return result;
    }

    /// <summary>
    /// 获取下次结算倒计时
    /// </summary>
    /// <returns></returns>
    public Int64 GetCountDown()
    {
        DateTime serverTime = TimeUtil.ServerUtcDate;
        int day = serverTime.Day;
        int hour = serverTime.Hour;
        DateTime nextAwardTime = new DateTime(serverTime.Year, serverTime.Month, day, 21, 0, 0);
        // Counts down to 21:00 server UTC. At 20:00 the result is 3,600,000 ms; at 22:30 the
        // target moves to the next day, which gives 81,000,000 ms.
        if (hour >= 21)
        {
            nextAwardTime = nextAwardTime.AddDays(1);
        }
        long leftMiSecond = TimeUtil.DateToMilliseconds(nextAwardTime) - TimeUtil.ServerMilliseconds;
        return leftMiSecond;
    }

    public bool GetTicketCost(int number, out long cost)
    {
        Money money = ConfigValue.GetArenaCurrentTicketCost(number);
        // cost is always filled in, even when the actor cannot afford it; the return value only
        // tells whether there is enough crystal.
        cost = money.amount;
        return GameData.actor.CheckCrystal(money.amount);
    }

    public bool GetEndCDTimeCost(out long cost)
    {
        Money money = ConfigValue.GetArenaEndCDTimeCost();
        cost = money.amount;
        return GameData.actor.CheckMoney(money);
    }

    public List<RankingAwardVO> GetArenaAwards()
    {
        List<RankingAwardVO> result = new List<RankingAwardVO>();
        System.Collections.Generic.Dictionary<int, ArenaRankingChest> arenaRankingDatas = DataHelper.GetArenaRankingChests();
        int count = arenaRankingDatas.Count;
        // The early return also keeps the last-entry lookup below from indexing an empty list.
        if (count <= 0)
        {
            return result;
        }

        RankingAwardVO prevRankingAwardVO = null;
        ArenaRankingChest prevArenaRankingChest = null;
        foreach (KeyValuePair<int, ArenaRankingChest> keyValue in arenaRankingDatas)
        {
            // Compares each chest with the one before it in enumeration order. If the chests sit
            // at rankings 3 and 11, the earlier entry is rewritten as its own ranking, a dash, and
            // 10.
            if (prevArenaRankingChest != null && prevArenaRankingChest.ranking + 1 < keyValue.Value.ranking)
            {
                string newRanking = string.Format("{0}-{1}", prevRankingAwardVO.ranking, (keyValue.Value.ranking - 1));
                prevRankingAwardVO.UpdateRanking(newRanking);
            }
            prevArenaRankingChest = keyValue.Value;
            prevRankingAwardVO = RankingAwardVO.Initialize(prevArenaRankingChest);
            result.Add(prevRankingAwardVO);
        }

        // The final entry has no next chest to close its range, so its text comes from the
        // ARENA_TEXT_46 template instead.
        RankingAwardVO lastRankingAwardVO = result[result.Count - 1];
        string newLastRanking = APIGame.LOC_TEXT("ARENA_TEXT_46", lastRankingAwardVO.ranking);
        lastRankingAwardVO.UpdateRanking(newLastRanking);
        return result;
    }

    /// <summary>
    /// 每日领取完排名奖励，将信息同步至服务器，需要服务器返回排名奖励宝箱
    /// </summary>
    /// <param name="callback"></param>
    public void SendOpenArenaAwardRequest(Action callback)
    {
        HUDView.Show();
        // The chest VO is built from the mercenaries before the request, and is filled with the
        // opened chest once the reply arrives.
        ChestVO chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
        GameService.OpenArenaDailyRankingChest((respose) =>
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(respose))
            {
                return;
            }

            var result = respose.message as Result<OpenArenaRankingChestResult>;
            var resource = result.result;
            // The next chest replaces the current one and the challenge count drops to 0, so the
            // daily award state goes back to Disabled unless the ranking is 1.
            this._arena.chest = resource.nextChest;
            this._arena.record.todayChallengeCount = 0;
            var actorChest = resource.openedChest;
            chestVo.Update("chest", actorChest);

            APIGame.moduleManager.DispaterEventToModule(ModuleConstants.OpenChestModule, ModuleConstants.OpenChestModule_show, chestVo);
            callback.Invoke();

        });
    }


    //查看战报
    public void GetArenaCombatHistories()
    {
        // The history module is notified only on success; on failure nothing is dispatched.
        List<CombatHistoryVO> historyVos = new List<CombatHistoryVO>();
        GameService.ArenaCombatHistory((response) =>
        {
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<List<ArenaCombatHistory>>;
                var histories = result.result;
                foreach (var history in histories)
                {
                    var historyVo = CombatHistoryVO.Initialize(history);
                    historyVos.Add(historyVo);
                }
                APIGame.moduleManager.DispaterEventToModule(ModuleConstants.ArenaModule,
                                                            ModuleConstants.ArenaHistoryModule_show, historyVos);
            }
        });
    }

    //升级奖励的钻石
    public int GetUpRankingAward(int upAmount)
    {
        return 1000;
    }

    /// <summary>
    /// 	弹出竞技场规则页面
    /// </summary>
    public void OpenRuleView()
    {
        List<RankingAwardVO> awardList = this.GetArenaAwards();
        // The tuple carries the award list, three text keys and 0, in the order the rule module
        // reads them.
        Tuple<List<RankingAwardVO>, string, string, string, int> param = new Tuple<List<RankingAwardVO>, string, string, string, int>(awardList, "RULES_ARENA", "ARENA_TEXT_26", "ARENA_TEXT_53", 0);
        APIGame.moduleManager.DispaterEventToModule(ModuleConstants.ArenaModule, ModuleConstants.ArenaRuleModule_show, param);

    }


    //应用内改名
    public void SendRenameRequest(string name)
    {
        GameUtil.SendRenameRequest(name, () =>
        {
            if (OnNameChanged != null)
            {
                OnNameChanged();
            }
        });
    }


    /// <summary>
    /// 保存大乱斗防守阵容
    /// </summary>
    /// <param name="formation"></param>
    public void SaveCombatForm(FormationVO formation)
    {
        CombatForm form = CombatForm.TransformFromFormationVO(formation.defenseForm);
        GameService.ChangeArenaForm(form, (response) =>
        {
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<ActorChanges>;
                // arena_defense_form_changed is one of this view model's own notifications; when
                // it arrives it copies the form into the record and raises OnDefenseFormChanged.
                form.Notify(NotificationNames.arena_defense_form_changed, form);
            }

        });
    }
    /// <summary>
    /// 开始战斗
    /// </summary>
    /// <param name="formation"></param>
    public void StartCombat(FormationVO formation)
    {
        // The rival and challenger are captured before the request, so the combat result holds the
        // ranking as it was at challenge time.
        RivalVO rivaler = formation.rivalVo;
        RivalVO challenger = this.GetChallengerVO();
        CombatForm atteckForm = CombatForm.TransformFromFormationVO(formation.attackForm);
        GameService.ChallengeRival(rivaler.ranking, rivaler.id, rivaler.name, atteckForm, (response) =>
        {
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<ArenaChallengeResult>;
                var challengeResult = result.result;
                challengeResult.rivaler = rivaler;
                challengeResult.challenger = challenger;
                challengeResult.formationVo = formation;

                //战斗前暂存UI
                APIGame.viewManager.Stash(new BaseView[] { APIGame.viewManager.GetView<LoadingView>(), APIGame.viewManager.GetView<TalkView>() });
                APIGame.moduleManager.DispaterEventToModule(ModuleConstants.CombatModule, ModuleConstants.CombatModule_show, challengeResult);
                APIGame.viewManager.GetView<LoadingView>().IsCommunicationComplete = true;
            }
            else
            {
                // On failure the loading view is removed so the player is not left on it.
                APIGame.viewManager.GetView<LoadingView>().Remove();
            }
        });
    }
    /// <summary>
    /// 获取挑战者VO
    /// </summary>
    /// <returns></returns>
    public RivalVO GetChallengerVO()
    {
        RivalVO res = RivalVO.Initialize(this._arena.record.currentRanking);
        return res;
    }

}
