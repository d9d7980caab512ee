/*
 * A dialog offering three ways to get guild expedition tickets, shown as a fixed three-row table:
 * row 0 goes to the arena, row 1 to the subscription view, and row 2 buys a ticket with crystals.
 * For each row, the view builds a click callback and passes it to a GetTicketItem cell, together
 * with the ticket price and the daily bonus count. The cell uses the row index to choose its texts
 * and button state. A guild membership change event reruns Refresh while the listeners are
 * registered.
 */
using UnityEngine;
using UnityEngine.UI;
public class GuildExpeditionPopView : MiddleDialog , ITableViewDataSource
{
    public const string UI_RES_NAME = "GuildExpeditionPop";
    private UIButton _closeBtn;
    private ScrollRect _scrollView;
    private TableView _tableView;
    private GetTicketItem _ticketItem;

    private GuildViewModel _guildViewModel;

    public GuildExpeditionPopView():base()
    {
    }

    public override void Init()
    {
        base.Init();
        InitComments();
        _guildViewModel = APIGame.viewModelManager.guildViewModel;
    }

    private void InitComments()
    {
        _closeBtn = uiComponents.buttons[0] as UIButton;
        _scrollView = uiComponents.scrollRects[0];
        _tableView = _scrollView.gameObject.AddComponent<TableView>();
        GameObject obj = uiComponents.objs[0];
        // The prefab's item object becomes the template cell that is cloned for the rows.
        _ticketItem = obj.AddComponent<GetTicketItem>();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        Refresh();
    }

    /// <summary>
    /// RefreshData and the membership-change handler share this path. The rows are read again
    /// through the data source methods.
    /// </summary>
    private void Refresh()
    {
        _tableView.dataSource = this;
    }

    private void OnMembershipChange(object obj)
    {
        Refresh();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeBtn).onClick = Close;
        // The handler is registered here and unregistered in RemoveListener with the same method,
        // so the two calls must stay paired.
        APIGame.eventManager.Register(EventNotifyType.GUILD_MEMBERSHIP_CHANGE, OnMembershipChange);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
        APIGame.eventManager.UnRegister(EventNotifyType.GUILD_MEMBERSHIP_CHANGE, OnMembershipChange);
    }
    
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // The row count is fixed at three to match the three branches below and in
        // GetTicketItem.RefreshCell.
        return 3;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return 100;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        Log.Debug("************************************_row ", row);
		GetTicketItem cell = tableView.GetReusableCell(_ticketItem.reuseIdentifier) as GetTicketItem;
		// A fresh clone needs Init once to bind its widgets before RefreshCell.
		if ( cell == null )
		{
			cell = (GetTicketItem)Instantiate(_ticketItem);
            cell.Init();
			cell.transform.localScale = Vector3.one;
		}
        System.Action<GameObject> action = null;
        // Any row other than 0 and 1 falls to the purchase action.
        if(row == 0)
        {
            action = delegate(GameObject obj)
            {
                GetTicketFromLadder(obj);
            };

        }
        else if(row == 1)
        {
            action = delegate(GameObject obj)
            {
                GetTicketFromSubscript(obj);
            };
        }
        else
        {
            action = delegate(GameObject obj)
            {
                OnBuyTicketCallBack(obj);
            };
        }
        // The daily bonus count from the actor's season is passed as curCount, which row 0
        // compares with its configured limit.
        cell.RefreshCell(action, row, _guildViewModel.GetTicketPrice(), _guildViewModel.actorGuildExpeditionDashboard.actorSeason.bonusChanceDailyCount.value);
        cell.gameObject.SetActive(true);
        return cell;

    }

    private void OnMembercentreVoChange(object go)
    {
        
    }

    private void GetTicketFromLadder(GameObject go)
    {
        // The arena is opened through the main city view, and then this dialog closes.
        APIGame.viewManager.GetView<MainCityView>().OpenArena(go);
        Close(null);
    }

    private void GetTicketFromSubscript(GameObject go)
    {
        // Advanced members are sent to the SUPER_ADVANCE page and everyone else to ADVANCE. This
        // dialog stays open in both cases.
        if (GameData.actor.CheckAdvancedMembership())
        {
            APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.SUPER_ADVANCE);
        }
        else 
        {
            APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.ADVANCE);   
        }
        
    }

    private void OnBuyTicketCallBack(GameObject go)
    {
        // If the player lacks crystals, the "not enough crystals" tip is shown with the price, and
        // the purchase runs from its callback. Otherwise the purchase runs at once. Both calls
        // pass true and a null callback.
        if (!GameData.actor.CheckCrystal(_guildViewModel.GetTicketPrice()))
        {
            UIUtils.ShowCrystalNotEnoughTipWindow(_guildViewModel.GetTicketPrice(), () =>
                {
                    _guildViewModel.PurchaseGuildExpeditionTicket(true, null);
                });
        }
        else
        {
            _guildViewModel.PurchaseGuildExpeditionTicket(true, null);
        }
    }
}

/// <summary>
/// One row of the ticket dialog. Init binds its texts and button by index, and RefreshCell sets the
/// texts for the row and wires the button to the given callback.
/// </summary>
public class GetTicketItem : TableViewCell
{
    private UIText _contentText;
    private UIText _btnText;
    private UIButton _btn;

    public GetTicketItem()
    {
        
    }

    public void Init()
    {
        UIComponents uiComponents = gameObject.GetComponent<UIComponents>();
        _contentText = uiComponents.texts[0] as UIText;
        _btnText = uiComponents.texts[1] as UIText;
        _btn = uiComponents.buttons[0] as UIButton;
    }

    public void RefreshCell(System.Action<GameObject> callback, int row , int ticketPrice, int curCount)
    {
        if (row == 0)
        {
            // The config string is split on ';'. Part 0 is shown in the text, and part 1 is parsed
            // as the limit, so it must contain at least two parts and the second must be an
            // integer.
            string[] str = ConfigValue.GetGuildExpeditionPvpFreeTicket().Split(';');
            _contentText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_016" , str[0] , curCount , str[1]);
            _btnText.text = APIGame.LOC_TEXT("BUTTON_GOTO");
            // Only exact equality disables the button. For example, with a limit of 5, a curCount
            // of 5 disables it and shows the other label, while 4 leaves it as "go to".
            if (curCount == int.Parse(str[1]))
            {
                UIUtils.SetButtonDisable(_btn, true);
                _btnText.text = APIGame.LOC_TEXT("SHOP_TEXT_70");
            }
        }
        else if (row == 1)
        {
            _contentText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_017");
            // Non-members get an active "go to" button. Members get a grayed button with the other
            // label.
            if (!GameData.actor.CheckAdvancedMembership())
            {
                UIUtils.SetButtonGray(_btn, false);
                _btnText.text = APIGame.LOC_TEXT("BUTTON_GOTO");
            }
            else
            {
                UIUtils.SetButtonGray(_btn, true);
                _btnText.text = APIGame.LOC_TEXT("SHOP_MONTHLYCARD_014");
            }
        }
        else
        {
            _contentText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_018",ticketPrice);
            _btnText.text = APIGame.LOC_TEXT("SHOP_MONTH_CARD_05");
        }
        // The click handler is replaced on every refresh, so a reused cell runs only its latest
        // callback. A null callback does nothing.
        UIEventTrigger.Get(_btn).onClick = delegate(GameObject go)
        {
            if (callback != null)
            {
                callback(go);
            }
        };
    }
}
