/*
 * Shows the ladder grades in a scrolling table and scrolls it to the player's current grade.
 * RefreshData stores the current grade number and the grade list from the ladder view model.
 * OnEnterComplete then attaches this view as the table's data source and, after a 0.2 second
 * timeout, sets the content position. Row heights are worked out only when a cell is built for a
 * row. They are kept in a dictionary, and the table is told that the row's size changed. Closing
 * raises EVENT_NAME on the game's root object.
 */
using System.Collections.Generic;
using superFunction;
using UnityEngine;
using UnityEngine.UI;

public class LadderActorGradeView : Dialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "LadderGradePanel";
    public const string EVENT_NAME = "LadderActorGradeView_over";

    private Button _closeBtn;
    private GameObject _gradeItem;

    protected LadderGradeCell _gradeCell;
    protected ScrollRect _scrollRect;
    protected TableView _tableView;

    private GradeVO _gradeVo;
    private List<GradeVO> _gradeVos;
    protected int _rows;
    protected int _iGrade;

    private LadderActivatedViewModel _viewModel;
    /// <summary>
    /// Row index to height, filled by SetRowHeight as cells are built. Rows with no cell yet fall
    /// back to the minimum height in GetCellHeightByRow.
    /// </summary>
    private Dictionary<int, float> _rowHeightsDic = new Dictionary<int, float>();

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.ladderActivatedViewModel;

        InitCompnent();
        InitStaticalLabel();
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        _tableView.dataSource = this;

        Utils.SetTimeout(delegate ()
        {
            double offsetY = 0;
            float tempHeight;
            // At or above the top grade's score the extra offset stays 0, so the view stops at the
            // start of the current grade's row.
            if(_viewModel.GetLadderScore() < DataHelper.GetMaxLadderGrade().score)
            {
                // Uses the same formula as SetRowHeight, so the offset is scaled by that grade's
                // own row height.
                tempHeight = GetCalculateHeightFromGrade(GetGrade(_iGrade), GetGrade(_iGrade + 1));
                offsetY = (_viewModel.GetLadderScore() - GetGrade(_iGrade).score) / (GetGrade(_iGrade + 1).score - GetGrade(_iGrade).score) * tempHeight;
            }

            // Grade numbers map to row index _iGrade - 1, so grade 1 is row 0.
            double scrollY = _tableView.GetScrollYForRow(_iGrade - 1, true) + offsetY;
            // The y position is negated before it is assigned to the content's anchored position.
            _scrollRect.content.anchoredPosition = new Vector2(_scrollRect.content.anchoredPosition.x, -(float)scrollY);
        }, 0.2f);
    }

    private LadderGrade GetGrade(int grade)
    {
        return DataHelper.GetLadderGrade(grade);
    }


    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        // data must be a boxed int holding the current grade; any other type makes the cast throw.
        _iGrade = (int)data;
        _gradeVos = _viewModel.GetGradeVos();
        _rows = _gradeVos.Count;
    }

    #region TableView
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _rows;
    }
    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return GetCellHeightByRow(row);
    }

    /// <summary>
    /// The fallback equals the smallest height GetCalculateHeightFromGrade can return, so rows
    /// without a cell use the minimum size.
    /// </summary>
    private float GetCellHeightByRow(int row)
    {
        if (_rowHeightsDic.ContainsKey(row))
            return _rowHeightsDic[row];
        else
            return LadderActivatedViewModel.LADDER_GRADE_CELL_AWARD_OFFSET_Y * LadderActivatedViewModel.LADDER_GRADE_CELL_AWARD_COUNT;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Cells are reused when the table has one free, and a copy of the template cell is made
        // otherwise.
        var cell = _tableView.GetReusableCell(_gradeCell.reuseIdentifier) as LadderGradeCell;

        if (cell == null)
        {
            cell = Object.Instantiate(_gradeCell);
            cell.Initialize(cell.gameObject);
            cell.transform.localScale = Vector3.one;
        }

        // The height is cached before UpdatePrefab so the cell is laid out with the height
        // computed for its grade.
        SetRowHeight(row, tableView);
        cell.UpdatePrefab(_gradeVos[row], GetCellHeightByRow(row));
        cell.ShowIGradeTag(_iGrade);
        cell.gameObject.SetActive(true);
        return cell;
    }

    private void SetRowHeight(int row, TableView tableView)
    {
        // Heights come from the row's grade value and the grade after it, not from the row index.
        LadderGrade nextGrade = DataHelper.GetLadderGrade(_gradeVos[row].grade + 1);
        LadderGrade curGrade = DataHelper.GetLadderGrade(_gradeVos[row].grade);

        _rowHeightsDic[row] = GetCalculateHeightFromGrade(curGrade, nextGrade);

        // Tells the table to lay this row out again with the new cached height.
        tableView.NotifyCellDimensionsChanged(row);
    }

    /// <summary>
    /// Example: next score 1400 and current 1000 gives 400 / 50 = 8 award slots. A gap of 120 gives
    /// 2, because integer division drops the remainder. Any count below
    /// LADDER_GRADE_CELL_AWARD_COUNT is raised to it, and the result is slots times
    /// LADDER_GRADE_CELL_AWARD_OFFSET_Y.
    /// </summary>
    private float GetCalculateHeightFromGrade(LadderGrade curGrade, LadderGrade nextGrade)
    {
        int awardItemCount = 0;
        // A missing grade, for example past the last one, leaves the count at 0, which the clamp
        // below raises to the minimum.
        if (nextGrade != null && curGrade != null)
            awardItemCount = (nextGrade.score - curGrade.score) / 50;// a item(gold/tau/..) equal 50

        if (awardItemCount < LadderActivatedViewModel.LADDER_GRADE_CELL_AWARD_COUNT)
            awardItemCount = LadderActivatedViewModel.LADDER_GRADE_CELL_AWARD_COUNT;

        return LadderActivatedViewModel.LADDER_GRADE_CELL_AWARD_OFFSET_Y * awardItemCount;
    }
    #endregion

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeBtn).onClick = Close;
    }

    public override void Close(GameObject closeBtnGo = null)
    {
        base.Close(closeBtnGo);
        // Listeners on the game's root object learn that the grade dialog has closed.
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, EVENT_NAME);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
    }

    private void InitCompnent()
    {
        _closeBtn = uiComponents.buttons[0];
        _scrollRect = uiComponents.scrollRects[0];
        // The TableView and the cell component are added at runtime, so this must run only once
        // for each panel instance.
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _gradeItem = uiComponents.objs[0];
        _gradeCell = _gradeItem.AddComponent<LadderGradeCell>();
    }

    private void InitStaticalLabel()
    {
        UIText btnLabel = _closeBtn.GetComponentInChildren<UIText>();
        btnLabel.text = APIGame.LOC_TEXT("BUTTON_033");
    }
}
