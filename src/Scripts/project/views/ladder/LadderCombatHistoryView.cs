/*
 * Lists past ladder combats in a table, where each row can be shared with the guild or replayed.
 * RefreshData keeps only combats whose status is 1 or 2 and shows an empty-list label when none
 * are left. The table's data source is attached in OnEnterComplete. New cells are given the share
 * and replay callbacks once, when they are made, and every cell is refilled each time it is
 * requested. HideShareBG is an empty hook that is called on scroll and on exit.
 */
using System.Collections.Generic;
using superFunction;
using UnityEngine;
using UnityEngine.UI;
public class LadderCombatHistoryView : MiddleDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "LadderHistoryPanel";

    private UIText _titleText;
    private UIText _noHistoryText;
    private Button _closeBtn;
    private GameObject _historyItem;
    private ScrollRect _scrollRect;
    private TableView _tableView;
    private TvideoItem _historyCell;

    private int _rows;
    private List<PvpLadderCombat> _historyVos;

    override public void Init()
    {
        base.Init();
        InitCompnent();
        InitStaticalLabels();
    }

    virtual protected void InitCompnent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _noHistoryText = uiComponents.texts[1] as UIText;
        _scrollRect = uiComponents.scrollRects[0];
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _closeBtn = uiComponents.buttons[0];
        _historyItem = uiComponents.objs[0];
        _historyCell = _historyItem.AddComponent<TvideoItem>();
    }

    virtual protected void InitStaticalLabels()
    {
        _titleText.text = APIGame.LOC_TEXT("ARENA_TEXT_54");
        _noHistoryText.text = APIGame.LOC_TEXT("LADDER_TEXT_55");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // data must be a List<PvpLadderCombat>. A null or a different type leaves combats null,
        // and the loop then throws.
        List<PvpLadderCombat> combats = data as List<PvpLadderCombat>;
        List<PvpLadderCombat> pvpLadderCombats = new List<PvpLadderCombat>();
        foreach (PvpLadderCombat a in combats)
        {
            // Only combats with status 1 or 2 are kept, and every other status is dropped from the
            // list.
            if (a.status == 1 || a.status == 2)
            {
                pvpLadderCombats.Add(a);
            }
        }
        RefreshHistories(pvpLadderCombats);
        // The empty label depends on the filtered list, so it shows even when combats were passed
        // in but none of them passed the filter.
        _noHistoryText.gameObject.SetActive(pvpLadderCombats.Count == 0);
    }

    virtual protected void RefreshHistories(List<PvpLadderCombat> historyVos)
    {
        _historyVos = historyVos;
        _rows = _historyVos.Count;
    }

    virtual protected void OnValueChanged(Vector2 vector2)
    {
        HideShareBG();
    }

    override public void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeBtn).onClick = Close;
        _scrollRect.onValueChanged.AddListener(OnValueChanged);
    }

    override public void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
        _scrollRect.onValueChanged.RemoveListener(OnValueChanged);
    }

    public override void OnExit()
    {
        base.OnExit();
        HideShareBG();
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        _tableView.dataSource = this;
    }

    #region ITableViewDataSource

    virtual public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _rows;
    }

    virtual public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row has the height of the history item template.
        return (_historyItem.transform as RectTransform).sizeDelta.y;
    }

    virtual public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        var cell = _tableView.GetReusableCell(_historyCell.reuseIdentifier) as TvideoItem;

        if (cell == null)
        {
            cell = Object.Instantiate(_historyCell);
            // Callbacks are bound only on creation. Reused cells keep them, because they point at
            // this view's methods.
            cell.InitHistory(ShareCombatHistory, ReplayCallback);
            cell.transform.localScale = Vector3.one;
        }

        // The cell is refilled on each request, because a reused cell still holds the data of its
        // last row.
        cell.RefrestHistoryCell(_historyVos[row]);
        cell.gameObject.SetActive(true);
        return cell;
    }
    #endregion End

    #region 分享

    virtual protected void ShareCombatHistory(PvpLadderCombat pvpLadderCombat)
    {

        //如果玩家没有帮会 提示弹窗
        if (GameData.actor.guild == null)
        {
            TipContent alertContent = TipContent.CreateAlertTip(APIGame.LOC_TEXT("LADDER_TEXT_50"), APIGame.LOC_TEXT("BUTTON_011"));
            SmallWindowView.Show(alertContent, delegate (AlertDialog alert)
            {
            });
            return;
        }

        ActorInfoVO opponent = null;
        long pvpGameId;
        int combatType;
        opponent = ActorInfoVO.Initialize(pvpLadderCombat.opponent);
        // pvpGameId is parsed as a long, and a non-numeric id throws here.
        pvpGameId = long.Parse(pvpLadderCombat.pvpGameId);
        combatType = CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC;

        GameService.ShareVideo(opponent, combatType, pvpGameId, delegate (ServiceResponse response)
        {
            // The done alert is shown only when CheckResponse accepts the response.
            if (GameUtil.CheckResponse(response))
            {
                TipContent alertContent = TipContent.CreateAlertTip(APIGame.LOC_TEXT("COMBAT_SHARE_DONE"), APIGame.LOC_TEXT("BUTTON_011"));
                SmallWindowView.Show(alertContent, delegate (AlertDialog alert)
                {

                });
            }
        });
    }

    #endregion

    #region 回放

    virtual protected void ReplayCallback(PvpLadderCombat pvpLadderCombat)
    {
        // The dialog closes before the replay starts.
        Close();
        // The attacker is built from the player's own ranking on the PvP dashboard, and the
        // defender from the combat's opponent.
        RivalVO attacker = RivalVO.Initialize(GameData.initialBean.pvpDashboard.ranking);
        RivalVO defender = RivalVO.Initialize(pvpLadderCombat.opponent);
        GameUtil.StartReplayCombat(attacker, defender, long.Parse(pvpLadderCombat.pvpGameId), CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC, false);
    }

    #endregion


    /// <summary>
    /// Left empty here. It is virtual so subclasses can hide a share background on scroll and on
    /// exit.
    /// </summary>
    virtual protected void HideShareBG()
    {

    }
}
