/*
 * Shows the details of a PvP challenge event and lets the player join it. RefreshData stores the
 * event VO, and OnEnter then fills the texts, the two prize panels and the join button from it.
 * The join button's state depends on the event's time and lock status, with a per-second countdown
 * while the event has not started. Joining checks the lock and the ticket cost, asks the view
 * model to join, and on success closes the dialog and notifies the login module.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ActivityChallengeDetailView : BigDialog
{

	public const string UI_RES_NAME = "ActivityChallengeDetailPanel";

	private UIButton _closeButton;
	private UIButton _joinButton;
	private UIText _titleText;
	private UIText _descriableText;
	private UIText _joinText;
	private UIText _bottomText;
	private UIText _startTime;
	private IconText _costText;
	private Image _lockImage;
	private GameObject _bottomObj;
	private UIText _topPrizeTextRight;
	private UIText _winsCountRight;
	private IconText _awardCountTextRight1;
	private IconText _awardCountTextRight2;
	private UIText _guaranteedPrizeText;
	private UIText _winsCountLeft;
	private IconText _awardCountTextLeft1;
	private IconText _awardCountTextLeft2;
	private ActivityChallengeViewModel _viewModel;
	private ActorPvpEventVO _actorPvpEventVO;

	public ActivityChallengeDetailView ()
	{
	}

	public override void Init ()
	{
		base.Init ();
		_viewModel = APIGame.viewModelManager.activityChallengeViewModel;
		viewParams.viewType = ViewType.MODAL_DIALOG_BIG;
		InitComponent ();
	}

	private void InitComponent ()
	{
		// The prefab's widget lists are read by fixed index, and the text indices are not in
		// on-screen order: cost is 3, bottom is 5 and start time is 6. The right panel holds the
		// top prize and the left panel the guaranteed prize.
		_closeButton = uiComponents.buttons [0] as UIButton;
		_joinButton = uiComponents.buttons [1] as UIButton;
		_titleText = uiComponents.texts [0] as UIText;
		_descriableText= uiComponents.texts [1] as UIText;
		_joinText = uiComponents.texts [2] as UIText;
		_joinText.text = APIGame.LOC_TEXT ("ACTIVITY_VIEW_008");
		_bottomText= uiComponents.texts [5] as UIText;
		_startTime= uiComponents.texts [6] as UIText;
		_costText= uiComponents.texts [3] as IconText;
		_costText.StyleType = UITextStyleType.YELLOWTEXT_SIZE_25;
		_lockImage = uiComponents.images [0];
		_bottomObj = uiComponents.objs [0];

		UIComponents right = uiComponents.objs [1].GetComponent<UIComponents> ();
		_topPrizeTextRight= right.texts [0] as UIText;
		_topPrizeTextRight.text = APIGame.LOC_TEXT ("ACTIVITY_VIEW_002");
		_winsCountRight= right.texts [1] as UIText;
		// The 6 is a placeholder that OnEnter replaces with the event's credit limit.
		_winsCountRight.text = APIGame.LOC_TEXT ("ACTIVITY_VIEW_007", 6);
		_awardCountTextRight1= right.texts [2] as IconText;
		_awardCountTextRight1.StyleType = UITextStyleType.GREEN_35;
		_awardCountTextRight2= right.texts [3] as IconText;
		_awardCountTextRight2.StyleType = UITextStyleType.GREEN_35;

		UIComponents left = uiComponents.objs [2].GetComponent<UIComponents> ();
		_guaranteedPrizeText= left.texts [0] as UIText;
		_guaranteedPrizeText.text = APIGame.LOC_TEXT ("ACTIVITY_VIEW_006");
		_winsCountLeft= left.texts [1] as UIText;
		_winsCountLeft.text = APIGame.LOC_TEXT ("ACTIVITY_VIEW_007", 0);
		_awardCountTextLeft1= left.texts [2] as IconText;
		_awardCountTextLeft1.StyleType = UITextStyleType.GREEN_35;
		_awardCountTextLeft2= left.texts [3] as IconText;
		_awardCountTextLeft2.StyleType = UITextStyleType.GREEN_35;
		
	}

	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get (_closeButton).onClick = Close;
		UIEventTrigger.Get (_joinButton).onClick = OnJoinButtonClick;
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_closeButton).onClick = null;
		UIEventTrigger.Get (_joinButton).onClick = null;
	}

    /// <summary>
    /// data is expected to be an ActorPvpEventVO, which OnEnter reads. A value of another type
    /// leaves the field null.
    /// </summary>
    public override void RefreshData(object data) {
        base.RefreshData(data);
        _actorPvpEventVO = data as ActorPvpEventVO;
    }

    public override void OnEnter() {
        base.OnEnter();
        _descriableText.text = _actorPvpEventVO.pvpEvent.hint;
        _titleText.text = _actorPvpEventVO.pvpEvent.name;
        _winsCountRight.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_007", _actorPvpEventVO.pvpEvent.creditLimit);
        UpdatePrize();
        UpdateCost();
    }

    /// <summary>
    /// The first chest is the guaranteed prize for 0 wins and the last chest is the top prize, so
    /// chests must not be empty. Gold is shown as the minimum of its range and is set only when the
    /// chest has a GOLD entry. $&lt;1&gt; in the format string takes the following argument.
    /// </summary>
    private void UpdatePrize() {
        Chest tmpOne = _actorPvpEventVO.pvpEvent.chests[0];
        RangeBean money;
        tmpOne.money.TryGetValue(GoodsType.GOLD, out money);
        if (money != null) {
            _awardCountTextLeft1.text = StringUtils.fmt("<img src=tiny_icon_gold scale=0.8/> +$<1>", money.min);
        }
        _awardCountTextLeft2.text = StringUtils.fmt("<img src=arena_card_0 scale=0.8/> x$<1>", tmpOne.totalMercenaryAmount);

        Chest tmpBig = _actorPvpEventVO.pvpEvent.chests[_actorPvpEventVO.pvpEvent.chests.Count-1];
        tmpBig.money.TryGetValue(GoodsType.GOLD, out money);
        if (money != null) {
            _awardCountTextRight1.text = StringUtils.fmt("<img src=tiny_icon_gold scale=0.8/> +$<1>", money.min);
        }
        _awardCountTextRight2.text = StringUtils.fmt("<img src=arena_card_0 scale=0.8/> x$<1>", tmpBig.totalMercenaryAmount);
    }

	/// <summary>
	/// The checks run in priority order: an ended event, then not yet started, then locked, then
	/// open. Only the open state leaves the join button enabled. Any running countdown tick is
	/// stopped first so that re-entering the view does not register the tick twice.
	/// </summary>
	private void UpdateCost ()
	{
		_joinButton.gameObject.SetActive (true);
		var btnImg = _joinButton.GetComponent<Image>();
		TickUtil.StopPerSecondTick (RefreshLaseTime);
		_startTime.gameObject.SetActive (false);
		if (TimeUtil.ServerMilliseconds > _actorPvpEventVO.endTime) {
			_startTime.gameObject.SetActive (true);
			_startTime.text = APIGame.LOC_TEXT ("ACTIVITY_VIEW_018");
			_bottomObj.SetActive (false);
			_joinButton.gameObject.SetActive (false);
		} else if (_actorPvpEventVO.timeStatus == -1) {
			_startTime.gameObject.SetActive (true);
			_startTime.text = APIGame.LOC_TEXT ("GUILD_CHEST_STARTS_IN") + TimeUtil.FormatCountdown (_actorPvpEventVO.beginTime - TimeUtil.ServerMilliseconds);
			TickUtil.TickPerSecond (RefreshLaseTime);
			_bottomObj.SetActive (false);
			_joinButton.gameObject.SetActive (false);
		} else if (!APIGame.viewModelManager.activityChallengeViewModel.CheckOpenCondition (_actorPvpEventVO.lockStatus)) {
			_bottomObj.SetActive (true);
			_bottomText.text = _actorPvpEventVO.pvpEvent.lockMessage;
			UIUtils.GreyImage (btnImg);
			_joinButton.interactable = false;
			_joinText.StyleType = UITextStyleType.GREY_25;
			_costText.StyleType = UITextStyleType.RED_25;
		} else {
			_bottomObj.SetActive (false);
			UIUtils.UnGreyImage (btnImg);
			_joinButton.interactable = true;
			_joinText.StyleType = UITextStyleType.YELLOW_25;
			_costText.StyleType = UITextStyleType.YELLOWTEXT_SIZE_25;
		}

		// The cost text is set in every state. When a free chance is available it shows the free
		// label, and otherwise it shows the ticket amount followed by the currency icon.
		if (_actorPvpEventVO.FreeChance ()) {
			_costText.text = APIGame.LOC_TEXT ("SHOP_TEXT_52");
		} else {
			_costText.gameObject.SetActive (true);
			_costText.text = StringUtils.fmt ("$<1> <img src=$<2> scale=0.8/>", _actorPvpEventVO.pvpEvent.ticketPrice.amount, _actorPvpEventVO.pvpEvent.ticketPrice.currency.resource.tinyIcon);
		}
	}

	/// <summary>
	/// The countdown is clamped at 0. On reaching 0, the tick stops and the view model reopens the
	/// challenge with false. The text is rewritten only while timeStatus is still -1.
	/// </summary>
	private void RefreshLaseTime ()
	{
		long lastTime = _actorPvpEventVO.beginTime - TimeUtil.ServerMilliseconds;
		if (lastTime <= 0) {
			lastTime = 0;
			TickUtil.StopPerSecondTick (RefreshLaseTime);
			APIGame.viewModelManager.activityChallengeViewModel.OpenActivityChallenge (false);
		}
		if (_actorPvpEventVO.timeStatus == -1) {
			_startTime.text = APIGame.LOC_TEXT ("GUILD_CHEST_STARTS_IN") + TimeUtil.FormatCountdown (lastTime);
		}
	}


	/// <summary>
	/// The lock is checked again because the click can arrive after the state shown has changed. A
	/// paid entry needs enough crystal, and if there is not enough, a tip window opens whose
	/// callback closes this dialog. On a successful join, the dialog closes and the returned event
	/// VO is dispatched to the login module.
	/// </summary>
	private void OnJoinButtonClick (GameObject obj)
	{
		if (!APIGame.viewModelManager.activityChallengeViewModel.CheckOpenCondition (_actorPvpEventVO.lockStatus)) {
			return;
		}

		bool isFreeChance = _actorPvpEventVO.FreeChance ();
		if (!isFreeChance) {
			bool isCrystalEnough = GameData.actor.CheckCrystal (_actorPvpEventVO.pvpEvent.ticketPrice.amount);
			if (!isCrystalEnough) {
				System.Action tmpCallBack = delegate {
					Close (null);
				};
				UIUtils.ShowCrystalNotEnoughTipWindow (_actorPvpEventVO.pvpEvent.ticketPrice.amount, tmpCallBack);
				return;
			}
		}
		
		_viewModel.JoinPvpEvent (_actorPvpEventVO, isFreeChance, delegate(ActorPvpEventVO actorPvpEventVO) {
			Close (null);
            APIGame.moduleManager.DispaterEventToModule("LoginModule", "ActivityClassicChallengeView_show", actorPvpEventVO);
		});
	}

}
