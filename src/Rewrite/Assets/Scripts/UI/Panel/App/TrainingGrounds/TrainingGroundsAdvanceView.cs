/*
 * Shows the advanced training grounds as a table view whose first row also hosts two shared
 * blocks: a grid of site items for the first chapter and a monsters panel. Init and InitComponent
 * build hidden templates and pick a column count from the screen aspect. OnEnter and the view
 * model's RefreshTrainingGround event rebuild the site items and hand the table this view as its
 * data source. For each row the table asks for a height and a cell; GetCellForRowInTableView fills
 * the cell's level grid from chapter row+2, caches the row height, and moves the shared blocks
 * into the cell for row 0. Cells hand the shared blocks back when disabled and reclaim them when
 * re-enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class TrainingGroundsAdvanceView : FullScreenWindowView, ITableViewDataSource
{
    public const string UI_RES_NAME = "TrainingGroundsAdvancePanel";

    /// <summary>
    /// Wraps one instantiated site item in the advance grid, with its number, status background and
    /// click handler.
    /// </summary>
    internal class AdvanceTrainingItem {
        GameObject _prefab;
        Transform _parent;

        ActorSite _actorSite;
        GameObject _instance;
        UIComponents _uiComponents;
        UIText _numText;
        Image _advanceBg;
        Image _selectedImage;

        public AdvanceTrainingItem(GameObject prefab, Transform parent) {
            _prefab = prefab;
            _parent = parent;
        }

        public void Init(ActorSite site) {
            _actorSite = site;

            // The prefab is kept inactive by InitComponent, so the clone starts inactive and is
            // shown below.
            _instance = UnityEngine.Object.Instantiate (_prefab, _parent) as GameObject;
            
            _uiComponents = _instance.GetComponent<UIComponents> ();
            _numText = _uiComponents.texts [0] as UIText;
            _advanceBg = _uiComponents.images [0];
            _selectedImage = _uiComponents.images [1];

            _instance.SetActive (true);

            Refresh (site);

            // Clicking sends the site to the training module to open its hero quest.
            UIEventTriggerInScrollRect.Get (_instance).onClick = OnClick;
        }

        public void Refresh(ActorSite site) {
            _numText.text = site.site.sn.ToString ();

            SetTrainItemBG (site.status);
        }

        public void Destory() {
            GameObject.Destroy (_instance);
            // Object.Destroy takes effect at the end of the frame, so the instance can still be
            // reached here to clear its handler.
            UIEventTriggerInScrollRect.Get (_instance).onClick = null;
        }

        public void SetTrainItemBG(int status) {
            _selectedImage.gameObject.SetActive (false);
            // Status -1, 0 and values above 0 each choose a background. Only values above 0 show
            // the selected marker, and values below -1 leave the sprite as it was.
            if (status == -1) {
                UIUtils.SetSprite (_advanceBg, "training_site_bg_0", null);
            } else if (status == 0) {
                UIUtils.SetSprite (_advanceBg, "training_site_bg_1", null);
            } else if (status > 0) {
                UIUtils.SetSprite (_advanceBg, "training_site_bg_2", null);
                _selectedImage.gameObject.SetActive (true);
            }
        }

        void OnClick(GameObject obj) {
            APIGame.moduleManager.DispaterEventToModule ("TrainingGroundsModule", "TrainingGroundsHeroQuest_show", _actorSite);
        }
    }

    /// <summary>
    /// Table cell that owns a level grid and, while it shows row 0, holds references to the shared
    /// advance and monsters blocks.
    /// </summary>
    public class TraningGroundsAdvanceCell : TableViewCell {
        public TrainingLevelCell trainingLevelCell;
        public GameObject advanceTrainingCell;
        public GameObject monstersTrainingCell;

        public Transform uiTransform;
        public TrainingGroundsAdvanceView trainingGroundsAdvanceView;

        /// <summary>
        /// Row this cell last displayed; it stays -1 until GetCellForRowInTableView assigns one.
        /// </summary>
        public int row = -1;

        private void OnDisable()
        {
            // When a cell holding the shared blocks is recycled or hidden, it hides them and drops
            // its references so the next cell given row 0 can take them.
            if (monstersTrainingCell != null && advanceTrainingCell != null)
            {
                advanceTrainingCell.SetActive(false);
                monstersTrainingCell.SetActive(false);

                advanceTrainingCell = null;
                monstersTrainingCell = null;
            }
        }

        private void OnEnable()
        {
            Game.Mono.StopCoroutine(ChangeParent());
            // A re-enabled cell asks the view to reattach the shared blocks, which only happens
            // when row is 0.
            if (trainingGroundsAdvanceView != null)
            {
                trainingGroundsAdvanceView.RefreshTraningGroundsAdvanceCell(row, this);
            }
        }

        /// <summary>
        /// Waits one frame, then returns the shared blocks to the view's transform and hides them.
        /// </summary>
        private IEnumerator ChangeParent()
        {
            yield return 0;

            if (monstersTrainingCell != null && advanceTrainingCell != null)
            {
                advanceTrainingCell.transform.SetParent(uiTransform);
                monstersTrainingCell.transform.SetParent(uiTransform);

                advanceTrainingCell.SetActive(false);
                monstersTrainingCell.SetActive(false);

                advanceTrainingCell = null;
                monstersTrainingCell = null;
            }
        }
    }

    TrainingGroundsViewModel _viewModel;
    Dictionary<int, ActorChapter> _actorChapters;
    GameObject _trainingLevelCellPrefab;
    GameObject _advanceTrainingPrefab;
    GameObject _advanceTrainingCell;
    GameObject _advanceContainer;
    GameObject _tableViewPrefab;
    LayoutElement _advanceTraingCellLayoutElement;
    LayoutElement _monstersTrainingLayoutElement;

    UIComponents _advanceUIComponents;

    public TableView tableView;
    public ScrollRect scrollView;

    public GameObject levelCellPrefab;
    TrainingLevelCell _trainingLevelCell;
    /// <summary>
    /// Base height and per-row height of the advance grid; see CreateAdvanceList.
    /// </summary>
    float _initHeight = 220;
    float _cellHeight = 120;

    /// <summary>
    /// Items per grid row; Init replaces this with GetTrainingLevelCellColumn.
    /// </summary>
    int _column = 6;

    float _screenHeight;
    float _screenWidth;

    /// <summary>
    /// Row heights measured in RefreshTrainingLevelCell and read back by
    /// GetHeightForRowInTableView.
    /// </summary>
    Dictionary<int, float> _rowHeightsDic;
    TraningGroundsAdvanceCell _traningGroundsAdvanceCell;

    /// <summary>
    /// Site items currently in the advance grid, rebuilt on every RefreshTrainingGround.
    /// </summary>
    List<AdvanceTrainingItem> _advanceList;

    UIText _headTitleText;
    UIText _monstersText;

    public TrainingGroundsAdvanceView() {
    }

    public override void Init ()
    {
        base.Init ();

        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;

        _viewModel = APIGame.viewModelManager.trainingGroundsViewModel;

        InitComponent ();

        tableView = scrollView.gameObject.AddComponent<TableView> ();
        // The level cell prefab becomes a hidden template under this view, and each table cell
        // clones it.
        _trainingLevelCell = levelCellPrefab.AddComponent<TrainingLevelCell> ();
        _trainingLevelCell.transform.SetParent (this.transform);
        _trainingLevelCell.gameObject.SetActive (false);

        // The table cell template is set up the same way; its reuseIdentifier is what
        // GetCellForRowInTableView uses when asking the table for a recycled cell.
        _traningGroundsAdvanceCell = _tableViewPrefab.AddComponent<TraningGroundsAdvanceCell> ();
        _traningGroundsAdvanceCell.transform.SetParent (this.transform);
        _traningGroundsAdvanceCell.gameObject.SetActive (false);

        _screenHeight = APIGame.viewManager.ScreenHeight;
        _screenWidth = APIGame.viewManager.ScreenWidth;

        // The column count depends on the screen aspect ratio and is set once here.
        _column = GetTrainingLevelCellColumn (_screenWidth, _screenHeight);

        _rowHeightsDic = new Dictionary<int, float> ();

        APIGame.eventManager.Register (EventNotifyType.VIEW_STACK_CHANGED,(stackTopView) =>
            {
                if(stackTopView as BaseView == this)
                {
                    APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED,APIGame.LOC_TEXT("HEADER_TEXT_009"));
                }
            }
        );

    }


    void InitComponent() {
        _trainingLevelCellPrefab = uiComponents.objs [0];

        _advanceTrainingCell = uiComponents.objs [1];
        _advanceTraingCellLayoutElement = _advanceTrainingCell.GetComponent<LayoutElement> ();
        _monstersTrainingLayoutElement = uiComponents.objs [2].GetComponent<LayoutElement> ();

        _tableViewPrefab = uiComponents.objs [3];

        _advanceUIComponents = _advanceTrainingCell.GetComponent<UIComponents> ();
        _advanceContainer = _advanceUIComponents.objs [0];
        _advanceTrainingPrefab = _advanceUIComponents.objs [1];
        // Hiding the item template keeps it out of the grid; clones are activated in
        // AdvanceTrainingItem.Init.
        _advanceTrainingPrefab.SetActive (false);

        scrollView = uiComponents.scrollRects[0];
        // levelCellPrefab refers to the same object as _trainingLevelCellPrefab.
        levelCellPrefab = uiComponents.objs [0];

        _headTitleText = uiComponents.texts [0] as UIText;
        _headTitleText.text = APIGame.LOC_TEXT ("TRAINING_ADVANCE");

        _monstersText = uiComponents.texts [1] as UIText;
        _monstersText.text = APIGame.LOC_TEXT ("TRAINING_ADVANCE_MONSTER");

    }

    public override void OnEnter() {
        base.OnEnter ();

        _viewModel.GetAdvanceActorChapters ();

        _actorChapters = _viewModel.GetAdvanceActorChapters ();
        RefreshTrainingGround ();

        // One-time flag per actor: the first visit stores the key and notifies the main city that
        // the training status changed.
        if (!PlayerPrefs.HasKey(GameData.actor.id + "PROVING_GROUND_ANIMATION_SELECT"))
        {
            PlayerPrefs.SetString(GameData.actor.id + "PROVING_GROUND_ANIMATION_SELECT", "PROVING_GROUND_ANIMATION_SELECT");

            APIGame.eventManager.Dispatcher(EventNotifyType.MAIN_CITY_TRAINING_STATUS_CHANGE, null);
        }
        tableView.dataSource = this;
        // A value of 1 is the top of a vertical ScrollRect, so the list opens at its first row.
        scrollView.verticalNormalizedPosition = 1;
        Action func = ()=> {
            superFunction.SuperFunction.Instance.DispatchEvent<int>(GuideWeakManager.eventGo, "guideWeakEventName", 18);
        };
        superTween.SuperTween.Instance.NextFrameCall(func);

    }

    public override void OnEnterComplete ()
    {
        base.OnEnterComplete ();

    }

    public override void AddListener ()
    {
        base.AddListener ();
        // Paired with RemoveListener, so the view only rebuilds while its listeners are
        // registered.
        _viewModel.RefreshTrainingGround += RefreshTrainingGround;
    }

    public override void RemoveListener ()
    {
        base.RemoveListener ();
        _viewModel.RefreshTrainingGround -= RefreshTrainingGround;
    }

    void RefreshTrainingGround() {
        ActorChapter key;
        // Uses the first key in the dictionary's enumeration order as the advance chapter. At
        // least one chapter is needed, because an empty key list makes index 0 throw.
        _actorChapters.TryGetValue (new List<int> (_actorChapters.Keys) [0], out key);
        int siteNum = key.sites.Count;

        
        // Old items are destroyed before new ones are made, so repeated refreshes do not stack
        // duplicates in the grid.
        ClearAdvanceList();
       

        CreateAdvanceList (key.sites);

        tableView.dataSource = this;
    }

    public int GetNumberOfRowsForTableView (TableView tableView)
    {
        // One row fewer than the chapter count, floored at 0 for an empty dictionary.
        return Mathf.Max(0,_actorChapters.Count-1);
    }

    public float GetHeightForRowInTableView (TableView tableView,int row)
    {
        return this.GetCellHeightByRow (row);
    }

    public TableViewCell GetCellForRowInTableView (TableView tableView,int row)
    {
        // Reuses a recycled cell when the table has one; only newly created cells need uiTransform
        // set.
        TraningGroundsAdvanceCell cell = tableView.GetReusableCell (_traningGroundsAdvanceCell.reuseIdentifier) as TraningGroundsAdvanceCell;

        if (cell == null) {
            cell = UnityEngine.Object.Instantiate (_traningGroundsAdvanceCell) as TraningGroundsAdvanceCell;
            cell.uiTransform = this.transform;
        }
        cell.row = row;
        cell.gameObject.SetActive (true);
        cell.name = "TraningGroundsAdvanceCell" + row;

        // The level grid is built once per pooled cell. column must be set before InitComponent,
        // and the back reference to this view is set here too.
        if (cell.trainingLevelCell == null) {
            cell.trainingLevelCell = UnityEngine.Object.Instantiate (_trainingLevelCell) as TrainingLevelCell;
            cell.trainingLevelCell.transform.SetParent (cell.transform);
            cell.trainingLevelCell.transform.localScale = Vector3.one;
            cell.trainingLevelCell.gameObject.SetActive (true);
            cell.trainingLevelCell.column = _column;
            cell.trainingLevelCell.InitComponent ();
            cell.trainingGroundsAdvanceView = this;
        }

        cell.trainingLevelCell.name = "TrainingLevelCell"+row;
        // Row r reads the chapter keyed r + 2, so row 0 shows chapter 2.
        RefreshTrainingLevelCell (row,_actorChapters[row + 2],cell.trainingLevelCell);


        // Row 0 also pulls in the shared blocks; other rows leave them alone.
        RefreshTraningGroundsAdvanceCell (row,cell);

        return cell;
    }





    void ClearAdvanceList() {
        if (_advanceList != null) {
            for (int i = 0; i < _advanceList.Count; i++) {
                _advanceList [i].Destory ();
            }
            _advanceList.Clear ();
        }

    }

    void CreateAdvanceList(Dictionary<int, ActorSite> sites) {
        if (_advanceList == null) {
            _advanceList = new List<AdvanceTrainingItem> ();
        }
        // Site keys are expected to run from 1 to Count; a missing key makes the indexer throw.
        for (int i = 1; i <= sites.Count; i++) {
            AdvanceTrainingItem advance = new AdvanceTrainingItem(_advanceTrainingPrefab, _advanceContainer.transform);
            advance.Init (sites[i]);
            _advanceList.Add (advance);
        }


        // Uses integer division. With 6 columns and 15 sites, (15-1)/7 = 2, giving 220 + 2 * 120 =
        // 460; 7 or fewer sites keep the height at 220.
        _advanceTraingCellLayoutElement.minHeight = _initHeight+(sites.Count-1)/(_column+1)*_cellHeight;
    }

    public void RefreshTraningGroundsAdvanceCell(int row,TraningGroundsAdvanceCell cell) {
        if (row == 0) {
            cell.advanceTrainingCell = _advanceTraingCellLayoutElement.gameObject;
            cell.monstersTrainingCell = _monstersTrainingLayoutElement.gameObject;
            // SetParent keeps world position by default, so scale and local position are reset
            // after reparenting.
            _advanceTraingCellLayoutElement.transform.SetParent (cell.transform);
            _advanceTraingCellLayoutElement.transform.localScale = Vector3.one;
            _advanceTraingCellLayoutElement.transform.localPosition = Vector3.zero;
            _advanceTraingCellLayoutElement.gameObject.SetActive (true);

            _monstersTrainingLayoutElement.transform.SetParent (cell.transform);
            _monstersTrainingLayoutElement.transform.localScale = Vector3.one;
            _monstersTrainingLayoutElement.transform.localPosition = Vector3.zero;
            _monstersTrainingLayoutElement.gameObject.SetActive (true);

            // Sibling indexes 0 and 1 put the advance grid and the monsters panel ahead of the
            // cell's level grid in its layout.
            _advanceTraingCellLayoutElement.transform.SetSiblingIndex (0);
            _monstersTrainingLayoutElement.transform.SetSiblingIndex (1);        
        }
    }

    void RefreshTrainingLevelCell (int row, ActorChapter actorChapter,TrainingLevelCell cell) {
        cell.ClearTrainingLevelCell ();
        cell.SetTrainingLevelCell (actorChapter);

        if (row == 0) {
            // Row 0's height adds both shared blocks' minHeight to the level grid, so
            // CreateAdvanceList must have run first.
            _rowHeightsDic [row] = cell.height + _monstersTrainingLayoutElement.minHeight + _advanceTraingCellLayoutElement.minHeight;
        } else {
            _rowHeightsDic [row] = cell.height;
        }

        // Tells the table this row's height may have changed.
        tableView.NotifyCellDimensionsChanged (row);
        foreach (TrainItem trainItem in cell.trainItemList) {
            // Every item in the grid opens the hero quest for its own site through
            // OnClickTrainingLevel; assigning onClick replaces any earlier handler.
            UIEventTriggerInScrollRect.Get (trainItem.gameObject).onClick = OnClickTrainingLevel;
        }
    }

    void OnClickTrainingLevel(GameObject go) {
        TrainItem trainItem = go.GetComponent<TrainItem> ();
        APIGame.moduleManager.DispaterEventToModule ("TrainingGroundsModule", "TrainingGroundsHeroQuest_show", trainItem.actorSite);
    }

    int GetTrainingLevelCellColumn(double width,double height) {
        // Compares aspect ratios rounded to two places, where 16:9 is 1.78. So 1920x1080 gives 7
        // columns, 2160x1080 (2.0) gives 7, and 1024x768 (1.33) gives 6.
        double newRatio = Math.Round(width / height, 2);
        double ratio = Math.Round(16d / 9d, 2);
        if (newRatio < ratio) {
            return 6;
        } else {
            return 7;
        }
    }

    float GetCellHeightByRow(int row) {
        // Rows not yet measured fall back to the template's height.
        if (_rowHeightsDic.ContainsKey (row)) {
            return _rowHeightsDic [row];
        } else {
            return _trainingLevelCell.height;
        }
    }
}
