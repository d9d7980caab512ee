/*
 * Dialog for one finished friendly battle, passed in as data. It shows the mode name, each side's
 * kill count read from the JSON combat statistic, win and loss labels and backgrounds for both
 * players, and each team's starting heroes built from a pooled template. The watch button replays
 * the battle through the shared view model and is disabled while matching.
 */
using UnityEngine;
using UnityEngine.UI;
using FullSerializer;

public class FriendlyBattleResultView : MiddleDialog
{
	public const string UI_RES_NAME = "FriendlyBattleResultPanel";
	private Button _closeButton;
	private Button _watchButton;
	private Text _modeNameText;
	private Text _scoreText;

	private UIComponents _aComponents;
	private UIComponents _bComponents;
	private GameObject _aHeroesObj;
	private GameObject _bHeroesObj;

	private GameObject _heroItemTpl;

	private GuildFriendlyBattleResult _battleResult;
	private FriendlyBattleViewModel _viewModel;

	public override void Init()
	{
		base.Init();
		InitComponent();

		_viewModel = APIGame.viewModelManager.friendlyBattleViewModel;
	}

	private void InitComponent()
	{
		_closeButton = uiComponents.buttons[0];
		_watchButton = uiComponents.buttons[1];

		_aComponents = uiComponents.objs[0].GetComponent<UIComponents>();
		_bComponents = uiComponents.objs[1].GetComponent<UIComponents>();

		_aHeroesObj = uiComponents.objs[2];
		_bHeroesObj = uiComponents.objs[3];
		_heroItemTpl = uiComponents.objs[4];
		// The template is renamed, moved under this dialog and hidden; SetPlayersTeam takes one
		// pooled copy of it per hero.
		_heroItemTpl.name = "friendly_battle_result_view_hero_item";
		_heroItemTpl.transform.SetParent(this.transform);
		_heroItemTpl.SetActive(false);

		Text titleText = uiComponents.texts[0];
		titleText.text = APIGame.LOC_TEXT("FRIENDLY_BATTLE_RESULT_TITLE");

		Text vsText = uiComponents.texts[2];
		vsText.text = APIGame.LOC_TEXT("COMMON_VS");

		Text watchText = uiComponents.texts[4];
		watchText.text = APIGame.LOC_TEXT("COMMON_WATCH");

		_modeNameText = uiComponents.texts[1];
		_scoreText = uiComponents.texts[3];
	}

	public override void AddListener()
	{
		base.AddListener();

		UIEventTrigger.Get(_closeButton).onClick = Close;
		UIEventTrigger.Get(_watchButton).onClick = OnWatchButton;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();

		UIEventTrigger.Get(_closeButton).onClick = null;
		UIEventTrigger.Get(_watchButton).onClick = null;
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);

		// Data of any other type returns before anything is filled in.
		_battleResult = data as GuildFriendlyBattleResult;
		if (_battleResult == null)
		{
			return;
		}

		// The statistic is a JSON object keyed by player id, and each entry holds that player's
		// kills, so 5 and 3 show as '5  -  3'.
		fsData statistic = JSON.Decode(_battleResult.combatStatistic);
		fsData aStat = fsDataExtension.Get(statistic, _battleResult.attacker.id);
		fsData bStat = fsDataExtension.Get(statistic, _battleResult.defender.id);

		_scoreText.text = fsDataExtension.GetInt64(aStat, "kills") + "  -  " + fsDataExtension.GetInt64(bStat, "kills");

		_modeNameText.text = _battleResult.mode.name;

		// The attacker wins when winnerId equals the attacker id converted by Utils.CheckInt; the
		// defender always gets the opposite labels.
		SetPlayersInfo(_battleResult.attacker, _battleResult.defender, _battleResult.winnerId == Utils.CheckInt(_battleResult.attacker.id));
		SetPlayersTeam(_battleResult.attackerTeam, _battleResult.defenderTeam);

		UIUtils.SetButtonDisable(_watchButton, _viewModel.isMatching);
	}

	public void SetPlayersInfo(RaceActor a, RaceActor b, bool aIsWin)
	{
		this._aComponents.texts [0].text = a.name;
		this._aComponents.texts[1].text = a.guildName;
		this._aComponents.texts[2].text = aIsWin ? APIGame.LOC_TEXT("COMMON_WIN") : APIGame.LOC_TEXT("COMMON_LOSS");
		// The winner's background is item_bg_001_1 and the loser's is item_bg_001_2.
		UIUtils.SetSprite(this._aComponents.images[0], aIsWin ? "item_bg_001_1" : "item_bg_001_2");
		UIUtils.SetSprite(this._aComponents.images[1], a.actorFace.resource.icon);
		UIUtils.SetSprite(this._aComponents.images[2], a.actorTitle.resource.icon);


		this._bComponents.texts[0].text = b.name;
		this._bComponents.texts[1].text = b.guildName;
		this._bComponents.texts[2].text = aIsWin ? APIGame.LOC_TEXT("COMMON_LOSS") : APIGame.LOC_TEXT("COMMON_WIN");
		UIUtils.SetSprite(this._bComponents.images[0], aIsWin ? "item_bg_001_2" : "item_bg_001_1");
		UIUtils.SetSprite(this._bComponents.images[1], b.actorFace.resource.icon);
		UIUtils.SetSprite(this._bComponents.images[2], b.actorTitle.resource.icon);

		// The defender's face is mirrored only if it is not already flipped, so showing the dialog
		// again does not flip it back.
		if (this._bComponents.images[1].transform.localScale.x > 0f)
		{
			UIUtils.FlipX(this._bComponents.images[1].transform);
		}
	}

	/// <summary>
	/// Fills one hero item at 0.6 scale from the role's prototype mercenary: the level label, head
	/// icon, border, level background and attack-type sprites. A null item or role is skipped.
	/// </summary>
	private static void RefreshHeroItem(GameObject heroItemObj, CombatResultRole role)
	{
		if (heroItemObj == null || role == null)
		{
			return;
		}

		heroItemObj.transform.localScale = Vector3.one * 0.6f;
		UIComponents comps = heroItemObj.GetComponent<UIComponents>();

		Text heroLvText = comps.texts[0];
		Image heroHead = comps.images[0];
		Image heroBtn = comps.images[1];
		Image lvBG = comps.images[2];
		Image heroType = comps.images[3];

		Mercenary mercenaryInfo = DataHelper.GetMercenary(role.prototypeId);
		HeroCardVO heroVo = HeroCardVO.TransformMercenary(mercenaryInfo);
		heroLvText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + role.level;
		heroVo.SetIcon(heroHead);
		UIUtils.SetSprite(heroBtn, heroVo.borderImage);
		UIUtils.SetSprite(lvBG, heroVo.levelBGImage);
		UIUtils.SetSprite(heroType, heroVo.attackTypeImage);
	}

	public void SetPlayersTeam(CombatResultTeam attackerTeam, CombatResultTeam defenderTeam)
	{
		GameObjectPool.ClearObject(_heroItemTpl);
		foreach (CombatResultRole role in attackerTeam.startingMembers)
		{
			// Each starting member gets an item placed under its side's container: attackers under
			// _aHeroesObj, defenders under _bHeroesObj.
			GameObject heroItem = GameObjectPool.GetObject(_heroItemTpl).obj;

			heroItem.SetActive(true);
			heroItem.transform.SetParent(_aHeroesObj.transform);

			RefreshHeroItem(heroItem, role);
		}

		foreach (CombatResultRole role in defenderTeam.startingMembers)
		{
			GameObject heroItem = GameObjectPool.GetObject(_heroItemTpl).obj;

			heroItem.SetActive(true);
			heroItem.transform.SetParent(_bHeroesObj.transform);

			RefreshHeroItem(heroItem, role);
		}
	}

	private void OnWatchButton(GameObject obj)
	{
		Log.Debug("Watch...");

		_viewModel.WatchReport(RivalVO.Initialize(_battleResult.attacker), RivalVO.Initialize(_battleResult.defender), _battleResult.gameId);
	}
}
