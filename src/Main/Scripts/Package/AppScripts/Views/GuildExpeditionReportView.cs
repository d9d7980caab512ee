/*
 * Shows the score breakdown after a guild expedition boss fight and sends the player onward. Init
 * binds the panel's widgets by slot index and sets fixed captions. RefreshData receives the combat
 * result (or null), stops the combat view's expedition timer, renders the result through
 * SetUIValue and merges the new statistic into the shared guild view model. Both buttons end the
 * combat and hide the combat module. One returns to the expedition screen or guild main view; the
 * other, after a short delay, checks whether another attempt is possible and opens the formation
 * screen.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;


public class GuildExpeditionReportView : Dialog
{
	public const string UI_RES_NAME = "GuildExpeditionReportPanel";

	private UIButton _overBtn;
	private UIButton _nextBtn;
	private GuildViewModel _viewModel;
	private UIText _titleText;
	private UIText _difficultyText;
	private UIText _difficultyNumText;
	private UIText _harmText;
	private UIText _harmNumText;
	private UIText _rountText;
	private UIText _rountNumText;
	private UIText _aliveText;
	private UIText _aliveNumText;
	private UIText _sumText;
	private UIText _sumNumText;
	private UIText _overBtnText;
	private UIText _nextBtnText;
	private UIText _difficultyNameText;
	private UIText _bossNameText;
	private Image _bossImg;
	private Image _titileImg;
	private Image _henfuBg;
	/// <summary>
	/// Last result passed to RefreshData; a null refresh leaves it unchanged.
	/// </summary>
	CombatResult _combatResult;
	/// <summary>
	/// Title group shown at the end of SetUIValue and hidden again in OnExit, so it is visible only
	/// while a result is displayed.
	/// </summary>
	GameObject _titleUiObj;

	public GuildExpeditionReportView()
	{
	}

	public override void Init()
	{
		base.Init();
		viewParams.viewType = ViewType.MODAL_DIALOG_FULL;
		viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;
		_viewModel = APIGame.viewModelManager.guildViewModel;
		InitComment();
	}

	/// <summary>
	/// Relies on the panel prefab's slot order: buttons 0–1, texts 0–14, images 0–2 and objs 0. A
	/// reordered prefab binds the wrong widgets. Only fixed captions are set here; the numeric
	/// texts are filled per result in SetUIValue.
	/// </summary>
	public void InitComment()
	{
		_overBtn = uiComponents.buttons[0] as UIButton;
		_nextBtn = uiComponents.buttons[1] as UIButton;

		_titleText = uiComponents.texts[0] as UIText;
		_difficultyText = uiComponents.texts[1] as UIText;
		_difficultyNumText = uiComponents.texts[2] as UIText;
		_harmText = uiComponents.texts[3] as UIText;
		_harmNumText = uiComponents.texts[4] as UIText;
		_rountText = uiComponents.texts[5] as UIText;
		_rountNumText = uiComponents.texts[6] as UIText;
		_aliveText = uiComponents.texts[7] as UIText;
		_aliveNumText = uiComponents.texts[8] as UIText;
		_sumText = uiComponents.texts[9] as UIText;
		_sumNumText = uiComponents.texts[10] as UIText;
		_overBtnText = uiComponents.texts[11] as UIText;
		_nextBtnText = uiComponents.texts[12] as UIText;
		_difficultyNameText = uiComponents.texts [13] as UIText;
		_bossNameText = uiComponents.texts [14] as UIText;

		_bossImg = uiComponents.images [0];
		_titileImg = uiComponents.images [1];
		_henfuBg = uiComponents.images [2];
		_titleUiObj = uiComponents.objs [0];

		_difficultyText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_009");
		_harmText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_010");
		_rountText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_011");
		_aliveText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_012");
		_sumText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_013");
		_overBtnText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_014");
		_nextBtnText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_015");
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		// The combat HUD's expedition timer is stopped as soon as the report arrives, whether or
		// not the result is usable.
		if (APIGame.viewManager.GetView<CombatUIView> () != null) {
			APIGame.viewManager.GetView<CombatUIView> ().StopExpeditionTimer ();
		}
		// A null result still renders the panel after a toast, using a freshly constructed
		// statistic and the failure styling.
		if (data == null) 
		{
			Toast.Show(APIGame.LOC_TEXT("GUILD_EXPEDITION_027"));
			SetUIValue(null);
		} 
		else if (data is CombatResult) 
		{
			CombatResult combatResult = data as CombatResult;
			_combatResult = combatResult;
			// The dashboard is replaced only when the server sent one, so a result without it
			// keeps the previous season data that CheckoutTimeWarn reads later.
			if (combatResult.serverResult.dashboard != null)
				_viewModel.actorGuildExpeditionDashboard = combatResult.serverResult.dashboard;
			SetUIValue (_combatResult);
			// The server statistic replaces the stored one, but the accumulated progress points
			// are carried over and added. For example, stored 40 plus 15 from this fight leaves
			// 55.
			if (_combatResult != null && _combatResult.serverResult.statistic != null) {
				int guildExpeditionPoints = 0;
				if (_viewModel.statistic != null)
					guildExpeditionPoints = _viewModel.statistic.guildExpeditionPoints;
				_viewModel.statistic = _combatResult.serverResult.statistic;
				_viewModel.statistic.guildExpeditionPoints += guildExpeditionPoints;
				Log.Debug ("进度点 ：===============》 " + _viewModel.statistic.guildExpeditionPoints);
			}
		}
	}

	public override void OnExit ()
	{
		base.OnExit ();
		_titleUiObj.SetActive(false);
	}

	/// <summary>
	/// Fills the score numbers and chooses win or loss styling. The boss image and name always come
	/// from the view model's current challenge, not from the result, so curChallengeBossDate must
	/// already be set.
	/// </summary>
	void SetUIValue(CombatResult combatResult){
		Resource rc = DataHelper.GetResource (_viewModel.curChallengeBossDate.resourceCode);
		UIUtils.SetSprite (_bossImg, rc.tinyIcon);
		// Fallback when the result has no statistic; if the server sent a message instead, it is
		// shown as a localized toast.
		GuildExpeditionCombatStatistic statistic = new GuildExpeditionCombatStatistic ();
		if (combatResult != null && combatResult.serverResult.statistic !=null) {
			statistic = combatResult.serverResult.statistic;
		} else if (combatResult != null && combatResult.serverResult != null) {
			Toast.Show (APIGame.LOC_TEXT(combatResult.serverResult.message));
		}
		// All five credit values use the same localized template.
		_difficultyNumText.text = APIGame.LOC_TEXT ("MINE_ARENA_017", statistic.difficultyCredit);
		_harmNumText.text = APIGame.LOC_TEXT ("MINE_ARENA_017", statistic.damageCredit);
		_rountNumText.text = APIGame.LOC_TEXT ("MINE_ARENA_017", statistic.roundCredit);
		_aliveNumText.text = APIGame.LOC_TEXT ("MINE_ARENA_017", statistic.survivalCredit);
		_sumNumText.text = APIGame.LOC_TEXT ("MINE_ARENA_017", statistic.totalCredit);
		_difficultyNameText.text = _viewModel.GetBossDifficulty ().name;
		_bossNameText.text = _viewModel.GetBossData (_viewModel.curChallengeBossDate.seasonId, _viewModel.curChallengeBossDate.sn).bossName;
		// Only an attacker win counts as victory; a null result or any other combat status takes
		// the failure branch.
		if (combatResult != null && combatResult.combatReport.combatStatus.status == CombatConstant.COMBAT_OVER_ATTACKER_WIN) {
			//胜利
			_titleText.text = APIGame.LOC_TEXT ("GUILD_EXPEDITION_007");
			_titleText.SetStyle (UITextStyleType.UITEXT_TITLE_9);
			UIUtils.GreyImage (_bossImg);
			UIUtils.SetSprite (_titileImg, "combat_result_win_bg");
			UIUtils.SetSprite (_henfuBg, "result_win_title_bg");
			_nextBtnText.text = APIGame.LOC_TEXT ("GUILD_EXPEDITION_015");
			// At the highest difficulty there is no next level, so the next button gets the same
			// caption as in the failure branch.
			if (_viewModel.IsMaxDifficulty ()) {
				_nextBtnText.text = APIGame.LOC_TEXT ("COMBAT_RESULT_006");
			}
			// On a win, the difficulty caption set above is overwritten with the difficulty just
			// passed.
			_difficultyNameText.text = _viewModel.GetCurPassedDiffculty ().name;
		} else {
			//失败
			_titleText.text = APIGame.LOC_TEXT ("GUILD_EXPEDITION_008");
			_titleText.SetStyle (UITextStyleType.UITEXT_TITLE_12);
			UIUtils.UnGreyImage (_bossImg);
			UIUtils.SetSprite (_titileImg, "report_zi");
			UIUtils.SetSprite (_henfuBg, "henfu_zi");
			_nextBtnText.text = APIGame.LOC_TEXT ("COMBAT_RESULT_006");
		}
		_titleUiObj.SetActive (true);

	}


	/// <summary>
	/// Handlers are assigned rather than added, so repeated calls do not stack; RemoveListener sets
	/// them back to null.
	/// </summary>
	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_overBtn).onClick = OverClick;
		UIEventTrigger.Get(_nextBtn).onClick = NextClick;
	}

	/// <summary>
	/// Shared by the button and the back key; go is unused, so null is accepted.
	/// </summary>
	void OverClick(GameObject go)
	{
		SingletonBase<CombatLogic>.GetInstance().EndCombat();
		APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
		APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_GuildExpedition_Report_hide");

		// When the expedition is over, the alert's callback pops views back to GuildMainView
		// instead of refreshing the expedition view.
		if (_viewModel.IsExpeditionEnd ()) {
			TipContent tip = TipContent.CreateAlertTip (APIGame.LOC_TEXT("GUILD_EXPEDITION_026"), APIGame.LOC_TEXT ("BUTTON_011"));
			SmallWindowView.Show (tip, delegate(AlertDialog type) {
				Log.Debug("GuildExpeditionReportView use ======================>>>");
				APIGame.viewManager.PopViewUntil<GuildMainView>();
			});
		} else {
			APIGame.viewManager.GetView<GuildExpeditionView> ().UpdateUI (false);
		}

	}

	public override void OnBackKeyHandler ()
	{
		OverClick(null);
	}

	void NextClick(GameObject go)
	{
		SingletonBase<CombatLogic>.GetInstance().EndCombat();
		// The follow-up runs as a coroutine on the game singleton rather than on this dialog.
		APIGame.Instance().StartCoroutine(BattleAgain());
	}

	System.Collections.IEnumerator BattleAgain(){
		// Waits half a second after EndCombat before hiding the combat module and deciding where
		// to go.
		yield return new WaitForSeconds (0.5f);
		APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
		APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_GuildExpedition_Report_hide");
		if (_viewModel.IsExpeditionEnd ()) {
			TipContent tip = TipContent.CreateAlertTip (APIGame.LOC_TEXT("GUILD_EXPEDITION_026"), APIGame.LOC_TEXT ("BUTTON_011"));
			SmallWindowView.Show (tip, delegate(AlertDialog type) {
				Log.Debug("GuildExpeditionReportView Next use ======================>>>");
				APIGame.viewManager.PopViewUntil<GuildMainView>();
			});
			yield break;
		}
		// Checks run in order: expedition over, then no tickets left, then the end-of-season
		// warning. The first two stop the coroutine without opening the formation screen.
		if (_viewModel.GetPlayerExpeditionTickets () == 0) {
			APIGame.viewManager.GetView<GuildExpeditionView>().UpdateUI(false);
			APIGame.viewManager.ShowView<GuildExpeditionPopView> ();
			yield break;
		}
		// With the warning shown, the formation screen opens only from the confirm callback; the
		// other callback just dispatches HEADER_VIEW_CLOSE.
		if (CheckoutTimeWarn ()) {
			UIUtils.ShowToDoWindow (APIGame.LOC_TEXT ("GUILD_EXPEDITION_002"), delegate() {
				APIGame.moduleManager.DispaterEventToModule ("FormationModule", "FormationModule_show", _viewModel.GetFormationVo ());
			}, delegate() {
				Game.DispatchEvent("HEADER_VIEW_CLOSE", null);
			});
		} else {
			APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", _viewModel.GetFormationVo());
		}
	}
	/// <summary>
	/// True only when the current boss has sn 3 and the season ends less than 1800000 ms after
	/// server time. For example, 1200000 ms left gives true and 2000000 gives false.
	/// </summary>
	bool CheckoutTimeWarn(){
		if (_viewModel.GetCurBossData ().sn == 3 && _viewModel.actorGuildExpeditionDashboard.actorSeason.season.season.endTime - TimeUtil.ServerMilliseconds < 1800000){
			return true;
		}
		return false;
	}
	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_overBtn).onClick = null;
		UIEventTrigger.Get(_nextBtn).onClick = null;
	}
}
