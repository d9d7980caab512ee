/*
 * Shows weekly event combat histories in a scrolling table, and each row offers share and replay
 * actions. Init takes widgets from uiComponents by index. It attaches a TableView to the scroll
 * rect and a TvideoItem to the template row object. RefreshData stores the list and its row count.
 * The table reads these through the data-source methods once OnEnterComplete has set this view as
 * its source. Each cell gets the share and replay callbacks when it is created, and they act on
 * that row's record.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityEventHistoryView : MiddleDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "ActivityEventHistoryPanel";
    private UIText _titleText;
    private UIText _noHistoryText;
    private Button _closeBtn;
    private GameObject _historyItem;
    private ScrollRect _scrollRect;
    private TableView _tableView;

    private TvideoItem _historyCell;

    private int _rows;
    private List<WeeklyEventHistoryVo> _historyVos;

    public override void Init()
    {
        base.Init();
        InitCompnent();
        InitStaticalLabels();
    }

    #region ui init

    protected virtual void InitCompnent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _noHistoryText = uiComponents.texts[1] as UIText;
        _scrollRect = uiComponents.scrollRects[0];
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _closeBtn = uiComponents.buttons[0];
        _historyItem = uiComponents.objs[0];
        // The template cell is cloned for new rows, and its reuseIdentifier is the key used to
        // fetch recycled cells.
        _historyCell = _historyItem.AddComponent<TvideoItem>();
    }

    protected virtual void InitStaticalLabels()
    {
        _titleText.text = APIGame.LOC_TEXT("ARENA_TEXT_54");
        _noHistoryText.text = APIGame.LOC_TEXT("LADDER_TEXT_55");
    }

    #endregion

    #region refresh data

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        var historys = (data as List<WeeklyEventHistoryVo>);
        this.RefreshHistories(historys);

        // The empty-history label shows when data is null, is not a list of WeeklyEventHistoryVo,
        // or has no items.
        _noHistoryText.gameObject.SetActive(historys == null || historys.Count == 0);
    }

    protected virtual void RefreshHistories(List<WeeklyEventHistoryVo> historyVos)
    {
        _historyVos = historyVos;
        // A null list gives zero rows, so the table never asks for a cell that would index a null
        // list.
        _rows = _historyVos == null ? 0 : _historyVos.Count;
    }

    #endregion

    #region ui events

    protected virtual void OnValueChanged(Vector2 vector2)
    {
        this.HideShareBG();
    }

    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_closeBtn).onClick = Close;
       _scrollRect.onValueChanged.AddListener(OnValueChanged);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_closeBtn).onClick = null;
        _scrollRect.onValueChanged.RemoveListener(OnValueChanged);
    }

    public override void OnExit()
    {
        base.OnExit();

        this.HideShareBG();
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();

        // The table gets its data source only after entering completes, so it has no rows to query
        // before then.
        _tableView.dataSource = this;
    }

    #endregion

    #region table view delegates

    public virtual int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _rows;
    }

    public virtual float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row takes the template's height, so all rows are the same size.
        return (_historyItem.transform as RectTransform).sizeDelta.y;
    }

    public virtual TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // A recycled cell already carries its callbacks, so InitWeeklyEventHistory runs only on
        // new instances; every cell is refreshed with the record for its row.
        var cell = _tableView.GetReusableCell(_historyCell.reuseIdentifier) as TvideoItem;

        if (cell == null)
        {
            cell = Instantiate(_historyCell);
            cell.InitWeeklyEventHistory(this.ShareCombatHistory, this.ReplayCallback);
            cell.transform.localScale = Vector3.one;
        }

        cell.RefrestWeeklyEventHistoryCell(_historyVos[row]);

        cell.gameObject.SetActive(true);

        return cell;
    }

    #endregion

    protected virtual void ShareCombatHistory(WeeklyEventHistoryVo pvpLadderCombat)
	{

            TipContent content;

            // A player without a guild only sees an alert, and no share request is sent.
            if (GameData.actor.guild == null)
            {
                content = TipContent.CreateAlertTip(APIGame.LOC_TEXT("LADDER_TEXT_50"), APIGame.LOC_TEXT("BUTTON_011"));
                SmallWindowView.Show(content, delegate(AlertDialog t)
                {
                });
            }
            else
            {


                ActorInfoVO shareWithActorInfo = null;
                long videoId = 0;
                int videoType = 0;


                // The share goes out with the enemy's actor info, the combat's gameId as the video
                // id and the weekly event combat type.
                shareWithActorInfo = ActorInfoVO.Initialize(
                    pvpLadderCombat.enemy
                );

                // the weekly event information
                videoId = long.Parse(pvpLadderCombat.gameId);
                    videoType = CombatConstant.COMBAT_TYPE_WEEKLY_EVENT;


                GameService.ShareVideo(
                    shareWithActorInfo,
                    videoType,
                    videoId,
                    delegate(ServiceResponse response)
                {
                    // The confirmation alert appears only when the response check passes.
                    if (GameUtil.CheckResponse(response,true,true))
                    {
                        var content1 = TipContent.CreateAlertTip(APIGame.LOC_TEXT("COMBAT_SHARE_DONE"), APIGame.LOC_TEXT("BUTTON_011"));
                        SmallWindowView.Show(content1, delegate(AlertDialog t)
                        {
                        });
                    }
                }
                );
            }
	}

    protected virtual void ReplayCallback(WeeklyEventHistoryVo pvpLadderCombat)
    {
        // The dialog closes first, and then the replay starts with both sides built from the
        // record.
        Close();

        var actor = RivalVO.Initialize(pvpLadderCombat.actor);
        var enemy = RivalVO.Initialize(pvpLadderCombat.enemy);

        GameUtil.StartReplayCombat(
            actor,
            enemy,
            long.Parse(pvpLadderCombat.gameId),
            CombatConstant.COMBAT_TYPE_WEEKLY_EVENT
        );
    }


    /// <summary>
    /// This empty hook runs on scroll and on exit, so subclasses can override it to hide their
    /// share background.
    /// </summary>
    protected virtual void HideShareBG()
	{
	}
}
