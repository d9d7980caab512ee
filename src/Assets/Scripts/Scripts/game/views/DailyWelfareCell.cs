/*
 * Displays one daily top-up reward tier: its required amount, a rich-text line describing the
 * reward, and a claim button. The button's state depends on the player's current top-up points
 * from the shop view model. InitComponent binds widgets and fixed labels once. UpdatePrafab then
 * stores the tier and redraws it. A click hands the stored tier to whatever handler the owner
 * placed in OnClaimButtonClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyWelfareCell : CustormComponent
{
    /// <summary>
    /// Set by the owning view; if it is left null, a click does nothing.
    /// </summary>
    public Action<ActorDailyTopupRewardDetailVO> OnClaimButtonClick;

    private ActorDailyTopupRewardDetailVO _topupRewardDetailVO;

    private UIButton _claimButton;

    private UIText _claimText;
    private UIText _buyCountText;
    private UIText _accumulateText;
    private UIText _rewardText;
    private UIText _alreadyClaim;
    private IconText _welfareText;

    private ShopViewModel _viewModel;

    public DailyWelfareCell() { }

    protected override void InitComponent()
    {
        _viewModel = APIGame.viewModelManager.shopViewModel;
        _claimButton = uiComponents.buttons[0] as UIButton;

        _claimText = uiComponents.texts[0] as UIText;
        _buyCountText = uiComponents.texts[1] as UIText;
        _welfareText = uiComponents.texts[2] as IconText;
        _welfareText.StyleType = UITextStyleType.SHOP_D2_28_70_3;
        _accumulateText = uiComponents.texts[3] as UIText;
        _rewardText = uiComponents.texts[4] as UIText;
        _alreadyClaim = uiComponents.texts[5] as UIText;

        _accumulateText.text = APIGame.LOC_TEXT("SHOP_TEXT_64");
        _rewardText.text = APIGame.LOC_TEXT("SHOP_TEXT_54");
        _claimText.text = APIGame.LOC_TEXT("TASK_TEXT_002");
        _alreadyClaim.text = APIGame.LOC_TEXT("MAIL_DETAIL_001");

        UIEventTrigger.Get(_claimButton).onClick = OnClaimButton;
    }

    /// <summary>
    /// The reward line is chosen by rewardType, and for "award" by the targetType of the first
    /// entry in the awards dictionary's values. Any combination not matched below leaves the text
    /// from a previous call in place.
    /// </summary>
    public virtual void UpdatePrafab(ActorDailyTopupRewardDetailVO topupRewardDetailVO)
    {

        _topupRewardDetailVO = topupRewardDetailVO;

        _buyCountText.text = _topupRewardDetailVO.config.amount.ToString();

        if (_topupRewardDetailVO.config.reward.rewardType == "award")
        {
            List<Acquisition> awards = new List<Acquisition>(_topupRewardDetailVO.config.reward.awards.awards.Values);

            // Only rarities 1 to 4 have a card icon; any other rarity writes nothing.
            if (awards[0].targetType == 1)//佣兵
            {
                if (awards[0].rarity >= 1 && awards[0].rarity <= 4)
                {
                    _welfareText.text = StringUtils.fmt("<img src=arena_card_" + awards[0].rarity + " scale=0.8/>$<1> ", "x " + awards[0].amount);
                }
            }
            else if (awards[0].targetType == 8)//宝箱
            {
                _welfareText.text = StringUtils.fmt("<img src=shop_left_treasure_box scale=0.8/>$<1> ", string.Empty);
            }else if (awards[0].targetType == 2 || awards[0].targetType == 4)
            {
                // Target types 2 and 4 use a localized template with the resource's small icon and
                // a "+ amount" suffix instead of "x amount".
                _welfareText.text = APIGame.LOC_TEXT("SHOP_TEXT_65", awards[0].resource.tinyIcon, "+ " + awards[0].amount);
            }
        }
        else if (_topupRewardDetailVO.config.reward.rewardType == "chest")//宝箱
        {
            _welfareText.text = StringUtils.fmt("<img src=shop_left_treasure_box scale=0.8/>$<1> ", string.Empty);
        }else if (_topupRewardDetailVO.config.reward.rewardType == "random_card")   //无尽宝库
        {
            UpdateWelfTextMercenary(_topupRewardDetailVO.config.reward.cards.rarity);
        }
        
        UpdateClaimButton();
    }

    /// <summary>
    /// Runs two separate checks. The button is interactable only when the threshold is met and
    /// claimTime is 0. The claimed label replaces the button when the threshold is met and
    /// claimTime is above 0. With amount 30: 45 points and claimTime 0 gives an active button; 45
    /// points with a claim time shows the label; 20 points gives a greyed but visible button.
    /// </summary>
    private void UpdateClaimButton()
    {
        int curTopupNum = _viewModel.GetTopupPoints();
        Image buttonImage = _claimButton.GetComponent<Image>();
        if (_topupRewardDetailVO.config.amount <= curTopupNum && _topupRewardDetailVO.claimTime == 0)
        {
            _claimButton.interactable = true;
            UIUtils.UnGreyImage(buttonImage);
            _claimText.StyleType = UITextStyleType.CIRCLE_WHITE;
        }
        else
        {
            _claimButton.interactable = false;
            UIUtils.GreyImage(buttonImage);
            _claimText.StyleType = UITextStyleType.Font_SHOP_13;
        }

        if (_topupRewardDetailVO.config.amount <= curTopupNum && _topupRewardDetailVO.claimTime > 0)
        {
            _alreadyClaim.gameObject.SetActive(true);
            _claimButton.gameObject.SetActive(false);
        }
        else
        {
            _alreadyClaim.gameObject.SetActive(false);
            _claimButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Uses the same icon pattern as the award branch of UpdatePrafab, but takes the count from the
    /// cards entry. Rarities outside 1 to 4 leave the text untouched.
    /// </summary>
    private void UpdateWelfTextMercenary(int rarity)
    {
        if (rarity == 1)
        {
            _welfareText.text = StringUtils.fmt("<img src=arena_card_1 scale=0.8/>$<1> ", "x " + _topupRewardDetailVO.config.reward.cards.amount);
        }
        else if (rarity == 2)
        {
            _welfareText.text = StringUtils.fmt("<img src=arena_card_2 scale=0.8/>$<1> ", "x " + _topupRewardDetailVO.config.reward.cards.amount);
        }
        else if (rarity == 3)
        {
            _welfareText.text = StringUtils.fmt("<img src=arena_card_3 scale=0.8/>$<1> ", "x " + _topupRewardDetailVO.config.reward.cards.amount);
        }
        else if (rarity == 4)
        {
            _welfareText.text = StringUtils.fmt("<img src=arena_card_4 scale=0.8/>$<1> ", "x " + _topupRewardDetailVO.config.reward.cards.amount);
        }
    }

    private void OnClaimButton(GameObject obj)
    {
        if (OnClaimButtonClick != null)
        {
            OnClaimButtonClick(_topupRewardDetailVO);
        }
    }
}
