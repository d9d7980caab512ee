/*
 * Holds mine PvP state for the arena screens: the last dashboard and the last combat-history
 * record fetched from GameService, plus Action hooks that views assign. HandleNotification maps
 * six GameEvent notices onto those hooks; SEG_DASHBOARD_CHANGED also stores the dashboard and
 * calls DispatchChange. Most methods read dashboard without a null check, so a dashboard must be
 * loaded first, through OpenMine or a SEG_DASHBOARD_CHANGED notice. Combat starts go through a
 * LoadingView whose UnityEvent later builds CombatInitDataVO for the combat module. History checks
 * use PlayerPrefs, keyed by actor id, to remember the newest defense loss already seen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using superFunction;

public class MineArenaViewModel : ViewModel
{
	public MineArenaViewModel ()
	{
	}

	/// <summary>
	/// Null until a dashboard arrives. GetSelfDefenseFormation, GetFormationData,
	/// RefreshDefenseFormation and SaveCombatForm read it directly, while HasChest tolerates null.
	/// </summary>
	public ActorSegPvpDashboard dashboard { get; set; }
	/// <summary>
	/// Last combat-history response. It is set by the ActorSegPvpCombatHistoriesVO overload of
	/// SetDashboard and reset to null after a mine chest is opened.
	/// </summary>
	public ActorSegPvpCombatHistoriesVO mineHisTory { get; set; }

	//雇佣兵升级通知
	public  Action OnMercenaryLevelUpChanged;

	//保存成功
	public Action FormationClickSave;

	//战报关闭
	public Action OnMineCombatReportClose;

	/// <summary>
	/// Invoked when ACTOR_CHEST_OPENED arrives, which OpenChestViewModel.SendChestClose raises.
	/// </summary>
	public Action OnMineChestReceive;

	//包月角色
	public Action OnMembershipChange;

	public override string[] InterestedNotifications ()
	{
		return new string[] {
			//加载成功后刷新
			GameEvent.SEG_DASHBOARD_CHANGED,
			GameEvent.ACTOR_MERCENARY_LEVEL_CHANGED,
			GameEvent.FORMATION_CLICK_SAVE,
			GameEvent.MINE_COMBAT_REPORT_CLOSED,
			GameEvent.ACTOR_CHEST_OPENED,
			GameEvent.MEMBERSHIP_CHANGED,
		};
	}

	public override void HandleNotification (Notice notice)
	{
		switch (notice.Name) {
		case GameEvent.SEG_DASHBOARD_CHANGED:
			// A notice body that is not an ActorSegPvpDashboard becomes null here, so the stored
			// dashboard is kept, but DispatchChange still runs.
			InitSegPvpDashboard (notice.Body as ActorSegPvpDashboard);
			DispatchChange ();
			break;
		case GameEvent.ACTOR_MERCENARY_LEVEL_CHANGED:
			if (OnMercenaryLevelUpChanged != null) {
				OnMercenaryLevelUpChanged ();
			}
			break;
		case GameEvent.FORMATION_CLICK_SAVE:
			if (FormationClickSave != null) {
				FormationClickSave ();
			}
			break;
		case GameEvent.MINE_COMBAT_REPORT_CLOSED:
			if (OnMineCombatReportClose != null) {
				OnMineCombatReportClose ();
			}
			break;
		case GameEvent.ACTOR_CHEST_OPENED:
			if (OnMineChestReceive != null) {
				OnMineChestReceive ();
			}
			break;
		case GameEvent.MEMBERSHIP_CHANGED:
			if (OnMembershipChange != null) {
				OnMembershipChange ();
			}
			break;
		default:
			Log.Debug ("nothing to do !");
			break;
		}
	}

	public void InitSegPvpDashboard (ActorSegPvpDashboard _dashboard)
	{
		if (_dashboard == null) {
			return;
		}
		dashboard = _dashboard;
	}

	/// <summary>
	/// The fetched dashboard is not assigned here. It is only sent as the body of a
	/// SEG_DASHBOARD_CHANGED notice, which HandleNotification stores.
	/// </summary>
	public void RefreshDashBoard ()
	{
		HUDView.Show ();
		GameService.MineDashboard (delegate(ServiceResponse response) {
			HUDView.Remove ();
			if (GameUtil.CheckResponse (response)) {
				Result<ActorSegPvpDashboard> seg_vo = response.message as Result<ActorSegPvpDashboard>;
				ActorSegPvpDashboard dash = seg_vo.result;
				dash.Notify (GameEvent.SEG_DASHBOARD_CHANGED, dash);
			}
		});
	}

	public ActorSegPvpDashboard MineDashboard ()
	{
		return dashboard;
	}

	/// <summary>
	/// Stores the argument as given, null included, unlike InitSegPvpDashboard. It then fires
	/// REFRESH_ADVANCE on the game object.
	/// </summary>
	public void SetDashboard (ActorSegPvpDashboard _dashboard)
	{
		dashboard = _dashboard;
		SuperFunction.Instance.DispatchEvent (APIGame.Instance ().gameObject, "REFRESH_ADVANCE");
	}

	/// <summary>
	/// With showPanel false this is a silent refresh: no HUD, CheckResponse gets false, and only
	/// SetDashboard runs. With true it also opens the mine arena panel, broadcasts the dashboard
	/// and reports an enter action with the actor's level.
	/// </summary>
	public void OpenMine (bool showPanel)
	{
		if (showPanel) {
			HUDView.Show ();
		}
		GameService.MineDashboard (delegate(ServiceResponse response) {
			if (showPanel) {
				HUDView.Remove ();
			}
			if (GameUtil.CheckResponse (response, showPanel)) {
				Result<ActorSegPvpDashboard> seg_vo = response.message as Result<ActorSegPvpDashboard>;
				SetDashboard (seg_vo.result);
				if (showPanel) {
					APIGame.moduleManager.DispaterEventToModule (ModuleName.ARENA_MODULE, Window.MINE_ARENA_PANEL_SHOW, null);
					dashboard.Notify (GameEvent.SEG_DASHBOARD_CHANGED, dashboard);
					APIGame.ddnaManager.SendUserAction ("mine", "enter", dashboard.actorState.level.ToString (), string.Empty, string.Empty);
				}
			}
		}
		);
	}

	/// <summary>
	/// With no saved defense team, an empty self-defense formation is built. Otherwise the saved
	/// team is laid out and sorted. Both cases use the Defense form type and a Save button.
	/// </summary>
	public FormationVO GetSelfDefenseFormation ()
	{         
		CombatInitPvpTeamVO team = dashboard.actorState.TeamVo;
		if (team == null) {
			return FormationVO.InitializeSelfDefenseFormation (dashboard.actorState.siteId, null, FormationVO.FormType.Defense, FormationVO.ButtonType.Save);

		} else {
			FormationVO formation_vo = FormationVO.InitializeDefenseFormation (dashboard.actorState.siteId, team, FormationVO.FormType.Defense, FormationVO.ButtonType.Save);
			formation_vo.SortDefenseForm ();
			return formation_vo;
		}
	}

	/// <summary>
	/// Maps each member of the saved defense team to a hero card by prototype id, in member order.
	/// A missing team or member list yields an empty list.
	/// </summary>
	public List<HeroCardVO> GetFormationData ()
	{
		List<HeroCardVO> team = new List<HeroCardVO>();
		CombatInitPvpTeamVO dataTeam = dashboard.actorState.TeamVo;
		if (dataTeam != null && dataTeam.members != null) {
			foreach (CombatInitPvpMercenaryVO item in dataTeam.members) {
				int mercenaryId = item.prototypeId;

				HeroCardVO hero_card_vo = HeroCardVO.Initialize (mercenaryId);
				team.Add (hero_card_vo);
			}
		}
		return team;
	}

	public void RefreshDefenseFormation ()
	{
		// Re-saves the current server team, converted to formation units, through the same server
		// round trip as a manual save.
		SaveCombatForm (FormationVO.InitializeUnits2 (dashboard.actorState.TeamVo));
	}

	/// <summary>
	/// Returns null when the opponent has no team. Otherwise the layout matches the own defense,
	/// but as an Attack form with a Start button.
	/// </summary>
	public FormationVO GetOpponentDefenseFormation (ActorSegPvpStateVO opponentstateVo)
	{
		CombatInitPvpTeamVO team = opponentstateVo.TeamVo;
		if (team == null) {
			return null;
		}
		FormationVO formation_vo = FormationVO.InitializeDefenseFormation (opponentstateVo.siteId, team, FormationVO.FormType.Attack, FormationVO.ButtonType.Start);
		formation_vo.SortDefenseForm ();
		return formation_vo;
	}

	public void SaveCombatForm (List<FormationUnit> defenseForm)
	{
		HUDView.Show ();
		CombatForm form = CombatForm.TransformFromFormationVO (defenseForm);
		Log.Debug ("JSON.Encode(form)", JSON.Encode (form));
		// On success only the dashboard's actorState is replaced. FORMATION_CLICK_SAVE is then
		// raised, which HandleNotification passes to the FormationClickSave hook.
		GameService.ChangeMineForm (JSON.Encode (form), delegate(ServiceResponse response) {
			HUDView.Remove ();
			if (GameUtil.CheckResponse (response)) {
				Result<ActorSegPvpUpdateTeamResultVO> teamResult = response.message as Result<ActorSegPvpUpdateTeamResultVO>;
				ActorSegPvpUpdateTeamResultVO vo = teamResult.result;
				dashboard.actorState = vo.actorState;
				GameData.actor.Notify (GameEvent.FORMATION_CLICK_SAVE, null);
			}
		});
	}

	public List<RankingAwardVO> GetAward ()
	{
		List<RankingAwardVO> ranking = new List<RankingAwardVO> ();
		List<Mine> minesAll = new List<Mine> (DataHelper.GetMines ().Values);
		// Negating the level comparison puts the highest mine level first; for example, levels 1,
		// 3, 2 become 3, 2, 1.
		minesAll.Sort (delegate(Mine x, Mine y) {
			return -x.level.CompareTo (y.level);
		}
		);
		foreach (Mine mine in minesAll) {
			RankingAwardVO award = RankingAwardVO.Initialize (mine);
			ranking.Add (award);
		}
		return ranking;
	}

	public void StartMineArenaCombat (ActorSegPvpStateVO attacker, ActorSegPvpStateVO defender, FormationVO formation, SegPvpGameSummaryVO summaryVo)
	{

		// Runs when the loading view fires this event. It stashes the loading, talk and award
		// views, then starts the combat.
		UnityEngine.Events.UnityEvent unityEvent = new UnityEngine.Events.UnityEvent ();
		unityEvent.AddListener (delegate {
			APIGame.viewManager.Stash (APIGame.viewManager.GetView<LoadingView> (), APIGame.viewManager.GetView<TalkView> (), APIGame.viewManager.GetView<GameAwardView> ());
			DoStartCombat (attacker, defender, formation, summaryVo);
		});

		LoadingDataActorSegPvpStateVO param = new LoadingDataActorSegPvpStateVO {
			combatType = CombatConstant.COMBAT_TYPE_ARENA,
			unityEvent = unityEvent,
			attacker = attacker,
			defender = defender,
		};

		APIGame.viewManager.ShowView<LoadingView> (param);
		// No server call is made here, so the loading view's completion flag is set purely on a
		// 2-second timer.
		Utils.SetTimeout (delegate() {
			APIGame.viewManager.GetView<LoadingView> ().IsCommunicationComplete = true;
		}
		                  , 2f);
	}

	public void DoStartCombat (ActorSegPvpStateVO attacker, ActorSegPvpStateVO defender, FormationVO formation, SegPvpGameSummaryVO summaryVo)
	{
		CombatForm attackerForm = CombatForm.TransformFromFormationVO (formation.attackForm);
		CombatForm defenderForm = CombatForm.TransformFromFormationVO (formation.defenseForm);
		// Round limit and map come from the formation's site, and the random number list comes
		// from the summary. Traps are switched off for this mode.
		Site site = DataHelper.GetSite (formation.siteId);

		CombatInitDataVO initData = new CombatInitDataVO ();
		initData.roundLimit = site.roundLimit;
		initData.randomNumberList = summaryVo.randomNumbers;
		initData.initTeamAttack = CombatInitTeamVO.CreateMineAttackTeam (attackerForm.form, site);
		initData.initTeamDefense = CombatInitTeamVO.CreateMineDefenseTeam (defenderForm.form, site);
		initData.initMap = CombatInitMapVO.TransformFromSiteMap (site.id, site.siteMap);
		initData.mode = CombatConstant.COMBAT_MODE_MINE;
		initData.needTrap = false;
		Log.Debug ("DoMineStartCombat", JSON.Encode (initData));
		MineCombatStartData startData = new MineCombatStartData {
			attacker = attacker,
			defender = defender,
			site = site,
			combatInitData = initData,
			summaryVo = summaryVo,
		};

		APIGame.moduleManager.DispaterEventToModule (ModuleName.COMBAT_MODULE, Window.COMBAT_PANEL_SHOW, startData);
	}

	public bool HasChest ()
	{
		return dashboard != null && dashboard.chest != null;
	}

	public void OpenMineChest ()
	{
		// Built from the actor's mercenaries before the request, so it reflects the roster as it
		// was before the chest opened.
		ChestVO chestVo = ChestVO.Initialize (GameData.actor.mercenaries);

		HUDView.Show ();
		GameService.OpenMineChest (delegate(ServiceResponse response) {
			HUDView.Remove ();
			if (GameUtil.CheckResponse (response)) {
				Result<OpenMineChestResult> result = response.message as Result<OpenMineChestResult>;
				OpenMineChestResult openMineChestResult = result.result;

				if (openMineChestResult.chest != null) {
					OpenChestView (openMineChestResult.chest, chestVo);
				}

				// The returned dashboard is broadcast even when no chest came back. The cached
				// history is dropped, so HasChest-style checks and history views rely on a fresh
				// fetch.
				openMineChestResult.dashboard.Notify (GameEvent.SEG_DASHBOARD_CHANGED, openMineChestResult.dashboard);
				mineHisTory = null;
			}
		});
	}

	void OpenChestView (ActorChest actorChest, ChestVO chestVo)
	{
		chestVo.Update (actorChest.chest.resource.animation, actorChest);
		APIGame.moduleManager.DispaterEventToModule (ModuleName.OPEN_CHEST_MODULE, Window.OPEN_CHEST_SHOW, chestVo);
	}

	/// <summary>
	/// This overload stores combat histories rather than a dashboard, then fires the same
	/// REFRESH_ADVANCE event.
	/// </summary>
	public void SetDashboard (ActorSegPvpCombatHistoriesVO _vo)
	{
		mineHisTory = _vo;
		SuperFunction.Instance.DispatchEvent (APIGame.Instance ().gameObject, "REFRESH_ADVANCE");
	}

	public void OpenMineHisTory (bool showPanel)
	{
		if (showPanel) {
			HUDView.Show ();
		}
		GameService.MineCombatHistories (delegate(ServiceResponse response) {
			if (showPanel) {
				HUDView.Remove ();
			}
			if (GameUtil.CheckResponse (response, showPanel)) {
				Result<ActorSegPvpCombatHistoriesVO> his_vo = response.message as Result<ActorSegPvpCombatHistoriesVO>;

				SetDashboard (his_vo.result);
				if (showPanel) {
					APIGame.moduleManager.DispaterEventToModule (ModuleName.ARENA_MODULE, Window.MINE_ARENA_HISTORY_PANEL_SHOW, mineHisTory);
					// Opening the history panel records the newest non-won fight as seen, so
					// CheckDefenseFailed returns false until a newer loss arrives.
					SaveLastDefenseFailed (mineHisTory);
				}
			}
		}
		);
	}

	/// <summary>
	/// A record counts as a loss when the winner is not the actor and the actor was the defender.
	/// The newest such time is compared with the stored one: stored 1000 and newest loss 1200 gives
	/// true, while 1000 gives false. An empty stored value counts as unseen.
	/// </summary>
	public bool CheckDefenseFailed ()
	{           
		if (mineHisTory != null) {
			bool has_failed = false;
			List<SegPvpGameSummaryVO> _fails = mineHisTory.combatRecords;
			if (_fails != null && _fails.Count != 0) {
				List<SegPvpGameSummaryVO> _self_fails = _fails.FindAll (delegate(SegPvpGameSummaryVO hs) {
					return !hs.winnerId.Equals (GameData.actor.id.ToString ()) && long.Parse (hs.defender.id) == GameData.actor.id;
				});
				if (_self_fails != null && _self_fails.Count != 0) {
					_self_fails.Sort (delegate(SegPvpGameSummaryVO x, SegPvpGameSummaryVO y) {
						return x.time.CompareTo (y.time);
					});
					SegPvpGameSummaryVO max_self_fail = _self_fails [_self_fails.Count - 1];
					string last_time_key = PlayerPrefs.GetString (PrefsKey.PREFS_KEY_LAST_MINE_DEFEDSE_FAILED + GameData.actor.id);
					try {
						if (string.IsNullOrEmpty (last_time_key) || max_self_fail.time > long.Parse (last_time_key)) {
							has_failed = true;
						}
					} catch (System.Exception) {
						PlayerPrefs.SetString (PrefsKey.PREFS_KEY_LAST_MINE_DEFEDSE_FAILED + GameData.actor.id, max_self_fail.time.ToString ());
						has_failed = true;
					}
				}
			}
			return has_failed;
		}
		return false;
	}

	public void SaveLastDefenseFailed (ActorSegPvpCombatHistoriesVO resultVO)
	{
		// This filter keeps every fight the actor did not win, without checking who defended. The
		// stored time is the newest of those.
		List<SegPvpGameSummaryVO> hisList = resultVO.combatRecords;
		if (hisList != null && hisList.Count != 0) {
			List<SegPvpGameSummaryVO> actorHisList = hisList.FindAll (delegate(SegPvpGameSummaryVO hs) {
				return !hs.winnerId.Equals (GameData.actor.id.ToString ());
			});
			if (actorHisList != null && actorHisList.Count != 0) {
				actorHisList.Sort (delegate(SegPvpGameSummaryVO x, SegPvpGameSummaryVO y) {
					return x.time.CompareTo (y.time);
				});
				SegPvpGameSummaryVO max = actorHisList [actorHisList.Count - 1];
				PlayerPrefs.SetString (PrefsKey.PREFS_KEY_LAST_MINE_DEFEDSE_FAILED + GameData.actor.id, max.time.ToString ());
			}
		}
	}
}
