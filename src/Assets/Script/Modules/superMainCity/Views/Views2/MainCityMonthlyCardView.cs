/*
 * Drives the main-city membership button: it decides which icon and label to show, whether a
 * red-point effect is lit, and which view a tap opens. Init must run first, because it fills every
 * field from the UIComponents arrays and subscribes to shop changes, a membership sync event, a
 * membership-changed notice and a payment-in-progress event. Each refresh path (UpdateUI,
 * UpdateMembershipDashboard) ends in CallRefresh, which recomputes _bHaveReward from a dashboard
 * and then calls Refresh, which sets _bShowMemberCentre for Click to read. A separate claim path
 * runs ShowReward, then Claim, then ClaimCardOver, which stores the returned monthly card,
 * refreshes and shows the reward.
 */
using System.Collections.Generic;
using DG.Tweening;
using superFunction;
using UnityEngine;
using UnityEngine.UI;

public class MainCityMonthlyCardView : MonoBehaviour
{
    //初次购买月卡
    private GameObject bg;
    private GameObject buy;
    private GameObject claim;
    private GameObject vip;
    private IconText firstbuyVip;
    private IconText firstbuyMonthly;

    private Image memberImg;
    private UIText memberText;

    /// <summary>
    /// Set only by Refresh and read only by Click: true opens the member centre, false opens the
    /// subscription view.
    /// </summary>
    private bool _bShowMemberCentre;
    /// <summary>
    /// Reset to false on each CallRefresh; any single reward condition there sets it back to true
    /// and lights the red point.
    /// </summary>
    private bool _bHaveReward = false;

    private GameObject _redPointEffectObj;
    /// <summary>
    /// Assigned only on the first UpdateUI, from the cached GameData dashboard; once it is
    /// non-null, every later UpdateUI asks the server for a fresh dashboard instead.
    /// </summary>
    private MembershipDashboard _membershipDashboard;
    private UIButton _selfBtn;
    
    public void Init()
    {
        // All lookups below use fixed positions in the UIComponents arrays, so the prefab's slot
        // order must match these indices.
        UIComponents cps = GetComponent<UIComponents>();
        bg = cps.objs[0];
        buy = cps.objs[1];
        claim = cps.objs[2];
        vip = cps.objs[3];
        Text txt = cps.texts[0];
        txt.text = APIGame.LOC_TEXT("MONTHLYCARD_001");
        txt = cps.texts[2];
        txt.text = APIGame.LOC_TEXT("MONTHLYCARD_002");
        txt = cps.texts[1];
        // Shows the monthly card's daily reward amount with a leading plus sign.
        txt.text = "+" + DataHelper.GetIapMonthlyCard().rewardPerDay.amount.ToString();

        txt = cps.texts[3];
        txt.text = APIGame.LOC_TEXT("SHOP_MONTH_CARD_08");
        // The 'as' cast gives null if slot 4 is not an IconText, and the next line would then
        // throw.
        firstbuyVip = cps.texts[4] as IconText;
        firstbuyVip.text = StringUtils.fmt("<size=24>+$<1></size><img src=shop_vip_02 scale=1 />", 500);
        firstbuyVip.SetStyle(UITextStyleType.ST20);
        firstbuyMonthly = cps.texts[5] as IconText;
        firstbuyMonthly.SetStyle(UITextStyleType.ST20);
        firstbuyMonthly.text = StringUtils.fmt("<size=24>+$<1></size><img src=shop_vip_02 scale=1 />", 500);

        _selfBtn = gameObject.GetComponent<UIButton>();
        
        UIEventTrigger.Get(_selfBtn).onClick = Click;
        memberImg = cps.images[0];
        memberText = cps.texts[6] as UIText;
        // Stays hidden until the first Refresh has chosen a sprite and label.
        memberImg.gameObject.SetActive(false);
        APIGame.viewModelManager.shopViewModel.ChangeHandler += UpdateUI;

        _redPointEffectObj = cps.objs[5];
        _redPointEffectObj.SetActive(false);

        Game.AddEventListener("MEMBERSHIP_SYNC", UpdateMembershipDashboard);
        NotificationCenter.GetInstance().AddObserver("MEMBERSHIP_CHANGED", UpdateMainCitySubBtn);
        
        // Receives a flag that is true while a membership payment is in progress, and
        // MembershipPurchaseCancel uses it to lock the button.
        SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT", MembershipPurchaseCancel);
    }
    
    private void Update()
    {
    }

    private void MembershipPurchaseCancel(int index, bool disable)
    {
        // While disable is true the button ignores taps and its icon is drawn with the grey
        // material; false restores both.
        _selfBtn.interactable = !disable;
        if (!disable)
        {
            memberImg.material = APIGame.uiDefaultMaterial;
        }
        else
        {
            memberImg.material = APIGame.uiDefaultGreyMaterial;
        }
    }

    private void UpdateMainCitySubBtn(Notice nc)
    {
        // A membership change always unlocks the button and restores the normal material, whatever
        // the payment flag last set.
        _selfBtn.interactable = true;
        memberImg.material = APIGame.uiDefaultMaterial;
    }

    private void UpdateMembershipDashboard()
    {
        // If the response check fails, nothing is stored and the button keeps its previous state.
        GameService.MembershipDashboard((ServiceResponse response) =>
        {
            if (GameUtil.CheckResponse(response, true, true))
            {
                var resp = response.message as Result<MembershipDashboard>;
                MembershipDashboard result = resp.result;
                GameData.actor.membershipTime = result.membershipTime;
                
                CallRefresh(result);
            }
        });        
    }

	public void UpdateUI()
	{
        if (_membershipDashboard == null)
        {
            _membershipDashboard = GameData.membershipDashboard;
            CallRefresh(_membershipDashboard);
        }
        else
        {
            GameService.MembershipDashboard((ServiceResponse response) =>
            {
                if (GameUtil.CheckResponse(response, true, true))
                {
                    var resp = response.message as Result<MembershipDashboard>;
                    MembershipDashboard result = resp.result;
                    GameData.actor.membershipTime = result.membershipTime;

                    CallRefresh(result);
                }
            });
        }
    }

    private void CallRefresh(MembershipDashboard result)
    {
        // A null dashboard leaves the old reward flag and visuals untouched.
        if (result == null)
        {
            return;
        }

        _bHaveReward = false;

        // Daily and weekly rewards count only while the subscription has not expired (expireTime
        // at or after the current server time). The daily reward needs the time to be strictly
        // past nextDailyClaimTime.
        if (result.membership != null && result.membership.subscription.expireTime >= TimeUtil.ServerMilliseconds)
        {
            if (TimeUtil.ServerMilliseconds > result.membership.nextDailyClaimTime)
            {
                _bHaveReward = true;
            }

            if (IsHaveWeeklyReward(result))
            {
                _bHaveReward = true;
            }
        }

        // Any pending gift lights the red point, even without an active subscription.
        if (result.gifts != null && result.gifts.Count != 0)
        {
            _bHaveReward = true;
        }
        //检测会员累计全部领取
        if ((GameData.actor.membershipTimeToDay >= DataHelper.GetMembershipAccumulateChest().accumulateDays) && GameData.actor.membership.receivedAccumulateAwardDays == 0)
        {
            _bHaveReward = true;
        }

        Refresh();
    }

    /// <summary>
    /// Returns true if the current server time falls in any entry's window [value, value +
    /// 86400000), which is 24 hours in milliseconds. Example: value 1,000,000 gives true from
    /// 1,000,000 up to 86,999,999. The caller has already checked that membership is non-null.
    /// </summary>
    private bool IsHaveWeeklyReward(MembershipDashboard dashboard)
    {
        Dictionary<string, long> dicWeeklyClaimTimes = dashboard.membership.nextWeeklyClaimTimes;

        if (dicWeeklyClaimTimes != null)
        {
            foreach (KeyValuePair<string, long> keyValue in dicWeeklyClaimTimes)
            {
                if (TimeUtil.ServerMilliseconds >= keyValue.Value && TimeUtil.ServerMilliseconds < keyValue.Value + 86400000L)
                {
                    return true;
                }
            }
        }

        return false;
    }

	public void Refresh()
	{
        // A pending reward takes priority over the membership tier. Both the reward case and the
        // advanced tiers send a tap to the member centre, and the other tiers send it to the
        // subscription view.
        if (_bHaveReward)
        {
            _redPointEffectObj.SetActive(true);

            UIUtils.SetSprite(memberImg, "member_welfare_01");
            memberText.text = APIGame.LOC_TEXT("WELFARE_11");

            _bShowMemberCentre = true;
        }
        else
        {
            _redPointEffectObj.SetActive(false);

            if (GameData.actor.CheckLowMembership())
            {
                UIUtils.SetSprite(memberImg, "member_advance_icon");
                memberText.text = APIGame.LOC_TEXT("WELFARE_13");
                _bShowMemberCentre = false;
            }
            else if (GameData.actor.CheckAdvancedMembership() || GameData.actor.CheckSuperAdvancedMembership())
            {
                UIUtils.SetSprite(memberImg, "member_welfare_01");
                memberText.text = APIGame.LOC_TEXT("WELFARE_11");
                _bShowMemberCentre = true;
            }
            else    
            {
                UIUtils.SetSprite(memberImg, "member_low_icon");
                memberText.text = APIGame.LOC_TEXT("WELFARE_12");
                _bShowMemberCentre = false;
            }
        }

        memberImg.gameObject.SetActive(true);

    }

    private void Click(GameObject _go)
    {
        if (_bShowMemberCentre)
        {
            // The HUD is removed before the response check, so it is cleared on failure as well.
            HUDView.Show();

            GameService.MembershipDashboard((ServiceResponse response) =>
            {
                HUDView.Remove();

                if (GameUtil.CheckResponse(response, true, true))
                {
                    var resp = response.message as Result<MembershipDashboard>;
                    MembershipDashboard result = resp.result;
                    GameData.actor.membershipTime = result.membershipTime;

                    // The member centre opens with the freshly fetched dashboard, not the one used
                    // to choose the icon.
                    APIGame.viewManager.ShowView<MemberCentreView>(resp.result);
                }
            });
        }
        else
        {
            APIGame.viewManager.ShowView<SubscriptionView>();
        }
    }

    private void ShowReward()
    {
        // Builds a popup with a single entry for the daily reward amount and passes Claim as its
        // callback, sending the popup to the task module.
        TaskRewardView.TaskRewardViewVO show = new TaskRewardView.TaskRewardViewVO();
        show.title = APIGame.LOC_TEXT("MONTHLYCARD_003");
        Money monthlyCard = DataHelper.GetIapMonthlyCard().rewardPerDay;
        show.rewardList = new List<Acquisition>();
        Acquisition acquisition = new Acquisition();
        acquisition.targetType = AcquisitionTargetType.Asset;
        acquisition.targetId = monthlyCard.currency.id;
        acquisition.amount = monthlyCard.amount;
        show.rewardList.Add(acquisition);
        show.callBack = Claim;
        APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_TaskReward_show", show);
    }
    
    private void Claim()
    {
        // The HUD stays up until ClaimCardOver removes it.
        HUDView.Show();
        GameService.MonthlyCard(ClaimCardOver);
    }
    
    private void ClaimCardOver(ServiceResponse _response)
    {
        HUDView.Remove();
        if (GameUtil.CheckResponse(_response, true, true))
        {
            Result<ActorTimeAttribute> resp = _response.message as Result<ActorTimeAttribute>;
            ActorTimeAttribute monthlyCard = resp.result;
            // The returned card is stored on the actor before UpdateUI runs, so the refresh sees
            // the claimed state.
            GameData.actor.monthlyCard = monthlyCard;
            UpdateUI();
            
            List<Acquisition> acqList = new List<Acquisition>();
            Acquisition acquisition = new Acquisition();
            acquisition.targetType = AcquisitionTargetType.Asset;
            Money data = DataHelper.GetIapMonthlyCard().rewardPerDay;
            acquisition.targetId = data.currency.id;
            acquisition.amount = data.amount;
            acqList.Add(acquisition);
            APIGame.moduleManager.DispaterEventToModule("MailModule", "MailModule_ItemReward_show", acqList);
            var drop = new GamePruduct
            {
                startGO = APIGame.viewManager.GetView<MainCityView>().gameObject.transform.position,
                data = acqList
            };
            GameData.actor.Notify("PRODUCT_DROP", drop);
        }
    }
}
