/*
 * A table row for one weekly event fight: the enemy's name and guild, a win or loss label, the
 * time since the fight and a head card. Initialize binds the widgets by list position and must
 * come before UpdatePrefab. UpdatePrefab stores the record, and the share and replay buttons pass
 * it to their callbacks. The ranking change text is hidden at setup and never filled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WeeklyEventHistoryCell : TableViewCell
{
    private UIComponents _components;
    private GameObject _shareBg;
    private GameObject _playerHeader;

    private Button _shareBtn;
    private Button _playHistoryBtn;
    private UIText _victoryText;
    private UIText _timeText;
    private UIText _rankingChangesText;
    private UIText _nameText;
    private UIText _guildNameText;
    private Image _guildIcon;

    private PlayerHeadCard _playHeaderCard;

    public Action<WeeklyEventHistoryVo> ShareCallback = null;
    public Action<WeeklyEventHistoryVo> ReplayCallback = null;

    private WeeklyEventHistoryVo _historyVo;

    public WeeklyEventHistoryCell ()
    {
    }

    public void Initialize (GameObject go)
    {
        _components = go.GetComponent<UIComponents> ();

        InitComponets ();
        InitStaticalLabels ();
    }

    protected void InitComponets ()
    {
        _shareBtn = _components.buttons [0];
        _playHistoryBtn = _components.buttons [1];
        _victoryText = _components.texts [0] as UIText;
        _timeText = _components.texts [1] as UIText;
        _rankingChangesText = _components.texts [2] as UIText;
        _nameText = _components.texts [3] as UIText;
        _guildNameText = _components.texts [4] as UIText;
        _guildIcon = _components.images [2];

        _shareBg = _components.objs [0];
        _playerHeader = _components.objs [1];

        UIEventTrigger.Get (_shareBtn).onClick = OnShareButtonClick;
        UIEventTrigger.Get (_playHistoryBtn).onClick = OnReplayButtonClick;
    }

    protected void InitStaticalLabels ()
    {
        // This cell has no ranking data, so the ranking label is switched off once at
        // initialization.
        _rankingChangesText.gameObject.SetActive (false);
    }

    private void OnShareButtonClick (GameObject obj)
    {
        ShareCallback (_historyVo);
    }

    private void OnReplayButtonClick (GameObject obj)
    {
        ReplayCallback (_historyVo);
    }

    public void UpdatePrefab (WeeklyEventHistoryVo historyVo)
    {
        _historyVo = historyVo;

		RaceActor enemy = historyVo.enemy;

        _nameText.text = enemy.name;
		// An empty guildIcon or "0" means no guild, so the icon is hidden and a localized fallback
		// name is shown.
		if (!string.IsNullOrEmpty (enemy.guildIcon) && !enemy.guildIcon.Equals ("0")) {
			UIUtils.SetSprite (_guildIcon, enemy.GuildIcon.icon);
			_guildNameText.text = enemy.guildName;
		} else {
			_guildIcon.gameObject.SetActive (false);
			_guildNameText.text = APIGame.LOC_TEXT ("ARENA_TEXT_44");
		}

		// Only winnerId decides the result. The converted attacker and defender ids are passed in
		// but never read.
		UpdateVictoryText (historyVo.winnerId,Utils.CheckLong(historyVo.attacker.id),Utils.CheckLong(historyVo.defender.id));

		// Elapsed milliseconds since the fight, measured against the server clock.
		_timeText.text = TimeUtil.Format (TimeUtil.ServerMilliseconds - historyVo.time);

        // The existing PlayerHeadCard is reused and added only once, which keeps recycled rows
        // free of duplicate components.
        PlayerHeadCard playerHeadCard = _playerHeader.GetComponent<PlayerHeadCard>();
        if (playerHeadCard == null)
            playerHeadCard = _playerHeader.AddComponent<PlayerHeadCard>();
        playerHeadCard.Initialize ();
        playerHeadCard.UpdatePrefab (RivalVO.Initialize (enemy));
    }

    /// <summary>
    /// The result is a win exactly when the current player's id equals winnerId. Any other id,
    /// including a draw marker, shows the loss text.
    /// </summary>
    public void UpdateVictoryText (long winnerId, long attackerId, long defederId)
    {
        if (GameData.actor.id == winnerId) {
            _victoryText.text = APIGame.LOC_TEXT ("COMBAT_REPORT_002");
            _victoryText.SetStyle (UITextStyleType.MESSAGE_TEXT_GREEN_CONTENT);
        } else {
            _victoryText.text = APIGame.LOC_TEXT ("COMBAT_REPORT_001");
            _victoryText.SetStyle (UITextStyleType.MESSAGE_TEXT_RED_CONTENT);
        }
    }
}
