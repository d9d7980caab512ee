/*
 * Fills one row of a reused table cell in one of three modes. Each Init method decides what the
 * two buttons call, and the matching Refrest method fills the row from its record. InitComponents
 * reads the cell's parts only once, so an Init must come before any Refrest. Every Init replaces
 * both button handlers, so a cell switched to another mode keeps only the last mode's behaviour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战报列表的一行：电视墙上的战报（观看、点赞），或天梯、周赛的战斗历史（分享、回放）
/// </summary>
public class TvideoItem : TableViewCell
{
    /// <summary>
    /// Null until the first Init. InitComponents treats it as its done flag.
    /// </summary>
    private UIComponents _components;
    private GameObject _playerHeader;

    private Button _leftBtn;
    private Button _rightBtn;
    private UIText _stateText;
    private UIText _timeText;
    private UIText _rankingChangesText;
    private UIText _nameText;
    private UIText _subNameText;
    private Image _guildIcon;

    // 电视墙：观看、点赞
    private Action<ReplayInfoVO> _watchCallback;
    private Action<ReplayInfoVO> _goodCallback;
    private ReplayInfoVO _replayVo;

    // 天梯战斗历史：分享、回放
    private Action<PvpLadderCombat> _shareHistoryCallback;
    private Action<PvpLadderCombat> _replayHistoryCallback;
    private PvpLadderCombat _historyVo;

    // 周赛战斗历史：分享、回放
    private Action<WeeklyEventHistoryVo> _shareWeeklyCallback;
    private Action<WeeklyEventHistoryVo> _replayWeeklyCallback;
    private WeeklyEventHistoryVo _weeklyHistoryVo;

    /// <summary>
    /// 电视墙的战报
    /// </summary>
    public void Init(Action<ReplayInfoVO> watchCallback, Action<ReplayInfoVO> goodCallback)
    {
        // Parts are fetched before the handlers are bound to them.
        InitComponents();
        _watchCallback = watchCallback;
        _goodCallback = goodCallback;
        // Left is like and right is watch. Assigning onClick replaces any earlier handler rather
        // than adding one.
        UIEventTrigger.Get(_leftBtn).onClick = OnGoodButtonClick;
        UIEventTrigger.Get(_rightBtn).onClick = OnWatchButtonClick;
    }

    /// <summary>
    /// 天梯的战斗历史
    /// </summary>
    public void InitHistory(Action<PvpLadderCombat> shareCallback, Action<PvpLadderCombat> replayCallback)
    {
        InitComponents();
        _shareHistoryCallback = shareCallback;
        _replayHistoryCallback = replayCallback;
        // The lambdas read _historyVo at click time, so they act on the record last given to
        // RefrestHistoryCell, which is null before the first call.
        UIEventTrigger.Get(_leftBtn).onClick = go => _shareHistoryCallback?.Invoke(_historyVo);
        UIEventTrigger.Get(_rightBtn).onClick = go => _replayHistoryCallback?.Invoke(_historyVo);
    }

    /// <summary>
    /// 周赛的战斗历史
    /// </summary>
    public void InitWeeklyEventHistory(Action<WeeklyEventHistoryVo> shareCallback, Action<WeeklyEventHistoryVo> replayCallback)
    {
        InitComponents();
        _shareWeeklyCallback = shareCallback;
        _replayWeeklyCallback = replayCallback;
        // Like the ladder mode, these read _weeklyHistoryVo when clicked.
        UIEventTrigger.Get(_leftBtn).onClick = go => _shareWeeklyCallback?.Invoke(_weeklyHistoryVo);
        UIEventTrigger.Get(_rightBtn).onClick = go => _replayWeeklyCallback?.Invoke(_weeklyHistoryVo);
    }

    private void InitComponents()
    {
        if (_components != null)
        {
            return;
        }
        _components = gameObject.GetComponent<UIComponents>();
        _leftBtn = _components.buttons[0];
        _rightBtn = _components.buttons[1];
        _stateText = _components.texts[0] as UIText;
        _timeText = _components.texts[1] as UIText;
        _rankingChangesText = _components.texts[2] as UIText;
        _nameText = _components.texts[3] as UIText;
        _subNameText = _components.texts[4] as UIText;
        // Image slot 2 and object slot 1 are the parts this cell uses. The other slots are not
        // read here.
        _guildIcon = _components.images[2];
        _playerHeader = _components.objs[1];
    }

    #region 电视墙

    public void RefrestCell(ReplayInfoVO replayVo)
    {
        _replayVo = replayVo;
        // A missing team gives an empty name and no header update.
        RaceActor attacker = replayVo.attackerTeam == null ? null : replayVo.attackerTeam.actor;
        RaceActor defender = replayVo.defenderTeam == null ? null : replayVo.defenderTeam.actor;

        _stateText.text = replayVo.likes.ToString();
        // Server clock minus upload time, both in milliseconds, formatted as elapsed time.
        _timeText.text = TimeUtil.Format(TimeUtil.ServerMilliseconds - replayVo.uploadTime);
        _rankingChangesText.gameObject.SetActive(false);
        _guildIcon.gameObject.SetActive(false);
        _nameText.text = attacker == null ? string.Empty : attacker.name;
        _subNameText.text = defender == null ? string.Empty : defender.name;

        Image goodImage = _leftBtn.GetComponent<Image>();
        // A replay already liked has its like button greyed, and OnGoodButtonClick ignores it.
        if (replayVo.liked)
        {
            UIUtils.GreyImage(goodImage);
        }
        else
        {
            UIUtils.UnGreyImage(goodImage);
        }
        // With no attacker, the header keeps whatever the reused cell showed before.
        if (attacker != null)
        {
            UpdateHeader(RivalVO.Initialize(attacker));
        }
    }

    private void OnWatchButtonClick(GameObject go)
    {
        _watchCallback?.Invoke(_replayVo);
    }

    private void OnGoodButtonClick(GameObject go)
    {
        if (_replayVo == null || _replayVo.liked)
        {
            return;
        }
        // Captured so the answer refreshes this cell only if it still shows the same record. A
        // reused cell now showing another replay is left alone, while _goodCallback hears every
        // answer.
        ReplayInfoVO likedVo = _replayVo;
        APIGame.viewModelManager.tvideoWallViewModel.LikeReplay(likedVo.id.ToString(), vo =>
        {
            if (_replayVo == likedVo)
            {
                RefrestCell(vo);
            }
            _goodCallback?.Invoke(vo);
        });
    }

    #endregion

    #region 战斗历史

    public void RefrestHistoryCell(PvpLadderCombat historyVo)
    {
        _historyVo = historyVo;
        RaceActor opponent = historyVo.opponent;

        UpdateNameAndGuild(opponent);
        // Status 1 is the attacker's win and 2 the defender's. For example, the player as defender
        // with status 2 has won, and as attacker with status 2 has lost.
        bool won = (historyVo.attackerId == GameData.actor.id && historyVo.status == 1) || (historyVo.defenderId == GameData.actor.id && historyVo.status == 2);
        UpdateVictoryText(won);
        _timeText.text = TimeUtil.Format(TimeUtil.ServerMilliseconds - historyVo.startTime);
        UpdateRankChangesText(historyVo.scoreChange);
        UpdateHeader(RivalVO.Initialize(opponent));
    }

    public void RefrestWeeklyEventHistoryCell(WeeklyEventHistoryVo historyVo)
    {
        _weeklyHistoryVo = historyVo;
        RaceActor enemy = historyVo.enemy;

        UpdateNameAndGuild(enemy);
        // Won exactly when the player's id is the recorded winner.
        UpdateVictoryText(GameData.actor.id == historyVo.winnerId);
        _timeText.text = TimeUtil.Format(TimeUtil.ServerMilliseconds - historyVo.time);
        _rankingChangesText.gameObject.SetActive(false);
        UpdateHeader(RivalVO.Initialize(enemy));
    }

    private void UpdateNameAndGuild(RaceActor actor)
    {
        _nameText.text = actor.name;
        // An empty guild icon or "0" means no guild: the icon is hidden and the ARENA_TEXT_44 text
        // is shown instead of a guild name.
        if (!string.IsNullOrEmpty(actor.guildIcon) && !actor.guildIcon.Equals("0"))
        {
            _guildIcon.gameObject.SetActive(true);
            UIUtils.SetSprite(_guildIcon, actor.GuildIcon.icon);
            _subNameText.text = actor.guildName;
        }
        else
        {
            _guildIcon.gameObject.SetActive(false);
            _subNameText.text = APIGame.LOC_TEXT("ARENA_TEXT_44");
        }
    }

    private void UpdateVictoryText(bool won)
    {
        if (won)
        {
            _stateText.text = APIGame.LOC_TEXT("COMBAT_REPORT_002");
            _stateText.SetStyle(UITextStyleType.MESSAGE_TEXT_GREEN_CONTENT);
        }
        else
        {
            _stateText.text = APIGame.LOC_TEXT("COMBAT_REPORT_001");
            _stateText.SetStyle(UITextStyleType.MESSAGE_TEXT_RED_CONTENT);
        }
    }

    /// <summary>
    /// Example: +5 shows "+5" with the up icon in green. −3 is passed as is, keeping its own minus
    /// sign, with the down icon in red. 0 shows "--".
    /// </summary>
    private void UpdateRankChangesText(double rankingChanges)
    {
        _rankingChangesText.gameObject.SetActive(true);
        if (rankingChanges > 0)
        {
            _rankingChangesText.text = APIGame.LOC_TEXT("ARENA_TEXT_29", "icon_1_up", "+" + rankingChanges);
            _rankingChangesText.SetStyle(UITextStyleType.MESSAGE_TEXT_GREEN);
        }
        else if (rankingChanges == 0)
        {
            _rankingChangesText.text = "--";
            _rankingChangesText.SetStyle(UITextStyleType.HIGHLIGHT_CONTENT);
        }
        else
        {
            _rankingChangesText.text = APIGame.LOC_TEXT("ARENA_TEXT_29", "icon_1_down", rankingChanges);
            _rankingChangesText.SetStyle(UITextStyleType.MESSAGE_TEXT_RED);
        }
    }

    #endregion

    private void UpdateHeader(RivalVO rivalVo)
    {
        // The head card is added on first use and re-initialized on every update.
        PlayerHeadCard playerHeadCard = _playerHeader.GetComponent<PlayerHeadCard>();
        if (playerHeadCard == null)
            playerHeadCard = _playerHeader.AddComponent<PlayerHeadCard>();
        playerHeadCard.Initialize();
        playerHeadCard.UpdatePrefab(rivalVo);
    }
}
