/*
 * Membership centre dialog that lists claimable membership rewards and guild gifts in a TableView
 * and offers a collect-all button. RefreshData stores the MembershipDashboard, makes this view the
 * table's data source and enables or greys the button. IsCanSendGift recomputes the shared daily,
 * weekly and send-gift flags from the dashboard and server time, and the row methods call it
 * before reading them. MEMBER_CENTRE_CHANGE events and collect-all results are merged into the
 * dashboard by OnMembercentreVoChange.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MemberCentreView : BigDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "MemberCentrePanel";
    private UIButton _closeBtn;
    private UIButton _getAllBtn;
    private UIText _getAllBtnText;
    private UIText _titleText;
    private UIText _tagText;
    private UIText _lastTime;
    private ScrollRect _scrollRect;
    private GameObject _memberItemObj;
    private MemberItem _memberItem;
    private TableView _tableView;
    /// <summary>
    /// Current dashboard; patched or replaced by OnMembercentreVoChange and read by every row and
    /// reward check.
    /// </summary>
    private MembershipDashboard _guildCentreDashboard;
    /// <summary>
    /// Flags written only by IsCanSendGift (the weekly ones via IsHaveWeeklyReward); IsHaveReward
    /// and the row methods read whatever it last set.
    /// </summary>
    private bool _bHaveDailyReward;
    private bool _bHaveWeeklyReward_Low;
    private bool _bHaveWeeklyReward_Advanced;
    private bool _bCanSendGift;

    public MemberCentreView()
    {
    }

    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    private void InitComponent()
    {
        _scrollRect = uiComponents.scrollRects[0];

        // The TableView is added at runtime to the scroll rect's object; its cells are cloned from
        // the hidden MemberItem template below.
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _memberItemObj = uiComponents.objs[0];
        _memberItem = _memberItemObj.AddComponent<MemberItem>();
        _memberItemObj.SetActive(false);
        _getAllBtnText = (UIText)uiComponents.texts[0];
        _titleText = (UIText)uiComponents.texts[1];
        _tagText = (UIText)uiComponents.texts[2];
        _lastTime = (UIText)uiComponents.texts[3];
        _closeBtn = (UIButton)uiComponents.buttons[0];
        _getAllBtn = (UIButton)uiComponents.buttons[1];
        InitStaticalLabels();
    }

    private void InitStaticalLabels()
    {
        _titleText.text = APIGame.LOC_TEXT("WELFARE_01");
        _getAllBtnText.text = APIGame.LOC_TEXT("BUTTON_042");
        _tagText.text = APIGame.LOC_TEXT("WELFARE_05");
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeBtn).onClick = ClickClose;
        UIEventTrigger.Get(_getAllBtn).onClick = ClickAllGet;
        // Unregistered by event type in RemoveListener.
        APIGame.eventManager.Register(EventNotifyType.MEMBER_CENTRE_CHANGE, OnMembercentreVoChange);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
        UIEventTrigger.Get(_getAllBtn).onClick = null;
        APIGame.eventManager.UnRegister(EventNotifyType.MEMBER_CENTRE_CHANGE);
    }

    private void ClickClose(GameObject go)
    {
        Close(go);
        // With nothing left to claim, MEMBERSHIP_SYNC is dispatched after closing.
        if (!IsHaveReward(_guildCentreDashboard))
        {
            Game.DispatchEvent("MEMBERSHIP_SYNC");
        }
    }

    private void ClickAllGet(GameObject go)
    {
        // The HUD stays up until the server callback, where it is removed before the response is
        // checked.
        HUDView.Show();
        GameService.CollectAllMembershipRewards(response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var result = response.message as Result<ActorMembershipRewardCollectResult>;
                var acResult = result.result;
                var change = result.changes;
                if (change.acquisitions != null)
                {
                    var acList = new List<Acquisition>();
                    for (var i = 0; i < change.acquisitions.Count; i++)
                    {
                        var ac = change.acquisitions[i];
                        var bHeadFrame = ac.targetType == 2 && ac.targetId == 7;
                        // Acquisitions sharing targetType and targetId are summed into the first,
                        // e.g. amounts 10 and 20 become one entry of 30. bHeadFrame ones
                        // (targetType 2, targetId 7) are dropped when an equal-amount entry
                        // already exists and kept as separate entries otherwise.
                        var iIndex = GetContainAcquisitionIndex(acList, ac, bHeadFrame);
                        if (iIndex != -1)
                        {
                            if (!bHeadFrame)
                            {
                                acList[iIndex].amount += ac.amount;
                            }
                        }
                        else
                        {
                            acList.Add(ac);
                        }
                    }
                    // The merged list replaces the server's list before it reaches the new-hero
                    // check and the mail detail.
                    change.acquisitions = acList;
                    APIGame.viewModelManager.shopViewModel.CheckNewHero(change.acquisitions, 0, () =>
                    {
                        Game.DispatchEvent("OPEN_SELF_FORM_GUILD_CENTRE");
                        APIGame.moduleManager.DispaterEventToModule("MailModule",
                            "MailModule_MailDetail_show", change);
                    });
                }
                else
                {
                    Log.Debug("guild change.acquisitions is null");
                }
                // Runs even when acquisitions is null; the result's dashboard replaces the current
                // one.
                OnMembercentreVoChange(acResult);
            }
        });
    }

    /// <summary>
    /// Returns the index of the first entry with the same targetType and targetId, or -1; for
    /// bHeadFrame the amount must also match.
    /// </summary>
    private int GetContainAcquisitionIndex(List<Acquisition> acList, Acquisition ac, bool bHeadFrame)
    {
        for (var i = 0; i < acList.Count; i++)
        {
            if (ac.targetType == acList[i].targetType && ac.targetId == acList[i].targetId)
            {
                if (bHeadFrame)
                {
                    if (ac.amount == acList[i].amount)
                    {
                        return i;
                    }
                }
                else
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _guildCentreDashboard = data as MembershipDashboard;
        _tableView.dataSource = this;
        // Called for its side effect: it refreshes the daily, weekly and send-gift flags that
        // IsHaveReward and the row methods read.
        IsCanSendGift();
        if (IsHaveReward(_guildCentreDashboard))
        {
            _getAllBtn.interactable = true;
            UIUtils.UnGreyImage(_getAllBtn.GetComponent<Image>());
        }
        else
        {
            _getAllBtn.interactable = false;
            UIUtils.GreyImage(_getAllBtn.GetComponent<Image>());
        }
        // The expiry label starts hidden on every refresh.
        _lastTime.gameObject.SetActive(false);
    }

    private void RefreshLastTime()
    {
        // Remaining time is shown as whole days plus one, e.g. 1.5 days left gives ts.Days 1 and a
        // display of 2; once time runs out the per-second tick stops and the label is hidden.
        var disTime = GameData.actor.membership.subscription.expireTime - TimeUtil.ServerMilliseconds;
        var ts = System.TimeSpan.FromMilliseconds(disTime);
        if (disTime <= 0)
        {
            TickUtil.StopPerSecondTick(RefreshLastTime);
            _lastTime.gameObject.SetActive(false);
        }
        _lastTime.text = APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_30", ts.Days + 1);
    }

    private bool IsHaveReward(MembershipDashboard dashboard)
    {
        var bHave = false;
        // Daily and weekly rewards count only while the subscription is unexpired; the weekly
        // flags are those last set by IsCanSendGift.
        if (dashboard.membership != null && dashboard.membership.subscription.expireTime >= TimeUtil.ServerMilliseconds)
        {
            if (TimeUtil.ServerMilliseconds > dashboard.membership.nextDailyClaimTime)
            {
                bHave = true;
            }
            if (_bHaveWeeklyReward_Low)
            {
                bHave = true;
            }
            if (_bHaveWeeklyReward_Advanced)
            {
                bHave = true;
            }
        }
        // Any pending gift counts, whatever the subscription state.
        if (dashboard.gifts != null && dashboard.gifts.Count != 0)
        {
            bHave = true;
        }
        return bHave;
    }


    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuses a pooled cell by the template's reuseIdentifier, cloning and initialising the
        // template only when none is free.
        var tableViewCell = _tableView.GetReusableCell(_memberItem.reuseIdentifier) as MemberItem;
        if (tableViewCell == null)
        {
            tableViewCell = Object.Instantiate(_memberItem);
            tableViewCell.Initialize();
            tableViewCell.transform.localScale = Vector3.one;
        }
        // pretendRow counts the leading ninety-day and send-gift rows (0 to 2); calling
        // IsCanSendGift here also refreshes the reward flags used below.
        var pretendRow = IsShowNinetyDayMembershipReward() ? 1 : 0;
        pretendRow = IsCanSendGift() ? pretendRow + 1 : pretendRow;
        // count ends one below GetNumberOfRowsForTableView's total, so row == count is the last
        // row, filled by the exchange item.
        var count = _guildCentreDashboard.gifts != null ? _guildCentreDashboard.gifts.Count + pretendRow : pretendRow;
        IsCanSendGift();
        var iRowOffset = 0;
        if (_bHaveDailyReward)
        {
            count++;
            iRowOffset++;
        }
        if (_bHaveWeeklyReward_Low || _bHaveWeeklyReward_Advanced)
        {
            count++;
            iRowOffset++;
        }
        // Example: 3 gifts with ninety-day, send-gift, weekly and daily all shown gives pretendRow
        // 2, iRowOffset 2 and 8 rows: 0 ninety-day, 1 send-gift, 2 weekly, 3 daily, 4 to 6 gifts,
        // 7 exchange.
        if (IsShowNinetyDayMembershipReward() && row == 0)
        {
            tableViewCell.UpdatePrefab(_guildCentreDashboard, MemberItem.ItemType.GET_REWARD_VIP_DAYS, MemberItem.RewardType.GET_REWARD_VIP_DAYS, row);
        }
        else if (IsCanSendGift() && row == pretendRow - 1)
        {
            tableViewCell.UpdatePrefab(_guildCentreDashboard, MemberItem.ItemType.NULL, MemberItem.RewardType.NULL, row);
        }
        else if ((_bHaveWeeklyReward_Low || _bHaveWeeklyReward_Advanced) && row == pretendRow)
        {
            // One weekly row serves either level; low takes precedence when both flags are set.
            if (_bHaveWeeklyReward_Low)
            {
                tableViewCell.SetWeeklyRewardLevel(true);
            }
            else if (_bHaveWeeklyReward_Advanced)
            {
                tableViewCell.SetWeeklyRewardLevel(false);
            }
            tableViewCell.UpdatePrefab(_guildCentreDashboard, MemberItem.ItemType.GET_REWARD_ITEM, MemberItem.RewardType.WEEKLY_REWARD_ITEM, row);
        }
        else if (_bHaveDailyReward && (_bHaveWeeklyReward_Low || _bHaveWeeklyReward_Advanced) && row == pretendRow + 1)
        {
            tableViewCell.UpdatePrefab(_guildCentreDashboard, MemberItem.ItemType.GET_REWARD_ITEM, MemberItem.RewardType.DAILY_REWARD_ITEM, row);
        }
        else if (_bHaveDailyReward && !_bHaveWeeklyReward_Low && !_bHaveWeeklyReward_Advanced && row == pretendRow)
        {
            // Without a weekly row, the daily row moves up to pretendRow.
            tableViewCell.UpdatePrefab(_guildCentreDashboard, MemberItem.ItemType.GET_REWARD_ITEM, MemberItem.RewardType.DAILY_REWARD_ITEM, row);
        }
        else if (row == count)
        {
            tableViewCell.UpdatePrefab(_guildCentreDashboard, MemberItem.ItemType.EXCHANGE_REWARD_ITEM, MemberItem.RewardType.NULL, row);
        }
        else
        {
            // Rows not claimed above are gift rows, passed with iRowOffset and pretendRow as well
            // as the row number.
            tableViewCell.UpdatePrefab(_guildCentreDashboard, MemberItem.ItemType.GET_REWARD_ITEM, MemberItem.RewardType.NULL, row, iRowOffset, pretendRow);
        }
        tableViewCell.gameObject.SetActive(true);
        return tableViewCell;
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        var pretendRow = IsShowNinetyDayMembershipReward() ? 1 : 0;
        pretendRow = IsCanSendGift() ? pretendRow + 1 : pretendRow;
        var iRowOffset = 0;
        if (_bHaveDailyReward)
        {
            iRowOffset++;
        }
        if (_bHaveWeeklyReward_Low || _bHaveWeeklyReward_Advanced)
        {
            iRowOffset++;
        }
        // Total is the gifts, the leading rows (pretendRow), the daily and weekly rows
        // (iRowOffset) and one exchange row; a null gift list counts as zero.
        return _guildCentreDashboard.gifts != null ? _guildCentreDashboard.gifts.Count + pretendRow + 1 + iRowOffset : pretendRow + 1 + iRowOffset;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row has a fixed height of 168.
        return 168;
    }

    private void OnMembercentreVoChange(object obj)
    {
        // The payload type selects the update: a membership or a point total patches the
        // dashboard, a gift collect result updates points and drops that gift, and reward collect
        // results or whole dashboards replace it.
        if (obj is ActorMembership)
        {
            _guildCentreDashboard.membership = obj as ActorMembership;
        }
        else if (obj is int)
        {
            _guildCentreDashboard.points = (int)obj;
        }
        else if (obj is ActorMembershiGuildGiftCollectResult)
        {
            var giftResult = obj as ActorMembershiGuildGiftCollectResult;
            _guildCentreDashboard.points = giftResult.points;
            // Removes gift entries whose gift id matches the collected one.
            for (var i = 0; i < _guildCentreDashboard.gifts.Count; i++)
            {
                if (_guildCentreDashboard.gifts[i].gift.id == giftResult.gift.gift.id)
                {
                    _guildCentreDashboard.gifts.RemoveAt(i);
                }
            }
        }
        else if (obj is ActorMembershipRewardCollectResult)
        {
            _guildCentreDashboard = (obj as ActorMembershipRewardCollectResult).dashboard;
        }
        else if (obj is MembershipDashboard)
        {
            _guildCentreDashboard = obj as MembershipDashboard;
        }
        _tableView.dataSource = this;
        // IsHaveReward here reads the weekly flags as last set by IsCanSendGift.
        if (IsHaveReward(_guildCentreDashboard))
        {
            _getAllBtn.interactable = true;
            UIUtils.UnGreyImage(_getAllBtn.GetComponent<Image>());
        }
        else
        {
            _getAllBtn.interactable = false;
            UIUtils.GreyImage(_getAllBtn.GetComponent<Image>());
        }
    }

    private bool IsShowNinetyDayMembershipReward()
    {
        // Shown while membership is active or accumulated membership days reach the accumulate
        // chest's accumulateDays, and only while receivedAccumulateAwardDays is zero.
        return (GameData.actor.CheckMembership() ||
             GameData.actor.membershipTimeToDay >=
             DataHelper.GetMembershipAccumulateChest().accumulateDays) &&
             GameData.actor.membership.receivedAccumulateAwardDays == 0;
    }

    private bool IsCanSendGift()
    {
        // A missing or expired subscription clears every flag, so no daily, weekly or send-gift
        // rows appear.
        if (_guildCentreDashboard.membership == null || _guildCentreDashboard.membership.subscription.expireTime <= TimeUtil.ServerMilliseconds)
        {
            _bCanSendGift = false;
            _bHaveDailyReward = false;
            _bHaveWeeklyReward_Low = false;
            _bHaveWeeklyReward_Advanced = false;
            return false;
        }
        if (TimeUtil.ServerMilliseconds > _guildCentreDashboard.membership.nextDailyClaimTime)
        {
            _bHaveDailyReward = true;
        }
        else
        {
            _bHaveDailyReward = false;
        }
        IsHaveWeeklyReward();
        // A gift can be sent once nextGuildRewardSentTime has passed and the actor is in a guild.
        if (_guildCentreDashboard.membership.nextGuildRewardSentTime - TimeUtil.ServerMilliseconds < 0 && GameData.actor.InGuild())
        {
            _bCanSendGift = true;
            return true;
        }
        else
        {
            _bCanSendGift = false;
            return false;
        }
    }

    private void IsHaveWeeklyReward()
    {
        // Both flags are reset first so that a closed window clears them.
        _bHaveWeeklyReward_Low = _bHaveWeeklyReward_Advanced = false;
        var lastWeeklyTime = _guildCentreDashboard.membership.nextWeeklyClaimTimes;
        if (lastWeeklyTime != null)
        {
            foreach (var weeklyTime in lastWeeklyTime)
            {
                // Each entry opens a 24-hour window (86,400,000 ms) from its claim time, e.g.
                // claim time T gives true at T plus 1 hour and false at T plus 25 hours.
                if (TimeUtil.ServerMilliseconds >= weeklyTime.Value && TimeUtil.ServerMilliseconds < (weeklyTime.Value + 86400000L))
                {
                    // Keys are numeric strings: 1 sets the low flag, 2 the advanced one, and any
                    // other number is ignored.
                    if (int.Parse(weeklyTime.Key) == 1)
                    {
                        _bHaveWeeklyReward_Low = true;
                    }
                    else if (int.Parse(weeklyTime.Key) == 2)
                    {
                        _bHaveWeeklyReward_Advanced = true;
                    }
                }
            }
        }
    }
}
