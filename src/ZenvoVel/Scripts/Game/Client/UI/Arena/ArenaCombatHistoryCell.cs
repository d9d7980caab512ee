/*
 * A table row that shows one combat history entry: the opponent's name, guild, a win or loss
 * label, the time since the fight, a ranking change and a head card. It can be filled from two
 * record types. Initialize binds the widgets and must run before either UpdatePrefab overload. A
 * ladder record is stored and passed to the share and replay callbacks on click. The other
 * overload clears the stored record, so clicks on those rows pass null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ArenaCombatHistoryCell : TableViewCell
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

    /// <summary>
    /// Both callbacks are handed _historyVo as it is when the click happens, not as it was when the
    /// handler was assigned.
    /// </summary>
    public Action<PvpLadderCombat> ShareCallback = null;
    public Action<PvpLadderCombat> ReplayCallback = null;

    private PvpLadderCombat _historyVo;

    public ArenaCombatHistoryCell ()
    {
    }

    public void Initialize (GameObject go)
    {
        _components = go.GetComponent<UIComponents> ();

        InitComponets ();
        InitStaticalLabels ();
    }

    /// <summary>
    /// Widgets are bound by position in the prefab's UIComponents lists: buttons 0–1, texts 0–4,
    /// image 2 and objs 0–1. Reordering those lists rebinds the fields. onClick is assigned, not
    /// added to, so calling this again replaces the handlers rather than stacking them.
    /// </summary>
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
    }

    private void OnShareButtonClick (GameObject obj)
    {
        ShareCallback (_historyVo);
    }

    private void OnReplayButtonClick (GameObject obj)
    {
        ReplayCallback (_historyVo);
    }

    public void UpdatePrefab (PvpLadderCombat historyVo)
    {
        _historyVo = historyVo;

        // An empty guildIcon or the value "0" counts as no guild. The icon is then hidden and a
        // localized fallback name is shown.
        RaceActor opponent = historyVo.opponent;

        _nameText.text = opponent.name;
        if (!string.IsNullOrEmpty(opponent.guildIcon) && !opponent.guildIcon.Equals("0")) {
            UIUtils.SetSprite (_guildIcon, opponent.GuildIcon.icon);
            _guildNameText.text = opponent.guildName;
        } else {
            _guildIcon.gameObject.SetActive (false);
            _guildNameText.text = APIGame.LOC_TEXT ("ARENA_TEXT_44");
        }

        UpdateVictoryText (historyVo.status,historyVo.attackerId,historyVo.defenderId);

        // Elapsed time in milliseconds. For example, a server time of 1,000,000 and a startTime of
        // 940,000 give 60,000 to format.
        _timeText.text = TimeUtil.Format (TimeUtil.ServerMilliseconds - historyVo.startTime);

        UpdateRankChangesText (historyVo.scoreChange);

        // The head card is reused if the header object already has one, and added only the first
        // time, so a recycled cell never gains a second component.
        PlayerHeadCard playerHeadCard = _playerHeader.GetComponent<PlayerHeadCard>();
        if (playerHeadCard == null)
            playerHeadCard = _playerHeader.AddComponent<PlayerHeadCard>();
        playerHeadCard.Initialize ();
        playerHeadCard.UpdatePrefab (RivalVO.Initialize (opponent));
    }

    public void UpdatePrefab (CombatHistoryVO historyVo)
    {
        // Clearing the stored record means the share and replay callbacks get null for rows filled
        // from this overload.
        _historyVo = null;
        _nameText.text = historyVo.name;
        _guildNameText.text = historyVo.guildName;
        _guildIcon.gameObject.SetActive (false);
        // The local record is mapped onto the ladder rule by making the current player the
        // attacker: victory becomes status 1, so the first clause in UpdateVictoryText reports a
        // win, and a loss becomes status 2, which no clause treats as a win for the attacker.
        UpdateVictoryText (historyVo.victory ? 1 : 2, GameData.actor.id, 0);
        _timeText.text = TimeUtil.Format (TimeUtil.ServerMilliseconds - historyVo.time);
        UpdateRankChangesText (historyVo.rankingChanges);

        PlayerHeadCard playerHeadCard = _playerHeader.GetComponent<PlayerHeadCard>();
        if (playerHeadCard == null)
            playerHeadCard = _playerHeader.AddComponent<PlayerHeadCard>();
        playerHeadCard.Initialize ();
        playerHeadCard.UpdatePrefab (historyVo.challengerHeadVo);
    }

    /// <summary>
    /// The player wins by attacking with status 1 or by defending with status 2. For example,
    /// attackerId equal to the player's id with status 2 matches neither clause unless defederId is
    /// also the player, so the loss text is shown.
    /// </summary>
    public void UpdateVictoryText (int status, long attackerId, long defederId)
    {
        if ((attackerId == GameData.actor.id && status==1) || (defederId == GameData.actor.id && status==2)) {
            _victoryText.text = APIGame.LOC_TEXT ("COMBAT_REPORT_002");
            _victoryText.SetStyle (UITextStyleType.MESSAGE_TEXT_GREEN_CONTENT);
        } else {
            _victoryText.text = APIGame.LOC_TEXT ("COMBAT_REPORT_001");
            _victoryText.SetStyle (UITextStyleType.MESSAGE_TEXT_RED_CONTENT);
        }
    }

    /// <summary>
    /// A positive change uses the up icon with an explicit "+", so 5 shows as "+5". Zero shows
    /// "--". A negative value uses the down icon and keeps its own minus sign, as in -3. NaN fails
    /// all three tests, so the text and style are left as they were.
    /// </summary>
    public void UpdateRankChangesText (double rankingChanges)
    {
        if (rankingChanges > 0) {
            _rankingChangesText.text = APIGame.LOC_TEXT ("ARENA_TEXT_29", "icon_1_up","+" + rankingChanges);
            _rankingChangesText.SetStyle (UITextStyleType.MESSAGE_TEXT_GREEN);
        } else if (rankingChanges == 0) {
            _rankingChangesText.text = APIGame.LOC_TEXT ("--");
            _rankingChangesText.SetStyle (UITextStyleType.HIGHLIGHT_CONTENT);
        } else if (rankingChanges <= 0) {
            _rankingChangesText.text = APIGame.LOC_TEXT ("ARENA_TEXT_29", "icon_1_down",rankingChanges);
            _rankingChangesText.SetStyle (UITextStyleType.MESSAGE_TEXT_RED);
        }
    }
}
