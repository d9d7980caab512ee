/*
 * Lists the player's expedition tasks in a TableView with one task per row. RefreshData and the
 * view model's pick callback both set the dashboard, sort its tasks through the view model, and
 * update the accepted/worker counter. The add button opens the membership subscription for extra
 * workers. It is hidden once that membership is active and greyed out while a purchase is in
 * progress. Guide events are dispatched when data arrives, and the header text is set whenever
 * this view is on top of the view stack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ExpeditionsView : FullScreenWindowView, ITableViewDataSource
{
	public const string UI_RES_NAME = "ExpeditionsPanel";
	private ExpeditionsViewModel _viewModel;
	private TableView _tableView;
	private int _rowNum;
	private ExpeditionCell _expeditionCell;
	private UIButton _infoButton;
	private UIButton _addButton;
	private UnityEngine.UI.ScrollRect _scrollRect;
	private GameObject _expeditionItem;
    private UIText _bottomText;
    private UIText _bottomTextWorkers;

	private ActorEntrustTaskDashboard _dashboard;
	private List<ActorEntrustTaskVO> _actorEntrustTaskVos;



	public override void Init()
	{
		base.Init();
		viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
		_viewModel = APIGame.viewModelManager.expeditionsViewModel;
		InitComponent();
	    _bottomText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_015");
		// Runs on every view-stack change. It updates the header only when this view becomes the
		// top view.
		APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, (object stackTopView) =>
		{
			if ((stackTopView as BaseView) == this)
			{
				APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("EXPEDITION_001"));
			}

		});

		superFunction.SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT", MembershipPurchaseCancel);
	}

	private void InitComponent()
	{
		_infoButton = this.uiComponents.buttons[0] as UIButton;
		_addButton = this.uiComponents.buttons[1] as UIButton;
		_scrollRect = uiComponents.scrollRects[0];
		_tableView = _scrollRect.gameObject.AddComponent<TableView>();
		_expeditionItem = this.uiComponents.objs[0];
		_expeditionCell = _expeditionItem.gameObject.AddComponent<ExpeditionCell>();
		_expeditionCell.gameObject.transform.SetParent(this.transform);
		_expeditionCell.gameObject.SetActive(false);
		_bottomText = this.uiComponents.texts[0] as UIText;
	    _bottomTextWorkers = uiComponents.texts[1] as UIText;
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		_actorEntrustTaskVos = new List<ActorEntrustTaskVO>();
		// With null data the list is empty and the method returns early. _rowNum and the counter
		// keep their previous values.
		if (data == null)
		{
			return;
		}
		_dashboard = data as ActorEntrustTaskDashboard;
		_viewModel.dashboard = _dashboard;

		if (_dashboard.tasks != null)
		{
			_actorEntrustTaskVos = _viewModel.SortEntrustTask(_dashboard.tasks.Values.ToList());
		}

		UpdateEntrustSize();


		_rowNum = _actorEntrustTaskVos.Count;
		// The second guide event is deferred to the next frame through NextFrameCall.
		superFunction.SuperFunction.Instance.DispatchEvent(GuideWeakManager.eventGo, "guideWeakFinishEventName", 7);
		Action t_action = () =>
		{
			superFunction.SuperFunction.Instance.DispatchEvent(GuideWeakManager.eventGo, "guideWeakEventName", 15);
		};
		superTween.SuperTween.Instance.NextFrameCall(t_action);
	}

	public void OnExpeditionTaskPickCallBack(ActorEntrustTaskDashboard dashboard)
	{
		_dashboard = dashboard;
		if (_dashboard.tasks != null)
		{
			_actorEntrustTaskVos = _viewModel.SortEntrustTask(_dashboard.tasks.Values.ToList());
		}

	    UpdateEntrustSize();
		_rowNum = _actorEntrustTaskVos.Count;
		// Assigns the data source again, as OnEnterComplete does, after the sorted list and row
		// count change.
		_tableView.dataSource = this;
	}

    private void UpdateEntrustSize()
    {
        if (GameUtil.CheckMemberShip(MembershipParams.ENTRUST_TASK_WORKER))
        {
            _addButton.gameObject.SetActive(false);
        }
        else
        {
            _addButton.gameObject.SetActive(true);
        }
        // Shown as accepted/workers, for example "2/3".
        _bottomTextWorkers.text = EntrustAcceptedCount() + "/" + _dashboard.workers;
    }

    private int EntrustAcceptedCount()
    {
        int count = 0;
        foreach (var vo in _actorEntrustTaskVos)
        {
            // Counts tasks whose status is past available, meaning they have been accepted.
            if (vo.status > GameConstant.ENTRUST_TASK_STATUS_AVAILABLE)
            {
                count++;
            }
        }
        return count;
    }

    public bool CanAcceptedNewEntrust()
    {
        // True while accepted tasks are fewer than the dashboard's workers. Example: 2 accepted
        // with 3 workers gives true.
        return EntrustAcceptedCount() < _dashboard.workers;
    }

	public override void OnEnterComplete()
	{		    
		base.OnEnterComplete();
		APIGame.ddnaManager.SendGameFlow("ENTRUST_ENTER", "<NULL>", string.Empty, string.Empty);
		_tableView.dataSource = this;
		_scrollRect.verticalNormalizedPosition = 1;
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_infoButton).onClick = OnInfoButtonClick;
		UIEventTrigger.Get(_addButton).onClick = OnAddButtonClick;
		_viewModel.OnExpeditionTaskPickCallBack += OnExpeditionTaskPickCallBack;
		_viewModel.OnMembershipChange += OnMembershipChange;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_infoButton).onClick = null;
		UIEventTrigger.Get(_addButton).onClick = null;
		_viewModel.OnExpeditionTaskPickCallBack -= OnExpeditionTaskPickCallBack;
		_viewModel.OnMembershipChange -= OnMembershipChange;
	}	

	private void OnMembershipChange()
	{
		UIUtils.SetButtonGray(_addButton, false);
	}

	private void OnInfoButtonClick(GameObject obj)
	{
		APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", APIGame.LOC_TEXT_N("RULES_ENTRUST"));
	}

	private void OnAddButtonClick(GameObject obj)
	{
		APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.ENTRUST_TASK_WORKER);
	}
	

	void MembershipPurchaseCancel(int _index, bool disable)
	{
		UIUtils.SetButtonGray(_addButton, disable);
	}
	

	private void OnClickClose(GameObject obj)
	{

	}






	public int GetNumberOfRowsForTableView (TableView tableView)
	{
		return _rowNum;
	}
	
	public float GetHeightForRowInTableView (TableView tableView, int row)
	{
		return 180;
	}
	
	public TableViewCell GetCellForRowInTableView (TableView tableView, int row)
	{
		// Cells are reused when the table has one available. Otherwise the template is cloned.
		// Either way the cell is shown and bound to the task at this row index.
		ExpeditionCell cell = _tableView.GetReusableCell(_expeditionCell.reuseIdentifier) as ExpeditionCell;
		if (cell == null)
		{
			cell = GameObject.Instantiate<ExpeditionCell>(_expeditionCell);
			cell.Initialize(cell.gameObject, this);
			cell.transform.localScale = Vector3.one;
		}
		cell.gameObject.SetActive(true);
		cell.UpdatePrefab(_actorEntrustTaskVos[row]);
		return cell;
	}



	
}
