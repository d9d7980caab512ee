/*
 * Builds the hero card lists shown when forming a team, and sends the ladder ban and
 * begin-formation requests. For the regular formation, the weekly activity takes precedence over
 * the ladder pretest, which takes precedence over chapter type 6; otherwise the actor's own
 * mercenaries are used. Friendly battles pick a source by subtype, and legend battles build cards
 * from configured ids. Each non-null list is sorted with GameData.actor.SortHeroesData. Two
 * incoming notifications are turned into the view's refresh events.
 */
using System;
using System.Collections.Generic;

public class FormationViewModel : ViewModel {
    /// <summary>
    /// MONSTER_CHANGED 在活动等情况下 actorMercenary可能为空
    /// </summary>
    public event Action<ActorMercenary> RefreshFormationHeroes;
    public event Action RefreshFormationTableView;

    /// <summary>
    /// The branches are checked in order: activity first, then ladder pretest, then chapter type 6,
    /// then the default. So an active weekly activity overrides every other case. Each branch uses
    /// a different HeroCardVO transform.
    /// </summary>
    public List<HeroCardVO> GetCollectedMercenaries(int _chapterType, int _chapterId){
        IntJsonMap<ActorMercenary> map = GameData.actor.mercenaries;
        List<HeroCardVO> ret = null;
        if(ActivityWeekly.activity){
			ret = Utils.Map(map, (ActorMercenary am) => HeroCardVO.TransformActorMercenaryActivity(am));
            // Only a ModeCap activity adds extra monsters. Other activity modes show just the
            // actor's mercenaries through the activity transform.
            if(ActivityWeekly.activityMode is ModeCap){
                ModeCap mode = ActivityWeekly.activityMode as ModeCap;
                if(mode.monsterIds != null){
                    // Configured monsters are built from config data and added only when the actor
                    // does not own them. An owned id already came from the mapped actor list, so
                    // it is not added again.
                    foreach(int id in mode.monsterIds) {
                        var am = GameData.actor.GetActorMercenary(id);
                        // 如果actor中存在，那么不在自行添加
                        if (am != null) continue;
                        Mercenary mer = DataHelper.GetMercenary(id);
                        ret.Add(HeroCardVO.TransformActorMercenaryActivity(mer));
                    }
                }
                if(mode.fixedMonsterIds != null){
                    foreach(int id in mode.fixedMonsterIds) {
                        var am = GameData.actor.GetActorMercenary(id);
                        // 如果actor中存在，那么不在自行添加
                        if (am != null) continue;
                        Mercenary mer = DataHelper.GetMercenary(id);
                        ret.Add(HeroCardVO.TransformActorMercenaryActivity(mer));
                    }
                }
            }
        }else if (LadderUtils.PRETEST) {
            // The pretest uses every configured mercenary, not only those the actor has collected.
            var mercenaries = DataHelper.GetMercenaries();
            ret = Utils.Map(mercenaries, (Mercenary am)=> HeroCardVO.TransformActorMercenaryForPVPBate(am));
        }else if(_chapterType == 6){
           ret = Utils.Map(map, (am) => HeroCardVO.TransformActorMercenaryTrial(am, _chapterId));
        }else
			ret = Utils.Map(map, (am) => HeroCardVO.TransformActorMercenary(am));
        // The sort runs after whichever branch filled the list, so appended activity monsters are
        // mixed into the sorted order.
        ret.Sort(GameData.actor.SortHeroesData);
        return ret;
    }

    public List<HeroCardVO> GetFriendlyBattleHeroes(int subtype, string activityId) {
        var mercenaries = GameData.actor.mercenaries;
        List<HeroCardVO> ret = null;
        // Subtype 2 raises each hero to the configured friendly battle standard level before
        // mapping. Subtype 1 maps heroes unchanged. Subtype 3 lets the PvP event pick which heroes
        // take part. Any other subtype leaves ret null, so the sort is skipped and null is
        // returned.
        if (subtype == 2) {
            // 不满30级的英雄修改为30级后展示
            ret = Utils.Map(mercenaries.Values, am => am.FixedActorMercenary(ConfigValue.GetFriendlyBattleStandardLevel()))
                .Map(HeroCardVO.TransformActorMercenary);
        } else if (subtype == 1) {
            ret = Utils.Map(mercenaries.Values, HeroCardVO.TransformActorMercenary);
        } else if (subtype == 3) {
            // The event is looked up by activityId on the friendly battle view model, which
            // returns null when it has no dashboard.
            var pvpEvent = APIGame.viewModelManager.friendlyBattleViewModel.GetPvpEvent(activityId);
            var limitedMercenaries = pvpEvent.TransformActorMercenaries(mercenaries.Values);
            ret = Utils.Map(limitedMercenaries, HeroCardVO.TransformActorMercenary);
        }
        if (ret != null) {
            ret.Sort(GameData.actor.SortHeroesData);
        }
        return ret;
    }

    public List<HeroCardVO> GetLegendBattleHeroes(int[] monstIds) {
        var ret = new List<HeroCardVO>();
        // Cards come from config for each given id, whether or not the actor owns that mercenary.
        foreach(int id in monstIds) {
            Mercenary mer = DataHelper.GetMercenary(id);
            ret.Add(HeroCardVO.TransformActorMercenaryActivity(mer));
        }

        if (ret != null) {
            ret.Sort(GameData.actor.SortHeroesData);
        }
        return ret;
    }

    /// <summary>
    /// 战斗结束后处理事件
    /// </summary>
    /// <param name="formation"></param>
    public void CombatFinished(FormationVO formation) {
        // The finish event is dispatched for every formation type. Only a defense formation then
        // pops the current view and hides FormationView.
        APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_FORM_FINISH, formation);
        if (formation.formationType == FormationVO.FormType.Defense) {
            APIGame.viewManager.PopView(true);
            APIGame.viewManager.HideView<FormationView>();
        }
    }

    /// <summary>
    /// 禁用对手的卡牌: the server bans the card; the callback follows when it did.
    /// </summary>
    public void SendDisableCardRequest(int mercenaryId, Action callback) {
        GameService.DisableLadderCard(LadderUtils.GAME_ID, mercenaryId, (ServiceResponse response) => {
            // The callback runs only when the response passes CheckResponse. On failure nothing
            // further happens here.
            if (GameUtil.CheckResponse(response) && callback != null) callback();
        });
    }

    /// <summary>
    /// 禁卡结束: the ban view closes and the team of the match is formed against the rival.
    /// </summary>
    public void SendBeginFormationRequest(MatchedVO matchedVo) {
        GameService.BeginLadderFormation(LadderUtils.GAME_ID, (ServiceResponse response) => {
            if (!GameUtil.CheckResponse(response)) return;
            // The site id returned by the server is passed to the new ladder attack formation
            // against the matched rival.
            int siteId = (response.message as Result<int>).result;
            // The ban view is hidden before FormationModule is told to show the formation.
            APIGame.viewManager.HideView<FormationBanView>();
            APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", FormationVO.InitializeLadderFormation(CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC, siteId, matchedVo.raceActorVo, null, FormationVO.FormType.Attack));
        });
    }

    public override string[] InterestedNotifications() {
        return new string[] { "ACTOR_MERCENARY_LEVEL_CHANGED", "MERCENARY_CHANGED" };
    }

    public override void HandleNotification(Notice notice) {
        switch(notice.Name) {
            // The body is cast with "as", so subscribers get null when the body is not an
            // ActorMercenary. Events are raised only when something is subscribed.
            case "ACTOR_MERCENARY_LEVEL_CHANGED":
				if (RefreshFormationHeroes != null)
					RefreshFormationHeroes(notice.Body as ActorMercenary);
                break;
            case "MERCENARY_CHANGED":
				if (RefreshFormationTableView != null)
                    RefreshFormationTableView();
                break;
            default:
                Log.Debug("nothing to do !");
                break;
        };
    }
}
