/*
 * Big dialog that lists the guild's pending applications in a TableView, with accept-all and
 * deny-all buttons. RefreshData takes the list from the guild dashboard, OnEnterComplete sets the
 * empty-state text and the greying of the buttons, and AddEffectToView sets this dialog as the
 * table's data source. A GUILD_APPLICATION_CHANGE handler registered in InitComponent repeats all
 * three steps whenever applications change. OnDestroy unregisters that same delegate. Rows are
 * GuildRecruitCell clones of a hidden template.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildRecruitView : BigDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "GuildRecruitPanel";

    private UIButton _closeButton;                                                                                                                                      //关闭按钮
    private UIText _tileText;                                                                                                                                           //标题
    private ScrollRect _scrollRect;
    private TableView _tableView;
    private GameObject _guildRecruitGameObject;
    private GuildRecruitCell _tableViewCell;

    private GuildViewModel _guildViewModel;
    private UIButton _acceptAllButton;                                                                                                                                  //全部接受
    private UIButton _denyAllButton;                                                                                                                                    //全部拒绝

    private UIText _acceptAllText;
    private UIText _denyAllText;
    private UIText _noRecruitText;

    private List<GuildApplication> _guildApplications = new List<GuildApplication>();                                                                                   //列表数据
    /// <summary>
    /// Holds the exact delegate registered in InitComponent so OnDestroy can unregister the same
    /// instance.
    /// </summary>
    private System.Action<object> _applicationChangeHandler;

    public override void Init()
    {
        base.Init();
        InitComponent();
        _guildViewModel = APIGame.viewModelManager.guildViewModel;
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0] as UIButton;
        _tileText = uiComponents.texts[0] as UIText;
        _scrollRect = uiComponents.scrollRects[0];
        // The TableView component is added at runtime to the scroll rect's object rather than
        // taken from the prefab.
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _guildRecruitGameObject = uiComponents.objs[0];
        // The row template gets its GuildRecruitCell here and is then moved under the dialog and
        // hidden, so it serves only as the clone source.
        _tableViewCell = _guildRecruitGameObject.AddComponent<GuildRecruitCell>();
        _tableViewCell.transform.SetParent(this.transform);
        _tableViewCell.gameObject.SetActive(false);
        // Re-reads the dashboard list, then a null or empty list shows the no-recruit text and
        // greys both bulk buttons. Otherwise it hides the text and enables them, and finally sets
        // this dialog as the data source again.
        APIGame.eventManager.Register(EventNotifyType.GUILD_APPLICATION_CHANGE, _applicationChangeHandler = (obj) => 
        {
            _guildApplications = _guildViewModel.guildDashboard.actorGuild.applications;
            if (_guildApplications != null && _guildApplications.Count != 0)
            {
                this._noRecruitText.gameObject.SetActive(false);
                UpdateButton(false);
            }
            else
            {
                this._noRecruitText.gameObject.SetActive(true);
                UpdateButton(true);
            }
            _tableView.dataSource = this;
        });

        _acceptAllButton = uiComponents.buttons[1] as UIButton;
        _denyAllButton = uiComponents.buttons[2] as UIButton;
        _acceptAllText = uiComponents.texts[1] as UIText;
        _denyAllText = uiComponents.texts[2] as UIText;
        _noRecruitText = uiComponents.texts[3] as UIText;
        _acceptAllText.text = APIGame.LOC_TEXT("GUILD_TEST_BUTTON_002");
        _denyAllText.text = APIGame.LOC_TEXT("GUILD_TEST_BUTTON_001");
        _tileText.text = APIGame.LOC_TEXT("GUILD_RECRUIT_TITLE");
        _noRecruitText.text = APIGame.LOC_TEXT("GUILD_NO_RECRUIT");
    }

    private void OnDestroy()
    {
        APIGame.eventManager.UnRegister(EventNotifyType.GUILD_APPLICATION_CHANGE, _applicationChangeHandler);
    }

    #region
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
        UIEventTrigger.Get(_acceptAllButton).onClick = OnAcceptAllClick;
        UIEventTrigger.Get(_denyAllButton).onClick = OnDenyAllClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_acceptAllButton).onClick = null;
        UIEventTrigger.Get(_denyAllButton).onClick = null;
    }
    #endregion

    /// <summary>
    /// The callback is empty; this dialog's rows and buttons change only through its
    /// GUILD_APPLICATION_CHANGE handler.
    /// </summary>
    private void OnAcceptAllClick(GameObject obj)
    {
        APIGame.viewModelManager.guildViewModel.ProcessApplications(true, delegate {
        });
    }

    private void OnDenyAllClick(GameObject obj)
    {
        APIGame.viewModelManager.guildViewModel.ProcessApplications(false, delegate {
        });
    }

    /// <summary>
    /// Stores the dashboard's list reference without copying, so the table reads that same list
    /// object.
    /// </summary>
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _guildApplications = _guildViewModel.guildDashboard.actorGuild.applications;
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        // Same empty-state rule as the change handler: null or zero applications show the
        // no-recruit text and grey the bulk buttons.
        if (_guildApplications != null && _guildApplications.Count != 0)
        {
            this._noRecruitText.gameObject.SetActive(false);
            UpdateButton(false);
        }
        else
        {
            this._noRecruitText.gameObject.SetActive(true);
            UpdateButton(true);
        }
    }

    /// <summary>
    /// With grey true it greys both images, sets grey text and disables clicks. With false it
    /// restores them, using white text on accept-all and black on deny-all.
    /// </summary>
    private void UpdateButton(bool grey)
    {
        Image acceptAllImage = _acceptAllButton.GetComponent<Image>();
        Image denyAllImage = _denyAllButton.GetComponent<Image>();
        if (grey)
        {
            UIUtils.GreyImage(acceptAllImage);
            UIUtils.GreyImage(denyAllImage);
            _acceptAllText.StyleType = UITextStyleType.GREY;
            _denyAllText.StyleType = UITextStyleType.GREY;
            _acceptAllButton.interactable = false;
            _denyAllButton.interactable = false;
        }
        else
        {
            UIUtils.UnGreyImage(acceptAllImage);
            UIUtils.UnGreyImage(denyAllImage);
            _acceptAllText.StyleType = UITextStyleType.WHITE;
            _denyAllText.StyleType = UITextStyleType.BLACK;
            _acceptAllButton.interactable = true;
            _denyAllButton.interactable = true;
        }

    }

    public override void AddEffectToView()
    {
        base.AddEffectToView();

        _tableView.dataSource = this;
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // A null list counts as zero rows.
        return _guildApplications == null ? 0 : _guildApplications.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row uses the template's height, so all rows are the same height.
        return _tableViewCell.height;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // A pooled cell is reused by the template's reuseIdentifier. Only a new clone gets its
        // scale reset, is activated and runs InitComponent, so each instance binds its handlers
        // once.
        GuildRecruitCell cell = tableView.GetReusableCell(this._tableViewCell.reuseIdentifier) as GuildRecruitCell;
        if (cell == null)
        {
            cell = Instantiate(_tableViewCell);
            cell.transform.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
            cell.InitComponent();
        }

        // The name carries the row index; row 2 becomes "GuildGetInfoCell2".
        cell.name = "GuildGetInfoCell" + row;
        cell.RefreshCell(_guildApplications[row]);
        return cell;
    }

}
