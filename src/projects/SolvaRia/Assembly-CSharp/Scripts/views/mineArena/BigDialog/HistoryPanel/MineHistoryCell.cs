/*
 * Renders one row of the mine arena combat history. UpdateItem takes a SegPvpGameSummaryVO and
 * picks one of four looks. The choice depends on whether the local actor was the attacker and
 * whether winnerId matches the local actor's id. It then fills in the opposing player's face,
 * flag, frame, name, level and guild. Initialize must run once before UpdateItem, because it
 * resolves the child widgets by fixed index and wires the share and replay buttons. Both click
 * handlers read the summary stored by the latest UpdateItem, so a recycled cell acts on whatever
 * row it last showed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

class MineHistoryCell : TableViewCell
{
	private MineHistoryView _mineHistoryView;
	private UIComponents _uicomponents;

	private UIButton _shareButton;
	private UIButton _replayButton;

	private UIText _victoryTypeText;
	private UIText _playerName;
	private UIText _guildName;
	private UIText _awardNum;
	private UIText _layerUpNum;
	private UIText _layerText;
	private UIText _playerLevel;
	private UIText _timeAgo;

	private Image _flag;
	private Image _guildIcon;
	private Image _victory;
	private Image _victoryType;
	private Image _awardImage;
	private Image _layerUpImage;
	private Image _headImage;
	private Image _itemBg;
	private Image _frameImage;
	private GameObject _playerHead;
	private GameObject _awardGameObject;

	private int _row;

	/// <summary>
	/// Summary of the row last shown; the share and replay handlers read its gameId, attacker,
	/// defender and level.
	/// </summary>
	private SegPvpGameSummaryVO summaryVo;
	/// <summary>
	/// Sprite names for the background, top banner and type badge; the victory variants are used
	/// when winnerId equals the local actor's id, the default ones otherwise.
	/// </summary>
	private const string VICTORYBG = "mine_victory_bg";
	private const string VICTORYTOP = "mine_victory_top";
	private const string DEFAULTBG = "mine_default_bg";
	private const string DEFAULTTOP = "mine_default_top";
	private const string ATTACK_VICTORY = "mine_attack_victory";
	private const string ATTACK_DEFAULT = "mine_attack_default";
	private const string DEFENSE_VICTORY = "mine_defense_victory";
	private const string DEFENSE_DEFAULT = "mine_defense_default";

	public MineHistoryCell()
	{
	}

	/// <summary>
	/// Assigns the click handlers with =, so calling this again on the same cell replaces them
	/// rather than stacking a second call.
	/// </summary>
	public void Initialize(GameObject go, MineHistoryView mineHistoryView)
	{
		_uicomponents = go.GetComponent<UIComponents>();
		_mineHistoryView = mineHistoryView;

		InitComponets();
		UIEventTrigger.Get(_shareButton).onClick = OnShareButtonClick;
		UIEventTrigger.Get(_replayButton).onClick = OnReplayButtonClick;
	}

	/// <summary>
	/// Every lookup depends on the prefab's order in the buttons, texts, images and objs arrays; an
	/// entry of another type becomes null through the as casts.
	/// </summary>
	private void InitComponets()
	{
		_shareButton = _uicomponents.buttons[0] as UIButton;
		_replayButton = _uicomponents.buttons[1] as UIButton;

		_victoryTypeText = _uicomponents.texts[0] as UIText;
		_playerName = _uicomponents.texts[1] as UIText;
		_guildName = _uicomponents.texts[2] as UIText;
		_awardNum = _uicomponents.texts[3] as UIText;
		_layerUpNum = _uicomponents.texts[4] as UIText;
		_layerText = _uicomponents.texts[5] as UIText;
		_playerLevel = _uicomponents.texts[6] as UIText;
		_timeAgo = _uicomponents.texts[7] as UIText;

		_flag = _uicomponents.images[0];
		_guildIcon = _uicomponents.images[1];
		_victory = _uicomponents.images[2];
		_victoryType = _uicomponents.images[3];
		_awardImage = _uicomponents.images[4];
		_layerUpImage = _uicomponents.images[5];
		_headImage = _uicomponents.images[6];
		_itemBg = _uicomponents.images[7];
		_frameImage = _uicomponents.images[8];

		_playerHead = _uicomponents.objs[0];
		_awardGameObject = _uicomponents.objs[1];

		// The layer caption never changes per row, so it is set once here instead of in
		// UpdateItem.
		_layerText.text = APIGame.LOC_TEXT("MINE_ARENA_008");
	}

	public void UpdateItem(SegPvpGameSummaryVO vo, int row)
	{
		summaryVo = vo;
		_row = row;

		// The share button is shown only while the local actor belongs to a guild.
		if (GameData.actor.guild == null)
		{
			_shareButton.gameObject.SetActive(false);
		}
		else
		{
			_shareButton.gameObject.SetActive(true);
		}

		// Ends up holding the other side of the fight: the defender when the local actor attacked,
		// the attacker otherwise.
		RaceActor actorInfoVO;
		// attacker.id is a string turned into an int by Utils.CheckInt before comparing, while
		// winnerId is compared as a string against the actor id's ToString().
		if (GameData.actor.id == Utils.CheckInt(summaryVo.attacker.id))
		{
			// Attack won: the award row shows the robbed amount, the mine's resource icon and a
			// layer-up icon with preFloor minus postFloor, e.g. 5 - 3 gives 2.
			if (summaryVo.winnerId.Equals(GameData.actor.id.ToString()))
			{
				_awardGameObject.SetActive(true);
				UIUtils.SetSprite(_itemBg, VICTORYBG);
				UIUtils.SetSprite(_victory, VICTORYTOP);
				UIUtils.SetSprite(_victoryType, ATTACK_VICTORY);
				_victoryTypeText.text = APIGame.LOC_TEXT("MINE_ARENA_013");
				_awardNum.text = APIGame.LOC_TEXT("MINE_ARENA_017", summaryVo.robResource);
				UIUtils.SetSprite(_awardImage, DataHelper.GetMine(summaryVo.level).resource.icon);
				UIUtils.SetSprite(_layerUpImage, "mine_level_up_layer");
				_layerUpNum.text = (summaryVo.preFloor - summaryVo.postFloor).ToString();
			}
			else
			{
				// Attack lost: the award row is hidden, so its texts keep whatever an earlier row
				// wrote but are not visible.
				_awardGameObject.SetActive(false);
				UIUtils.SetSprite(_itemBg, DEFAULTBG);
				UIUtils.SetSprite(_victory, DEFAULTTOP);
				UIUtils.SetSprite(_victoryType, ATTACK_DEFAULT);
				_victoryTypeText.text = APIGame.LOC_TEXT("MINE_ARENA_014");
			}
			actorInfoVO = summaryVo.defender;
		}
		else
		{
			if (summaryVo.winnerId.Equals(GameData.actor.id.ToString()))
			{
				// Defense won: no award row, only the victory look.
				_awardGameObject.SetActive(false);
				UIUtils.SetSprite(_itemBg, VICTORYBG);
				UIUtils.SetSprite(_victory, VICTORYTOP);
				UIUtils.SetSprite(_victoryType, DEFENSE_VICTORY);
				_victoryTypeText.text = APIGame.LOC_TEXT("MINE_ARENA_016");
			}
			else
			{
				// Defense lost: the award row appears with the robbed amount and a level-down
				// icon, using the same preFloor minus postFloor subtraction as the attack case.
				_awardGameObject.SetActive(true);
				UIUtils.SetSprite(_itemBg, DEFAULTBG);
				UIUtils.SetSprite(_victory, DEFAULTTOP);
				UIUtils.SetSprite(_victoryType, DEFENSE_DEFAULT);
				_victoryTypeText.text = APIGame.LOC_TEXT("MINE_ARENA_015");
				_awardNum.text = APIGame.LOC_TEXT("MINE_ARENA_018", summaryVo.robResource);
				UIUtils.SetSprite(_awardImage, DataHelper.GetMine(summaryVo.level).resource.icon);
				UIUtils.SetSprite(_layerUpImage, "mine_level_down_layer");
				_layerUpNum.text = (summaryVo.preFloor - summaryVo.postFloor).ToString();
			}
			actorInfoVO = summaryVo.attacker;
		}

		UIUtils.SetSprite(_headImage, actorInfoVO.actorFace.resource.icon);
		UIUtils.SetSprite(_flag, actorInfoVO.actorCountry.icon);
		UIUtils.SetSprite(_frameImage, actorInfoVO.actorTitle.resource.icon);

		_playerName.text = actorInfoVO.name;
		_playerLevel.text = actorInfoVO.level.ToString();
		// Guild presence is judged here by guildInfoVo being null; when present, the icon comes
		// from GuildIcon.
		if (actorInfoVO.guildInfoVo == null)
		{
			_guildName.text = APIGame.LOC_TEXT("ARENA_TEXT_44");
			_guildIcon.gameObject.SetActive(false);
		}
		else
		{
			_guildIcon.gameObject.SetActive(true);
			UIUtils.SetSprite(_guildIcon, actorInfoVO.GuildIcon.icon);
			_guildName.text = actorInfoVO.guildName;
		}

		// Age is TimeUtil.ServerMilliseconds minus the record's time, computed only when the row
		// is updated, so it does not advance while the row stays on screen.
		_timeAgo.text = TimeUtil.Format(TimeUtil.ServerMilliseconds - summaryVo.time);
	}

	/// <summary>
	/// Shares this fight with the defender, the arena combat type and gameId parsed as a long;
	/// long.Parse throws if gameId is not numeric. The alert appears only when CheckResponse
	/// accepts the response.
	/// </summary>
	private void OnShareButtonClick(GameObject obj)
	{
		ActorInfoVO defender = ActorInfoVO.Initialize(summaryVo.defender);
		long videoVoId = long.Parse(summaryVo.gameId);
		int type = CombatConstant.COMBAT_TYPE_ARENA;

		GameService.ShareVideo(defender, type, videoVoId,
			response =>
			{
				if (GameUtil.CheckResponse(response, true))
				{
					TipContent _tc = TipContent.CreateAlertTip(APIGame.LOC_TEXT("COMBAT_SHARE_DONE"), APIGame.LOC_TEXT("BUTTON_011"));
					SmallWindowView.Show(_tc, t => { });
				}
			});
		// Sent right after the request is issued, without waiting for the share's response.
		APIGame.ddnaManager.SendUserAction("mine", "share", summaryVo.level.ToString(), string.Empty, string.Empty);
	}

	/// <summary>
	/// Shows the HUD, then replays the fight with both sides converted to RivalVO, the parsed
	/// gameId and the arena combat type; the mine level goes along as the analytics value.
	/// </summary>
	private void OnReplayButtonClick(GameObject obj)
	{
		HUDView.Show();

		RivalVO attacker = RivalVO.Initialize(summaryVo.attacker);
		RivalVO defender = RivalVO.Initialize(summaryVo.defender);

		GameUtil.StartReplayCombat(attacker, defender, long.Parse(summaryVo.gameId), CombatConstant.COMBAT_TYPE_ARENA);
		APIGame.ddnaManager.SendUserAction("mine", "replay", summaryVo.level.ToString(), string.Empty, string.Empty);
	}
}
