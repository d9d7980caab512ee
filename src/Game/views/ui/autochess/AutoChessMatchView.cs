/*
 * Matching dialog for auto chess. It reads the match status from the auto-chess view model, lays
 * out one AutoChessMatchPlayerItem per seat, and redraws them whenever the view model raises
 * AutoChessDataChange. While open it counts elapsed seconds on a one-second interval, which OnExit
 * clears. Closing, by button or back key, first asks the view model to cancel matching and closes
 * only in that call's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoChessMatchView : Dialog {
    public const string UI_RES_NAME = "AutoGameMatchingPanel";

    private UIButton _closeBtn;

    private UIText _titleText;

    private UIText _timeText;

    private GameObject _cellRoot1;

    private GameObject _cellRoot2;

    private GameObject _playerHeadItem;

    private List<AutoChessMatchPlayerItem> playerInfos;

    private long _timeOutId;

    private long second;

    private AutoChessStatusVO _autoChessStatusVo;

    public AutoChessMatchView() {
    }

    public override void Init() {
        base.Init();
        InitComments();
        InitFixactionUI();
        playerInfos = new List<AutoChessMatchPlayerItem>();
    }

    public override void RefreshData(object data) {
        base.RefreshData(data);
        _autoChessStatusVo = APIGame.viewModelManager.autoChessViewModel.autoChessStatusVo;
    }

    /// <summary>
    /// Refresh uses the status captured in RefreshData. The timer restarts at zero each time the
    /// dialog opens, so after 3 ticks it shows FormatSeconds(3).
    /// </summary>
    public override void OnEnter() {
        base.OnEnter();
        Refresh();
        second = 0L;
        _timeText.text = _timeText.text =
            TimeUtil.FormatSeconds(0L);
        _timeOutId = Utils.SetInterval(delegate {
            _timeText.text = TimeUtil.FormatSeconds(++second);
        }, 1f);
    }

    /// <summary>
    /// Hides the second row and every cached slot but keeps them in playerInfos for reuse by the
    /// next Refresh.
    /// </summary>
    public override void OnExit() {
        base.OnExit();
        Utils.ClearInterval(_timeOutId);
        _cellRoot2.SetActive(false);
        playerInfos.ForEach(delegate(AutoChessMatchPlayerItem x) {
            x.gameObject.SetActive(false);
        });
    }

    public override void AddListener() {
        base.AddListener();
        APIGame.viewModelManager.autoChessViewModel.AutoChessDataChange += AutoChessDataChange;
        UIEventTrigger.Get(_closeBtn).onClick = CloseMatch;
    }

    public override void RemoveListener() {
        base.RemoveListener();
        APIGame.viewModelManager.autoChessViewModel.AutoChessDataChange -= AutoChessDataChange;
        UIEventTrigger.Get(_closeBtn).onClick = null;
    }

    private void AutoChessDataChange() {
        _autoChessStatusVo = APIGame.viewModelManager.autoChessViewModel.autoChessStatusVo;
        Refresh();
    }

    public override void OnBackKeyHandler() {
        CloseMatch(null);
    }

    private void CloseMatch(GameObject go) {
        APIGame.viewModelManager.autoChessViewModel.CancelAutoChessMatch(delegate { Close(null); });
    }

    private void InitComments() {
        _closeBtn = uiComponents.buttons[0] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _timeText = uiComponents.texts[1] as UIText;
        _cellRoot1 = uiComponents.objs[0];
        _cellRoot2 = uiComponents.objs[1];
        _playerHeadItem = uiComponents.objs[2];
    }

    private void InitFixactionUI() {
        _titleText.text = APIGame.LOC_TEXT("AUTOCHESS_04");
    }

    /// <summary>
    /// Nothing is drawn until a status with matching data exists. More than four seats splits them
    /// over two rows: with 8 seats, indices 0 to 3 go under the first root and 4 to 7 under the
    /// second. With 4 or fewer seats, all go under the first root and the second row stays hidden.
    /// Slots are created only when missing, so a reused slot keeps its earlier parent.
    /// </summary>
    private void Refresh() {
        if (_autoChessStatusVo == null || _autoChessStatusVo.matching == null) return;

        var flag = _autoChessStatusVo.matching.maxPlayerAmount > 4;
        _cellRoot2.SetActive(flag);
        for (var i = 0; i < _autoChessStatusVo.matching.maxPlayerAmount; i++) {
            if (playerInfos.Count <= i) {
                var parent = _cellRoot1;
                if (flag)
                    parent = i < _autoChessStatusVo.matching.maxPlayerAmount / 2 ? _cellRoot1 : _cellRoot2;

                playerInfos.Add(Instantiate(_playerHeadItem, parent.transform)
                    .AddComponent<AutoChessMatchPlayerItem>().Init());
            }

            RefreshPlayerInfo(playerInfos[i], i);
        }
    }

    /// <summary>
    /// Seats with no entry in the players list get the empty-slot look.
    /// </summary>
    private void RefreshPlayerInfo(AutoChessMatchPlayerItem item, int index) {
        if (!Utils.IsEmpty(_autoChessStatusVo.matching.players) && index < _autoChessStatusVo.matching.players.Count)
        {
            item.Refresh(_autoChessStatusVo.matching.players[index].actorInfo);
        }
        else
        {
            item.Refresh(null);
        }
    }

    /// <summary>
    /// Unity calls this on both pause and resume; only the resume case, with pauseStatus false,
    /// asks the view model to continue.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) return;
        APIGame.viewModelManager.autoChessViewModel.ContinueAutoChess(false);
    }
}
