/*
 * Shows the actor's faces in a TableView with five to a row. RefreshData flattens the data into
 * _faceIds, collected faces first and then locked ones, and stores each locked face's hint in
 * _lockedFaces. The table gets this view as its data source in OnEnterComplete, and from then on
 * it pulls row counts and cells from it. Cells are cloned from a prototype UserLogoCell, and each
 * holds five items built once. A click reads the clicked item's current faceId, so reused cells
 * report the face they show now.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using game.views.customComponent.cell;

/// <summary>
/// 选择头像: the actor's faces (ActorFaces), five a row: the unlocked ones first (highest id first), then the
/// locked ones greyed. Choosing an unlocked face that is not worn puts it on (MainCityViewModel.ChangeFace); a locked
/// one tells how it is unlocked.
/// </summary>
public class ChooseUserLogoView : MiddleDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "ChooseUserLogoPanel";

    private const int FACES_PER_ROW = 5;

    private MainCityViewModel _viewModel;
    private Button _closeButton;
    private ScrollRect _scrollRect;
    private TableView _tableView;
    private GameObject _logoCellObject;
    private UserLogoCell _logoCell;

    private readonly List<int> _faceIds = new List<int>();
    private readonly Dictionary<int, string> _lockedFaces = new Dictionary<int, string>();

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.mainCityViewModel;
        _closeButton = uiComponents.buttons[0];
        _scrollRect = uiComponents.scrollRects[0];
        _logoCellObject = uiComponents.objs[0];
        // The template is moved under the view and hidden; it only serves as the source of clones.
        _logoCellObject.transform.SetParent(this.transform);
        _logoCellObject.SetActive(false);
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        // _logoCell is the prototype that GetCellForRowInTableView clones when no reusable cell is
        // available.
        _logoCell = _logoCellObject.AddComponent<UserLogoCell>();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _faceIds.Clear();
        _lockedFaces.Clear();
        ActorFaceTitleList faces = data as ActorFaceTitleList;
        if (faces == null)
        {
            return;
        }
        if (faces.unlocked != null)
        {
            // SortFaceList gets a new list, so nothing it does to its argument changes the data's
            // own list.
            _faceIds.AddRange(_viewModel.SortFaceList(new List<int>(faces.unlocked)));
        }
        if (faces.locked != null)
        {
            List<int> locked = _viewModel.SortFaceList(new List<int>(faces.locked.Keys));
            foreach (int faceId in locked)
            {
                // A face listed as both collected and locked stays collected and gets no hint.
                if (!_faceIds.Contains(faceId))
                {
                    _faceIds.Add(faceId);
                    _lockedFaces[faceId] = faces.locked[faceId];
                }
            }
        }
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        _tableView.dataSource = this;
        // A value of 1 scrolls to the top of the list.
        _scrollRect.verticalNormalizedPosition = 1.0f;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = OnCloseButtonClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    private void OnCloseButtonClick(GameObject obj)
    {
        Close(null);
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // Rounds up: 12 faces give (12 + 4) / 5 = 3 rows, and 0 faces give 0 rows.
        return (_faceIds.Count + FACES_PER_ROW - 1) / FACES_PER_ROW;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return 90.0f;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // A reused cell already has its five items; only a new clone gets Init and MakeLogoItems.
        UserLogoCell cell = tableView.GetReusableCell(_logoCell.reuseIdentifier) as UserLogoCell;
        if (cell == null)
        {
            cell = GameObject.Instantiate(_logoCell);
            cell.gameObject.SetActive(true);
            cell.transform.localScale = Vector3.one;
            cell.Init(cell.gameObject);
            MakeLogoItems(cell);
        }
        for (int i = 0; i < FACES_PER_ROW; i++)
        {
            // For example, row 2 with slot 3 gives index 13. With 12 faces, slots 2 to 4 of row 2
            // fall past the end and get Refresh(null).
            int index = row * FACES_PER_ROW + i;
            UserLogoItem item = cell.logoItems[i];
            if (index >= _faceIds.Count)
            {
                item.Refresh(null);
                continue;
            }
            int faceId = _faceIds[index];
            item.Refresh(faceId);
            // Grey is set or cleared every time because a reused cell keeps the greying of the row
            // it showed before.
            if (_lockedFaces.ContainsKey(faceId))
            {
                UIUtils.GreyImage(item.headImage);
            }
            else
            {
                UIUtils.UnGreyImage(item.headImage);
            }
        }
        cell.name = "UserLogoCell" + row;
        return cell;
    }

    private void MakeLogoItems(UserLogoCell cell)
    {
        // Each new cell hides its own logo prefab and moves it under the view, so only the five
        // clones show in the row.
        cell.logoPrefab.transform.SetParent(this.transform);
        cell.logoPrefab.SetActive(false);
        for (int i = 0; i < FACES_PER_ROW; i++)
        {
            GameObject go = GameObject.Instantiate(cell.logoPrefab);
            go.transform.localScale = Vector3.one;
            go.transform.SetParent(cell.transform);
            go.SetActive(true);
            go.name = "logoItem" + i;
            cell.logoItems[i] = go.GetComponent<UserLogoItem>();
            cell.logoItems[i].InitComponent();
            // The handler is attached once per item, when the item is created.
            UIEventTrigger.Get(go).onClick = OnClickFace;
        }
    }

    private void OnClickFace(GameObject obj)
    {
        int faceId = obj.GetComponent<UserLogoItem>().faceId;
        string unlockHint;
        if (_lockedFaces.TryGetValue(faceId, out unlockHint))
        {
            Toast.Show(unlockHint, 2f);
            return;
        }
        // Clicking the face already worn does nothing.
        if (faceId == GameData.actor.face.id)
        {
            return;
        }
        Close(null);
        _viewModel.ChangeFace(faceId);
    }
}
