/*
 * Drives the full-screen guild window. It has a left column and four tab panels. The left column
 * shows the guild name, badge, member count and guild points, plus either a guild chest block or a
 * guild expedition block. The tab panels are donation requests, member list, guild info and chest
 * ranking, and all of them read one GuildViewModel. InitComponent builds every panel from indexed
 * UIComponents slots, and OpenView hides the panel shown before it shows the requested one.
 * RefreshData and OnEnter fill the left column from the view model's dashboards, and AddListener
 * and RemoveListener attach and detach click handlers, event handlers and a one-second reset
 * check. Chest, expedition and donation countdowns run on TickUtil per-second ticks that stop at
 * zero and ask the view model to refetch, and a donation made in a request cell calls back into
 * ActorExpChange to animate experience and guild points.
 */
using System;
using System.Collections.Generic;
using superFunction;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using System.Linq;
using Image = UnityEngine.UI.Image;
using Button = UnityEngine.UI.Button;
using Color = UnityEngine.Color;
using Slider = UnityEngine.UI.Slider;

public class GuildMainView : FullScreenWindowView
{
	public const string UI_RES_NAME = "GuildMainPanel";

	private const int defaultValue = -1;

	/// <summary>
	/// Season status codes read from actorSeason.season.status. CheckBossSeasonStatus treats any
	/// status other than these two as the reward case.
	/// </summary>
	private const int UnStart = 0;

	private const int Starting = 1;

	private const int End = 3;

	/// <summary>
	/// Runs once when the window is created. It does the base init, marks the window as a
	/// full-screen modal and wires every widget through InitComponent. It then registers two
	/// event-manager handlers, one for the header title and one for the application red dot.
	/// </summary>
	public override void Init()
	{
		base.Init();
		this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
		this.InitComponent();
		// The header title changes only when the view passed with the event is this window, so
		// other views reaching the top of the stack leave the header alone.
		APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, delegate (object stackTopView)
		{
			if ((stackTopView as BaseView) == this)
			{
				APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("MAIN_CITY_007", new object[0]));
			}
		});
		// InitComponent does not read _guildViewModel, so assigning it afterwards is enough. The
		// panel constructors fetch the same view model from APIGame themselves.
		this._guildViewModel = APIGame.viewModelManager.guildViewModel;
		// The left-column red dot follows pending applications only for members whose role passes
		// IsCanAddMember. For other roles this event leaves the dot as RefreshData last set it.
		// GetMemberRecord's result is dereferenced directly, so the current actor must be present
		// in the member records when the event fires.
		APIGame.eventManager.Register(EventNotifyType.GUILD_APPLICATION_CHANGE, delegate (object obj)
		{
			ActorGuildRecord memberRecord = this._guildViewModel.GetMemberRecord(GameData.actor.id);
			if (this._guildViewModel.IsCanAddMember(memberRecord.member.roleId))
			{
				this._redPointImage.gameObject.SetActive(this._guildViewModel.IsHaveApplication());
			}
		});
	}

	/// <summary>
	/// Every widget is fetched by position from UIComponents arrays (objs, buttons, images, texts,
	/// sliders), so these indexes must match the order set on the prefab. A shifted slot throws
	/// IndexOutOfRangeException, or yields null from an 'as UIButton' or 'as UIText' cast when the
	/// component type differs.
	/// </summary>
	private void InitComponent()
	{
		// objs 0 to 3 are the four tab panels and objs 4 is the left column. Each panel object is
		// handed to its GuildBaseView subclass, which pulls its own widgets from it.
		this._guildDonationUIComponents = this.uiComponents.objs[0].GetComponent<UIComponents>();
		this._guildMemberUIComponents = this.uiComponents.objs[1].GetComponent<UIComponents>();
		this._guildInfoUIComponents = this.uiComponents.objs[2].GetComponent<UIComponents>();
		this._guildChestUiComponents = this.uiComponents.objs[3].GetComponent<UIComponents>();
		this._guildLeftUIComponents = this.uiComponents.objs[4].GetComponent<UIComponents>();
		// Screen point the guild-point drop flies to in ActorExpChange.
		this._guildPointSecondPos = this.uiComponents.objs[9];
		this._guildDonationView = new GuildDonationView(this._guildDonationUIComponents);
		this._guildMemberView = new GuildMemberView(this._guildMemberUIComponents);
		this._guildInfoView = new GuildInfoView(this._guildInfoUIComponents);
		this._guildChestView = new GuildChestView(this._guildChestUiComponents);
		this._donationButton = (this._guildLeftUIComponents.buttons[0] as UIButton);
		this._memberButton = (this._guildLeftUIComponents.buttons[1] as UIButton);
		this._infoButton = (this._guildLeftUIComponents.buttons[3] as UIButton);
		this._guildRankButton = (this._guildLeftUIComponents.buttons[4] as UIButton);
		this._guildChestButton = (this._guildLeftUIComponents.buttons[5] as UIButton);
		this._guildChestButton.touchedScale = 1f;
		this._guildBadgeImage = this._guildLeftUIComponents.images[0];
		this._donationImage = this._guildLeftUIComponents.images[1];
		this._memberImage = this._guildLeftUIComponents.images[2];
		this._guildWarImage = this._guildLeftUIComponents.images[3];
		this._infoImage = this._guildLeftUIComponents.images[4];
		this._redPointImage = this._guildLeftUIComponents.images[5];
		// Each panel gets the tab image it shows and hides together with its own root in
		// GuildBaseView.Show and Hide. This binding has to happen before the first OpenView. The
		// chest panel is bound to the image held in _guildWarImage.
		this._guildDonationView.BindImage(this._donationImage.gameObject);
		this._guildMemberView.BindImage(this._memberImage.gameObject);
		this._guildInfoView.BindImage(this._infoImage.gameObject);
		this._guildChestView.BindImage(this._guildWarImage.gameObject);
		this._guildIdText = (this._guildLeftUIComponents.texts[0] as UIText);
		this._memberText = (this._guildLeftUIComponents.texts[1] as UIText);
		this._guildIdNum = (this._guildLeftUIComponents.texts[2] as UIText);
		this._memberIdNum = (this._guildLeftUIComponents.texts[3] as UIText);
		this._donationText = (this._guildLeftUIComponents.texts[4] as UIText);
		this._memberText2 = (this._guildLeftUIComponents.texts[5] as UIText);
		this._guildWarText = (this._guildLeftUIComponents.texts[6] as UIText);
		this._infoText = (this._guildLeftUIComponents.texts[7] as UIText);
		this._guildNameText = (this._guildLeftUIComponents.texts[8] as UIText);
		this._guildPointNumText = (this._guildLeftUIComponents.texts[9] as UIText);
		this._guildPointText = (this._guildLeftUIComponents.texts[10] as UIText);
		this._guildRankText = (this._guildLeftUIComponents.texts[11] as UIText);
		// The guild-point effect starts hidden and is replayed by PlayGuildPointEffect each time
		// the GUILDPOINT_ARRIVE_ANIMATOR SuperFunction event is raised on the APIGame object.
		this._guildPointEffect = this._guildLeftUIComponents.objs[0];
		this._guildPointEffect.SetActive(false);
		superFunction.SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "GUILDPOINT_ARRIVE_ANIMATOR", new SuperFunction.SuperFunctionCallBack0(this.PlayGuildPointEffect));
		// The expedition block has its own UIComponents. objs 0 to 2 are the not-started, running
		// and reward sub-panels, and CheckBossSeasonStatus keeps exactly one of them active.
		this._guildExpedition = this._guildLeftUIComponents.objs[1];
		UIComponents expeditionComponents = this._guildExpedition.GetComponent<UIComponents>();
		this._guildExpeditionStart = expeditionComponents.objs[0];
		this._guildExpeditionEnd = expeditionComponents.objs[1];
		this._guildExpeditionReward = expeditionComponents.objs[2];
		this._claimBtn = (expeditionComponents.buttons[0] as UIButton);
		this._startBtn = expeditionComponents.buttons[1];
		this._endBtn = expeditionComponents.buttons[2];
		this._rewardBtn = expeditionComponents.buttons[3];
		this._startInText = (expeditionComponents.texts[0] as UIText);
		this._startInTimeText = (expeditionComponents.texts[1] as UIText);
		this._endText = (expeditionComponents.texts[2] as UIText);
		this._endTimeText = (expeditionComponents.texts[3] as UIText);
		this._claimBtnText = (expeditionComponents.texts[4] as UIText);
		this._startInText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_021", new object[0]);
		this._endText.text = APIGame.LOC_TEXT("GUILD_CHEST_ENDS_IN", new object[0]);
		this._claimBtnText.text = APIGame.LOC_TEXT("BUTTON_015", new object[0]);
		this._bossImg = expeditionComponents.images[0];
		this._rewardImg = expeditionComponents.images[1];
		// The chest block likewise holds start, end and open layouts, which UpdateGuildChest
		// switches between.
		this._guildLeftChest = this._guildLeftUIComponents.objs[2];
		UIComponents chestComponents = this._guildLeftChest.GetComponent<UIComponents>();
		this._guildChestLevel = (chestComponents.texts[0] as UIText);
		this._guildChestClickOpen = (chestComponents.texts[1] as UIText);
		this._guildChestImageBtn = (chestComponents.buttons[0] as UIButton);
		this._guildChestBgBtn = (chestComponents.buttons[1] as UIButton);
		this._guildChestBgBtn.touchedScale = 1f;
		this._guildChestStartLayout = chestComponents.objs[0];
		this._guildChestStartLayout.GetComponent<UIComponents>().texts[0].text = APIGame.LOC_TEXT("GUILD_CHEST_STARTS_IN", new object[0]);
		this._guildChestStartTime = (this._guildChestStartLayout.GetComponent<UIComponents>().texts[1] as UIText);
		this._guildChestEndLayout = chestComponents.objs[1];
		this._guildChestEndLayout.GetComponent<UIComponents>().texts[0].text = APIGame.LOC_TEXT("GUILD_CHEST_ENDS_IN", new object[0]);
		this._guildChestEndTime = (this._guildChestEndLayout.GetComponent<UIComponents>().texts[1] as UIText);
		this._guildChestProgressText = (this._guildChestEndLayout.GetComponent<UIComponents>().texts[2] as UIText);
		// The slider starts at 0 of 1 so it reads empty until UpdateGuildChest sets the real
		// requirement and progress.
		this._guildChestSlider = this._guildChestEndLayout.GetComponent<UIComponents>().sliders[0];
		this._guildChestSlider.maxValue = 1f;
		this._guildChestSlider.value = 0f;
		this._guildChestOpenLayout = chestComponents.objs[2];
		this._guildRankText.text = APIGame.LOC_TEXT("RANK_LIST_012", new object[0]);
		this._guildPointText.text = APIGame.LOC_TEXT("GUILD_POINT_01", new object[0]);
		this._guildChestClickOpen.text = APIGame.LOC_TEXT("MINE_ARENA_019", new object[0]);
		this._guildIdText.text = APIGame.LOC_TEXT("GUILD_MAIN_GUILDID", new object[0]);
		// The member label is the same localized text as the member tab with a colon appended.
		this._memberText.text = string.Format("{0}:", APIGame.LOC_TEXT("GUILD_MAIN_MEMBER2", new object[0]));
		this._donationText.text = APIGame.LOC_TEXT("GUILD_MAIN_DONATION", new object[0]);
		this._memberText2.text = APIGame.LOC_TEXT("GUILD_MAIN_MEMBER2", new object[0]);
		this._guildWarText.text = APIGame.LOC_TEXT("GUILD_MAIN_GUILD_WAR", new object[0]);
		this._infoText.text = APIGame.LOC_TEXT("GUILD_MAIN_INFO", new object[0]);
	}

	/// <summary>
	/// Turning the effect off and then on restarts whatever plays on activation, so the effect
	/// replays even if it was still visible. The index from the SuperFunction callback is ignored.
	/// </summary>
	private void PlayGuildPointEffect(int _index)
	{
		this._guildPointEffect.SetActive(false);
		this._guildPointEffect.SetActive(true);
	}

	/// <summary>
	/// Fills the left column from guildDashboard and chooses between the expedition and chest
	/// blocks. The member count is shown against a fixed 50, so 37 members gives "37/50". The badge
	/// sprite is looked up by the guild's preference iconId in DataHelper.GetGuildIcons(), so that
	/// iconId must be a valid key there.
	/// </summary>
	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		this._memberIdNum.text = string.Format("{0}/50", this._guildViewModel.guildDashboard.actorGuild.guild.memberStatistic.count);
		this._guildIdNum.text = string.Format("#{0}", this._guildViewModel.guildDashboard.record.guild.id.ToString());
		this._guildNameText.text = this._guildViewModel.guildDashboard.record.guild.name;
		UIUtils.SetSprite(this._guildBadgeImage, DataHelper.GetGuildIcons()[this._guildViewModel.guildDashboard.actorGuild.guild.preference.iconId].icon, null);
		this._redPointImage.gameObject.SetActive(this._guildViewModel.IsHaveApplication());
		this._guildPointNumText.text = GameData.actor.guildPoints.ToString();
		// In the expedition case, CheckBossSeasonStatus picks the visible sub-panel. In the chest
		// case only the block's visibility changes, and its contents come from UpdateGuildChest.
		if (this._guildViewModel.IsShowExpeditionUI())
		{
			this._guildExpedition.SetActive(true);
			this._guildLeftChest.SetActive(false);
			this.CheckBossSeasonStatus();
		}
		else
		{
			this._guildExpedition.SetActive(false);
			this._guildLeftChest.SetActive(true);
		}
	}

	/// <summary>
	/// Starts the expedition countdown tick or rebuilds the chest block, then opens the donation
	/// tab. Because of that last step, entering the window always lands on donations whatever tab
	/// was open before.
	/// </summary>
	public override void OnEnter()
	{
		base.OnEnter();
		if (this._guildViewModel.IsShowExpeditionUI())
		{
			this.UpdateGuildExpedition();
		}
		else
		{
			this.UpdateGuildChest();
		}
		this.OpenView(this._guildDonationView);
	}

	/// <summary>
	/// Hides the previously shown panel, if there is one, then shows the requested panel and
	/// records it. Passing the panel that is already open hides and reshows it, which reruns its
	/// Show logic, for example rebuilding lists and rebinding buttons.
	/// </summary>
	public void OpenView(GuildBaseView view)
	{
		if (this._currentView != null)
		{
			this._currentView.Hide();
		}
		view.Show();
		this._currentView = view;
	}

	/// <summary>
	/// The setter only swaps the stored reference and does not hide or show anything. The next
	/// OpenView will hide whatever was assigned here.
	/// </summary>
	public GuildBaseView CurrentView
	{
		get
		{
			return this._currentView;
		}
		set
		{
			this._currentView = value;
		}
	}

	/// <summary>
	/// Also hides the guild setting view so it is not left open after the main guild window goes
	/// away.
	/// </summary>
	public override void Hide()
	{
		base.Hide();
		APIGame.viewManager.HideView<GuildSettingView>();
	}

	/// <summary>
	/// The three tab buttons share OnClickButton, which tells them apart by the clicked GameObject.
	/// Everything attached here is detached in RemoveListener, so a handler added here needs a
	/// matching removal there.
	/// </summary>
	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(this._donationButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickButton);
		UIEventTrigger.Get(this._memberButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickButton);
		UIEventTrigger.Get(this._infoButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickButton);
		UIEventTrigger.Get(this._guildRankButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickRankButton);
		UIEventTrigger.Get(this._guildChestButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickGuildChest);
		UIEventTrigger.Get(this._guildChestImageBtn).onClick = new UIEventTrigger.VoidDelegate(this.OnGuildChest);
		UIEventTrigger.Get(this._guildChestBgBtn).onClick = new UIEventTrigger.VoidDelegate(this.OnOpenGuildChest);
		UIEventTrigger.Get(this._claimBtn).onClick = new UIEventTrigger.VoidDelegate(this.OnClickClaim);
		UIEventTrigger.Get(this._endBtn).onClick = new UIEventTrigger.VoidDelegate(this.OnClickGuildExpedition);
		// A chest change reported by the view model rebuilds the chest block, and a chest opening
		// switches to the chest ranking tab.
		this._guildViewModel.UpdateGuildChest += new Action(this.UpdateGuildChest);
		this._guildViewModel.OnGuildChestOpend += new Action(this.OnGuildChestOpend);
		APIGame.eventManager.Register(EventNotifyType.GUILD_SAVE_PREFERENCE, delegate (object obj)
		{
			UIUtils.SetSprite(this._guildBadgeImage, DataHelper.GetGuildIcons()[this._guildViewModel.guildDashboard.actorGuild.guild.preference.iconId].icon, null);
		});
		APIGame.eventManager.Register(EventNotifyType.GUILD_CHANGE_NAME, new Action<object>(this.HandleNameEvent));
		APIGame.eventManager.Register(EventNotifyType.GUILD_MEMBER_EXPEL, delegate (object obj)
		{
			this._memberIdNum.text = string.Format("{0}/50", this._guildViewModel.guildDashboard.actorGuild.guild.memberStatistic.count);
		});
		APIGame.eventManager.Register(EventNotifyType.GUILD_POINT_CHANGE, delegate (object obj)
		{
			this.RefreshGuildPoint();
		});
		// Clearing the previous interval first means a repeated AddListener does not leave two
		// one-second checks running.
		Utils.ClearInterval(this._countdownTimerId);
		this._countdownTimerId = Utils.SetInterval(new Action(this.OnCountdownHandler), 1f);
	}

	/// <summary>
	/// Runs every second while listeners are attached. Once the daily donation reset time has
	/// passed, it moves the stored reset time one day past the current server time, so the
	/// following ticks do not reload again, and then reopens the guild data. For example, a reset
	/// time of 1,000 ms with server time 1,500 ms becomes 1,500 + 86,400,000 ms.
	/// </summary>
	private void OnCountdownHandler()
	{
		if (this._guildViewModel.guildDashboard.record.dailyDonationResetTime < TimeUtil.ServerMilliseconds)
		{
			this._guildViewModel.guildDashboard.record.dailyDonationResetTime = TimeUtil.ServerMilliseconds + (long)TimeSpan.FromDays(1.0).TotalMilliseconds;
			this._guildViewModel.OpenGuild(false);
		}
	}

	/// <summary>
	/// Reads the new name from actorGuild.guild, whereas RefreshData reads the name from
	/// record.guild.
	/// </summary>
	private void HandleNameEvent(object obj)
	{
		this._guildNameText.text = this._guildViewModel.guildDashboard.actorGuild.guild.name;
	}

	/// <summary>
	/// Mirrors AddListener. It clears the click handlers, removes the view-model actions and event
	/// handlers, stops the reset-check interval and stops the expedition countdown tick. The -=
	/// lines build new delegate instances, but C# delegates with the same target and method compare
	/// equal, so the ones added in AddListener are removed.
	/// </summary>
	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(this._donationButton).onClick = null;
		UIEventTrigger.Get(this._memberButton).onClick = null;
		UIEventTrigger.Get(this._infoButton).onClick = null;
		UIEventTrigger.Get(this._guildRankButton).onClick = null;
		UIEventTrigger.Get(this._guildChestButton).onClick = null;
		UIEventTrigger.Get(this._guildChestImageBtn).onClick = null;
		UIEventTrigger.Get(this._guildChestBgBtn).onClick = null;
		UIEventTrigger.Get(this._claimBtn).onClick = null;
		UIEventTrigger.Get(this._endBtn).onClick = null;
		this._guildViewModel.OnGuildChestOpend -= new Action(this.OnGuildChestOpend);
		this._guildViewModel.UpdateGuildChest -= new Action(this.UpdateGuildChest);
		APIGame.eventManager.UnRegister(EventNotifyType.GUILD_SAVE_PREFERENCE);
		APIGame.eventManager.UnRegister(EventNotifyType.GUILD_CHANGE_NAME, new Action<object>(this.HandleNameEvent));
		APIGame.eventManager.UnRegister(EventNotifyType.GUILD_MEMBER_EXPEL);
		APIGame.eventManager.UnRegister(EventNotifyType.GUILD_POINT_CHANGE);
		Utils.ClearInterval(this._countdownTimerId);
		TickUtil.StopPerSecondTick(new Action(this.RefreshGuildExpeditionCountDown));
	}

	/// <summary>
	/// Stores the current boss end time in oldbossOverTime before choosing a sub-panel.
	/// RefreshGuildExpeditionCountDown compares against that value every second and refetches the
	/// dashboard once the view model reports a different end time. Status 0 shows the start
	/// countdown, 1 shows the running boss, and every other value shows the reward panel.
	/// </summary>
	private void CheckBossSeasonStatus()
	{
		this.oldbossOverTime = this._guildViewModel.GetBossOverTime();
		if (this._guildViewModel.actorGuildExpeditionDashboard.actorSeason.season.status == UnStart)
		{
			this.ShowGuildExpeditionUnstartUI();
		}
		else if (this._guildViewModel.actorGuildExpeditionDashboard.actorSeason.season.status == Starting)
		{
			this.ShowGuildExpeditionStartingUI();
		}
		else
		{
			this.ShowGuildExpeditionRewardUI();
		}
	}

	/// <summary>
	/// Writes the start countdown once. The per-second tick started by UpdateGuildExpedition keeps
	/// it moving afterwards.
	/// </summary>
	private void ShowGuildExpeditionUnstartUI()
	{
		this._startInTimeText.text = TimeUtil.FormatDdHhmmss(this._guildViewModel.actorGuildExpeditionDashboard.actorSeason.season.season.beginTime - TimeUtil.ServerMilliseconds);
		this._guildExpeditionStart.gameObject.SetActive(true);
		this._guildExpeditionEnd.gameObject.SetActive(false);
		this._guildExpeditionReward.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the time left until the current boss ends, and the boss icon taken from the resource
	/// code the view model reports.
	/// </summary>
	private void ShowGuildExpeditionStartingUI()
	{
		this._endTimeText.text = TimeUtil.FormatDdHhmmss(this._guildViewModel.GetBossOverTime() - TimeUtil.ServerMilliseconds);
		Resource bossResource = DataHelper.GetResource(this._guildViewModel.GetCurBossResCode());
		UIUtils.SetSprite(this._bossImg, bossResource.tinyIcon, null);
		this._guildExpeditionStart.gameObject.SetActive(false);
		this._guildExpeditionEnd.gameObject.SetActive(true);
		this._guildExpeditionReward.gameObject.SetActive(false);
	}

	/// <summary>
	/// The claim button is grey unless the actor's season record exists and has status 2. This
	/// check reads actorSeason.status, while the panel choice reads actorSeason.season.status. The
	/// reward icon comes from the current boss reward's resource code.
	/// </summary>
	private void ShowGuildExpeditionRewardUI()
	{
		if (this._guildViewModel.actorGuildExpeditionDashboard.actorSeason != null && this._guildViewModel.actorGuildExpeditionDashboard.actorSeason.status == 2)
		{
			UIUtils.SetButtonGray(this._claimBtn, false);
		}
		else
		{
			UIUtils.SetButtonGray(this._claimBtn, true);
		}
		BossReward bossReward = this._guildViewModel.GetCurBossReward();
		Resource rewardResource = DataHelper.GetResource(bossReward.resourceCode);
		UIUtils.SetSprite(this._rewardImg, rewardResource.icon, null);
		this._guildExpeditionStart.gameObject.SetActive(false);
		this._guildExpeditionEnd.gameObject.SetActive(false);
		this._guildExpeditionReward.gameObject.SetActive(true);
	}

	/// <summary>
	/// Once the server accepts the claim, it decides again whether the expedition block is still
	/// shown. The expedition branch reruns both the panel choice and the countdown start, and the
	/// chest branch rebuilds the chest block. In both cases the main city view's guild red point is
	/// updated afterwards.
	/// </summary>
	private void OnClickClaim(GameObject go)
	{
		this._guildViewModel.ReceiveGuildExpeditionAward(delegate
		{
			if (this._guildViewModel.IsShowExpeditionUI())
			{
				this._guildExpedition.SetActive(true);
				this._guildLeftChest.SetActive(false);
				this.CheckBossSeasonStatus();
				this.UpdateGuildExpedition();
			}
			else
			{
				this._guildExpedition.SetActive(false);
				this._guildLeftChest.SetActive(true);
				this.UpdateGuildChest();
			}
			APIGame.viewManager.GetView<MainCityView>().UpdateGuildRedPointFromExpedition();
		});
	}

	/// <summary>
	/// Bound to the running-boss button. When the view model says the expedition is not open for
	/// this member, a short toast appears instead of the expedition view.
	/// </summary>
	private void OnClickGuildExpedition(GameObject go)
	{
		if (!this._guildViewModel.IsOpenExpeditionFromHalfwayJoin())
		{
			Toast.Show(APIGame.LOC_TEXT("GUILD_EXPEDITION_025", new object[0]), 0.5f, UITextStyleType.TEXT_41);
			return;
		}
		this._guildViewModel.OpenGuildExpedition(null);
	}

	/// <summary>
	/// Shared by the three tab buttons. A click coming from any other object changes nothing.
	/// </summary>
	private void OnClickButton(GameObject obj)
	{
		if (obj == this._donationButton.gameObject)
		{
			this.OpenView(this._guildDonationView);
		}
		else if (obj == this._memberButton.gameObject)
		{
			this.OpenView(this._guildMemberView);
		}
		else if (obj == this._infoButton.gameObject)
		{
			this.OpenView(this._guildInfoView);
		}
	}

	private void OnClickRankButton(GameObject obj)
	{
		APIGame.viewModelManager.rankListViewModel.OpenGuildRankList();
	}

	/// <summary>
	/// Requests chest details first and switches to the chest tab only inside the callback, so the
	/// tab opens after the request completes rather than immediately.
	/// </summary>
	private void OnClickGuildChest(GameObject obj)
	{
		this._guildViewModel.GetGuildChestDetail(delegate
		{
			this.OpenView(this._guildChestView);
		});
	}

	/// <summary>
	/// Public way to repeat the chest-button flow. Passing null is fine because OnClickGuildChest
	/// never reads its argument.
	/// </summary>
	public void OnRefreshGuildChest()
	{
		this.OnClickGuildChest(null);
	}

	/// <summary>
	/// Clicking the chest image opens the chest when the actor's chest record has status 1 and a
	/// chest code, passing the guild id and the chest's start time. Any other state shows the chest
	/// information through the view model instead.
	/// </summary>
	private void OnGuildChest(GameObject obj)
	{
		int guildId = this._guildViewModel.guildDashboard.actorGuild.guild.id;
		ActorGuildChestVO actorGuildChestVO = this._guildViewModel.GetActorGuildChestVo();
		if (actorGuildChestVO != null && actorGuildChestVO.status == 1 && actorGuildChestVO.chestCode != null)
		{
			this._guildViewModel.OpenGuildChest(guildId, actorGuildChestVO.guildChest.startTime, null);
		}
		else
		{
			this._guildViewModel.ShowGuildChest();
		}
	}

	/// <summary>
	/// The background button acts only in the openable case, which is also the only case where
	/// UpdateGuildChest makes it visible.
	/// </summary>
	private void OnOpenGuildChest(GameObject obj)
	{
		int guildId = this._guildViewModel.guildDashboard.actorGuild.guild.id;
		ActorGuildChestVO actorGuildChestVO = this._guildViewModel.GetActorGuildChestVo();
		if (actorGuildChestVO != null && actorGuildChestVO.status == 1 && actorGuildChestVO.chestCode != null)
		{
			this._guildViewModel.OpenGuildChest(guildId, actorGuildChestVO.guildChest.startTime, null);
		}
	}

	private void OnGuildChestOpend()
	{
		this.OpenView(this._guildChestView);
	}

	/// <summary>
	/// Updates the label at once only when the actual points dropped below the number shown. For
	/// example, shown 120 and actual 100 sets "100" now, while actual 150 leaves "120" for
	/// GoldAndDiamondAnimation to count up after the drop animation.
	/// </summary>
	private void RefreshGuildPoint()
	{
		if (GameData.actor.guildPoints - Utils.CheckInt<string>(this._guildPointNumText.text) < 0)
		{
			this._guildPointNumText.text = GameData.actor.guildPoints.ToString();
		}
	}

	/// <summary>
	/// Plays the reward feedback for one donated card. The card rarity selects a DonationCardConfig
	/// that gives the experience and the guild-point credit. Two PRODUCT_DROP notifications are
	/// sent from the donate button's position, and two delayed steps then update the header
	/// experience and the guild-point counter.
	/// </summary>
	public void ActorExpChange(int mercenaryId, Vector3 startPosition)
	{
		DonationCardConfig donationCardConfig = DataHelper.GetDonationCardConfig(DataHelper.GetMercenary(mercenaryId).rarity);
		int addExp = donationCardConfig.exp;
		int creditReward = donationCardConfig.creditReward;
		// Star count passed along with the experience change; see GetExpStarNum for how it is
		// derived.
		double starNum = this.GetExpStarNum(addExp);
		ItemRewardCustomVo expReward = new ItemRewardCustomVo
		{
			itemRewardCustomType = ItemRewardCustomType.exp,
			amount = addExp
		};
		// The experience drop flies from the donate button to the header's gold object.
		GamePruduct expProduct = new GamePruduct
		{
			startGO = startPosition,
			endGO = APIGame.viewManager.GetView<HeaderView>().GetGoldGameObject().transform.position,
			data = new List<ItemRewardCustomVo>
			{
				expReward
			}
		};
		GameData.actor.Notify("PRODUCT_DROP", expProduct);
		// The experience change is dispatched 0.8 s later so the drop animation has time to
		// travel. The payload is the gained experience followed by its star count.
		Sequence sequence = DOTween.Sequence();
		sequence.InsertCallback(0.8f, delegate
		{
			APIGame.eventManager.Dispatcher(EventNotifyType.HERO_DETAIL_ACTOR_EXP_CHANGE, new object[]
			{
				addExp,
				starNum
			});
		});
		ItemRewardCustomVo guildPointReward = new ItemRewardCustomVo
		{
			itemRewardCustomType = ItemRewardCustomType.guildPoint,
			amount = creditReward
		};
		// The guild-point drop flies to the point set in InitComponent from objs 9.
		GamePruduct guildPointProduct = new GamePruduct
		{
			startGO = startPosition,
			endGO = this._guildPointSecondPos.gameObject.transform.position,
			data = new List<ItemRewardCustomVo>
			{
				guildPointReward
			}
		};
		GameData.actor.Notify("PRODUCT_DROP", guildPointProduct);
		// The counter tween starts 1.2 s after the drops, so the number moves once the guild-point
		// drop has arrived.
		Utils.SetTimeout(new Action(this.GoldAndDiamondAnimation), 1.2f, true);
	}

	/// <summary>
	/// Tweens the guild-point label from the number it currently shows to
	/// GameData.actor.guildPoints over 0.5 s. The getter always returns the starting value, and
	/// DOTween drives the text only through the setter. For example, a label showing 120 with 150
	/// actual counts up through the intermediate integers to 150.
	/// </summary>
	public void GoldAndDiamondAnimation()
	{
		int beginGold = Utils.CheckInt<string>(this._guildPointNumText.text);
		DOTween.To(new DOGetter<int>(() => beginGold), new DOSetter<int>(delegate (int x)
		{
			this._guildPointNumText.text = x.ToString();
		}), GameData.actor.guildPoints, 0.5f);
	}

	/// <summary>
	/// Adds 3 to the floor of the base-10 logarithm of the experience. For example, 250 gives
	/// floor(2.398) + 3 = 5, and 1,000 gives 3 + 3 = 6. Math.Log10 of 0 is negative infinity, so
	/// zero experience yields negative infinity.
	/// </summary>
	private double GetExpStarNum(double exp)
	{
		double log = Math.Log10(exp);
		return Math.Floor(log) + 3.0;
	}

	/// <summary>
	/// Rebuilds the chest block in one of three states. An openable chest (status 1 with a chest
	/// code) shows the open layout. A running chest shows an end countdown with progress. A chest
	/// scheduled for the week shows a start countdown with zero progress. It finally restarts or
	/// stops the per-second chest countdown to match.
	/// </summary>
	private void UpdateGuildChest()
	{
		// The countdown target and level start at zero, and only the running and scheduled
		// branches set them.
		this._guildChestCountDown = 0L;
		int chestLevel = 0;
		ActorGuildChestVO actorGuildChestVO = this._guildViewModel.GetActorGuildChestVo();
		if (actorGuildChestVO != null && actorGuildChestVO.status == 1 && actorGuildChestVO.chestCode != null)
		{
			this._guildChestStartLayout.gameObject.SetActive(false);
			this._guildChestEndLayout.gameObject.SetActive(false);
			this._guildChestBgBtn.gameObject.SetActive(true);
			this._guildChestOpenLayout.SetActive(true);
			// The level is always shown out of 10, for example "7/10".
			this._guildChestLevel.text = actorGuildChestVO.guildChest.chestLevel + "/10";
		}
		else
		{
			// Both layouts are turned on first. The branches below then narrow this to one, and if
			// neither a running nor a scheduled chest exists, both stay visible.
			this._guildChestStartLayout.gameObject.SetActive(true);
			this._guildChestEndLayout.gameObject.SetActive(true);
			this._guildChestBgBtn.gameObject.SetActive(false);
			this._guildChestOpenLayout.SetActive(false);
			if (this._guildViewModel.CurrentStartChest() != null)
			{
				this._guildChestStartLayout.gameObject.SetActive(false);
				this._guildChestEndLayout.gameObject.SetActive(true);
				GuildChestRecordVO currentChest = this._guildViewModel.CurrentStartChest();
				this._guildChestCountDown = currentChest.endTime;
				chestLevel = currentChest.chestLevel;
				// Progress is measured against the requirement of the next level's chest. For
				// example, level 4 with 340 progress and a level-5 requirement of 500 shows
				// "340/500". At level 10 the bar is drawn full at that next requirement, so
				// GuildChestByLevel(11) must return a chest too.
				GuildChest nextChest = this._guildViewModel.GuildChestByLevel(currentChest.chestLevel + 1);
				this._guildChestProgressText.text = currentChest.progress + "/" + nextChest.requirement;
				this._guildChestSlider.maxValue = (float)nextChest.requirement;
				this._guildChestSlider.value = (float)currentChest.progress;
				if (currentChest.chestLevel == 10)
				{
					this._guildChestProgressText.text = nextChest.requirement + "/" + nextChest.requirement;
					this._guildChestSlider.maxValue = (float)nextChest.requirement;
					this._guildChestSlider.value = (float)nextChest.requirement;
				}
			}
			else if (this._guildViewModel.WeekChestRecordVo() != null)
			{
				this._guildChestStartLayout.gameObject.SetActive(true);
				this._guildChestEndLayout.gameObject.SetActive(false);
				GuildChestRecordVO weekChest = this._guildViewModel.WeekChestRecordVo();
				// Counts down to the chest's start time and shows 0 out of the level-1
				// requirement.
				this._guildChestCountDown = weekChest.startTime;
				GuildChest firstChest = this._guildViewModel.GuildChestByLevel(1);
				this._guildChestProgressText.text = 0 + "/" + firstChest.requirement;
				this._guildChestSlider.maxValue = (float)firstChest.requirement;
				this._guildChestSlider.value = 0f;
			}
			// This label and the alpha below run only outside the openable case. A level of 0
			// draws the chest image at half opacity.
			this._guildChestLevel.text = chestLevel + "/10";
			// Color is a struct, so the copy is edited and then assigned back for the new alpha to
			// take effect.
			Color color = this._guildChestImageBtn.GetComponent<Image>().color;
			if (chestLevel == 0)
			{
				color.a = 0.5f;
				this._guildChestImageBtn.GetComponent<Image>().color = color;
			}
			else
			{
				color.a = 1f;
				this._guildChestImageBtn.GetComponent<Image>().color = color;
			}
			// Stopping before starting ties the tick to the newest target. When there is no target
			// the tick is only stopped.
			if (this._guildChestCountDown > 0L)
			{
				TickUtil.StopPerSecondTick(new Action(this.RefreshGuildChestCountDown));
				TickUtil.TickPerSecond(new Action(this.RefreshGuildChestCountDown));
			}
			else
			{
				TickUtil.StopPerSecondTick(new Action(this.RefreshGuildChestCountDown));
			}
		}
	}

	/// <summary>
	/// Subtracts the server time from the stored target timestamp each second. At or below zero it
	/// clamps to 0, stops its own tick and requests fresh chest details. The text goes to the
	/// end-time label while a chest runs, or to the start-time label while one is only scheduled.
	/// With neither, no label changes.
	/// </summary>
	private void RefreshGuildChestCountDown()
	{
		long countDown = this._guildChestCountDown - TimeUtil.ServerMilliseconds;
		if (countDown <= 0L)
		{
			countDown = 0L;
			TickUtil.StopPerSecondTick(new Action(this.RefreshGuildChestCountDown));
			this._guildViewModel.GetGuildChestDetail(null);
		}
		if (this._guildViewModel.CurrentStartChest() != null)
		{
			this._guildChestEndTime.text = APIGame.LOC_TEXT(TimeUtil.FormatCountdown(countDown), new object[0]);
		}
		else if (this._guildViewModel.WeekChestRecordVo() != null)
		{
			this._guildChestStartTime.text = APIGame.LOC_TEXT(TimeUtil.FormatCountdown(countDown), new object[0]);
		}
	}

	/// <summary>
	/// Starts the per-second expedition countdown only for status 0 or 1. The reward state needs no
	/// countdown.
	/// </summary>
	private void UpdateGuildExpedition()
	{
		if (this._guildViewModel.actorGuildExpeditionDashboard.actorSeason.season.status == UnStart || this._guildViewModel.actorGuildExpeditionDashboard.actorSeason.season.status == Starting)
		{
			TickUtil.TickPerSecond(new Action(this.RefreshGuildExpeditionCountDown));
		}
	}

	/// <summary>
	/// Runs only while the main guild view exists and is active and enabled. It counts down to the
	/// season start (status 0) or the boss end (status 1), writing to the matching label. For any
	/// other status the time stays 0 and the default target is _startInText, which sends it into
	/// the refetch branch.
	/// </summary>
	private void RefreshGuildExpeditionCountDown()
	{
		if (APIGame.viewManager.GetView<GuildMainView>() != null && APIGame.viewManager.GetView<GuildMainView>().isActiveAndEnabled)
		{
			long countDown = 0L;
			UIText countDownText = this._startInText;
			if (this._guildViewModel.actorGuildExpeditionDashboard.actorSeason.season.status == UnStart)
			{
				countDown = this._guildViewModel.actorGuildExpeditionDashboard.actorSeason.season.season.beginTime - TimeUtil.ServerMilliseconds;
				countDownText = this._startInTimeText;
			}
			else if (this._guildViewModel.actorGuildExpeditionDashboard.actorSeason.season.status == Starting)
			{
				countDown = this._guildViewModel.GetBossOverTime() - TimeUtil.ServerMilliseconds;
				countDownText = this._endTimeText;
			}
			// Integer division makes anything under a full second count as expired. For example,
			// 999 ms left gives 999 / 1000 = 0 and triggers the refetch. A changed boss end time
			// also triggers it. The tick stops and, once the dashboard returns, the countdown and
			// sub-panel are chosen again.
			if (countDown / 1000L <= 0L || this.oldbossOverTime != this._guildViewModel.GetBossOverTime())
			{
				countDown = 0L;
				TickUtil.StopPerSecondTick(new Action(this.RefreshGuildExpeditionCountDown));
				this._guildViewModel.GetGuildExpeditionDashboard(delegate
				{
					this.UpdateGuildExpedition();
					this.CheckBossSeasonStatus();
				});
			}
			// The label is written and made visible even on the tick that starts the refetch,
			// showing zero time in that case.
			countDownText.text = APIGame.LOC_TEXT(TimeUtil.FormatDdHhmmss(countDown), new object[0]);
			countDownText.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// One panel per tab, created in InitComponent and swapped by OpenView.
	/// </summary>
	private GuildChestView _guildChestView;

	private GuildDonationView _guildDonationView;

	private GuildMemberView _guildMemberView;

	private GuildInfoView _guildInfoView;

	private UIComponents _guildDonationUIComponents;

	private UIComponents _guildMemberUIComponents;

	private UIComponents _guildInfoUIComponents;

	private UIComponents _guildLeftUIComponents;

	private UIComponents _guildChestUiComponents;

	private UIButton _donationButton;

	private UIButton _memberButton;

	private UIButton _infoButton;

	private UIButton _guildRankButton;

	private UIButton _guildChestButton;

	private Image _guildBadgeImage;

	private Image _donationImage;

	private Image _memberImage;

	private Image _guildWarImage;

	private Image _infoImage;

	private Image _redPointImage;

	/// <summary>
	/// Panel currently shown. It is null until the first OpenView.
	/// </summary>
	private GuildBaseView _currentView;

	private UIText _guildIdText;

	private UIText _memberText;

	private UIText _guildIdNum;

	private UIText _memberIdNum;

	private UIText _donationText;

	private UIText _memberText2;

	private UIText _guildWarText;

	private UIText _infoText;

	private UIText _guildNameText;

	private UIText _guildPointText;

	private UIText _guildPointNumText;

	private UIText _guildRankText;

	private GuildViewModel _guildViewModel;

	private GameObject _guildPointSecondPos;

	private GameObject _guildPointEffect;

	private GameObject _guildLeftChest;

	private GameObject _guildChestStartLayout;

	private GameObject _guildChestEndLayout;

	private GameObject _guildChestOpenLayout;

	private UIText _guildChestLevel;

	private UIText _guildChestStartTime;

	private UIText _guildChestEndTime;

	private UIText _guildChestProgressText;

	private UIText _guildChestClickOpen;

	private UIButton _guildChestImageBtn;

	private UIButton _guildChestBgBtn;

	private Slider _guildChestSlider;

	/// <summary>
	/// Id of the one-second reset-check interval from AddListener. It is cleared in RemoveListener
	/// and before each new interval is set.
	/// </summary>
	private long _countdownTimerId;

	private GameObject _guildExpedition;

	private GameObject _guildExpeditionStart;

	private GameObject _guildExpeditionEnd;

	private GameObject _guildExpeditionReward;

	private UIButton _claimBtn;

	private Button _startBtn;

	private Button _endBtn;

	private Button _rewardBtn;

	private UIText _startInText;

	private UIText _startInTimeText;

	private UIText _endText;

	private UIText _endTimeText;

	private UIText _claimBtnText;

	private Image _bossImg;

	private Image _rewardImg;

	/// <summary>
	/// Absolute server time in milliseconds the chest countdown aims at: a running chest's endTime
	/// or a scheduled chest's startTime. It is 0 when neither exists.
	/// </summary>
	private long _guildChestCountDown;

	/// <summary>
	/// Boss end time captured by CheckBossSeasonStatus. A different value from the view model
	/// during the countdown means the boss changed.
	/// </summary>
	private long oldbossOverTime;

	/// <summary>
	/// Base of the four tab panels. It keeps the panel root and the tab image given to BindImage
	/// and shows or hides both together. Subclasses extend Show and Hide to load their data and
	/// attach or detach their own handlers.
	/// </summary>
	public abstract class GuildBaseView
	{
		public GuildBaseView(UIComponents uiComponents)
		{
			this.uiComponents = uiComponents;
		}

		/// <summary>
		/// Must be called before Show or Hide, which both dereference bindButton.
		/// </summary>
		public virtual void BindImage(GameObject button)
		{
			bindButton = button;
		}

		public virtual void Show()
		{
			uiComponents.gameObject.SetActive(true);
			bindButton.gameObject.SetActive(true);
		}

		public virtual void Hide()
		{
			uiComponents.gameObject.SetActive(false);
			bindButton.gameObject.SetActive(false);
		}

		protected UIComponents uiComponents;

		protected GameObject bindButton;
	}

    /// <summary>
    /// Donation tab. It lists other members' open card requests newest first in a TableView fed by
    /// this class. It also shows the actor's own request state: epic request available, normal
    /// request available, own request in progress, or cooldown until the next request. Each state
    /// has its own per-second countdown that refreshes the dashboard when it reaches zero.
    /// </summary>
    public class GuildDonationView : GuildBaseView, ITableViewDataSource
    {
        /// <summary>
        /// InitComponent must run before the cell template is created, because it is what assigns
        /// _guildDonationItemObj.
        /// </summary>
        public GuildDonationView(UIComponents uiComponents) : base(uiComponents)
        {
            _uiComponents = uiComponents;
            InitComponent();
            // The item object in the panel becomes the cell template. A GuildDonationCell is added
            // to it, it is parented under the panel and hidden, and the visible rows are clones
            // made in GetCellForRowInTableView.
            _tableViewCell = _guildDonationItemObj.AddComponent<GuildDonationCell>();
            _tableViewCell.transform.SetParent(uiComponents.transform);
            _tableViewCell.gameObject.SetActive(false);
            _viewModel = APIGame.viewModelManager.guildViewModel;
        }

        private void InitComponent()
        {
            // This line reads _uiComponents while the following lines read the base field
            // uiComponents; both point to the object passed to the constructor.
            this._canRequst = this._uiComponents.objs[0];
            this._requestHero = this.uiComponents.objs[1];
            this._guildDonationItemObj = this.uiComponents.objs[2];
            this._bubbleTips = this.uiComponents.objs[3];
            this._bubbleTipsUIComponents = this._bubbleTips.GetComponent<UIComponents>();
            this._donationHeroItem = this.uiComponents.objs[4].GetComponent<UIComponents>();
            this._requestEpic = this.uiComponents.objs[5];
            this._scrollRect = this.uiComponents.scrollRects[0];
            // The TableView is added to the scroll rect's object and gets its rows from this class
            // as its ITableViewDataSource.
            this._tableView = this._scrollRect.gameObject.AddComponent<TableView>();
            this._requestButton = (this.uiComponents.buttons[0] as UIButton);
            this._historyButton = (this.uiComponents.buttons[1] as UIButton);
            this._infoButton = (this.uiComponents.buttons[2] as UIButton);
            this._requestEpicButton = (this.uiComponents.buttons[3] as UIButton);
            this._requestText = (this.uiComponents.texts[0] as UIText);
            this._nextTimeText = (this.uiComponents.texts[1] as UIText);
            this._myText = (this.uiComponents.texts[2] as UIText);
            this._historyText = (this.uiComponents.texts[3] as UIText);
            this._progressNumText = (this.uiComponents.texts[4] as UIText);
            this._nextTimeText2 = (this.uiComponents.texts[5] as UIText);
            this._noRequestText = (this.uiComponents.texts[6] as UIText);
            this._requestEpicText = (this.uiComponents.texts[7] as UIText);
            this._requestEpicTime = (this.uiComponents.texts[8] as UIText);
            this._requestCardProgress = this.uiComponents.sliders[0];
            // Registered once per panel here rather than in Show, so a successful card request
            // refreshes the list even while the tab is hidden.
            APIGame.eventManager.Register(EventNotifyType.GUILD_REQUEST_CARD_SUCESS, delegate (object obj)
            {
                this.Refresh();
            });


            this._requestText.text = APIGame.LOC_TEXT("GUILD_MAIN_REQUEST_CARD", new object[0]);
            this._requestEpicText.text = APIGame.LOC_TEXT("GUILD_MAIN_REQUEST_CARD", new object[0]);
            this._myText.text = APIGame.LOC_TEXT("GUILD_MAIN_MY_REQUEST", new object[0]);
            this._historyText.text = APIGame.LOC_TEXT("ARENA_TEXT_30", new object[0]);
            this._noRequestText.text = APIGame.LOC_TEXT("GUILD_NO_CARD_REQUEST", new object[0]);
            this._redPoint = this.uiComponents.images[0];
        }

        /// <summary>
        /// Rebuilds the request list, resets the scroll to the top, picks the request-state layout
        /// and attaches the buttons and the membership handler that Hide detaches.
        /// </summary>
        public override void Show()
        {
            base.Show();
            this._actorGuildMercnaRecords.Clear();
            if (this._viewModel.guildDashboard.actorGuild.donationRequests != null)
            {
                List<ActorGuildDonationRequest> list = APIGame.viewModelManager.guildViewModel.guildDashboard.actorGuild.donationRequests.Values.ToList<ActorGuildDonationRequest>();
                // Negating CompareTo sorts by request time descending. For example, times 100, 300
                // and 200 come out as 300, 200, 100.
                list.Sort((ActorGuildDonationRequest x, ActorGuildDonationRequest y) => -x.requestTime.CompareTo(y.requestTime));
                for (int i = 0; i < list.Count; i++)
                {
                    ActorGuildDonationRequest actorGuildDonationRequest = list[i];
                    // The actor's own request and requests already filled (received equal to
                    // requested) are left out.
                    if (actorGuildDonationRequest.actorId != GameData.actor.id && actorGuildDonationRequest.receivedAmount != actorGuildDonationRequest.requestAmount)
                    {
                        this._actorGuildMercnaRecords.Add(actorGuildDonationRequest);
                    }
                }
            }
            // Assigning the data source hands the table the rebuilt list.
            this._tableView.dataSource = this;
            this._scrollRect.verticalNormalizedPosition = 1f;
            this.SetRequestStatus();
            UIEventTrigger.Get(this._requestButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickRequestButton);
            // The epic request button opens the same request view as the normal one.
            UIEventTrigger.Get(this._requestEpicButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickRequestButton);
            UIEventTrigger.Get(this._historyButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickHistoryButton);
            UIEventTrigger.Get(this._infoButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickInfoButton);
            APIGame.eventManager.Register(EventNotifyType.GUILD_MEMBERSHIP_CHANGE, new Action<object>(this.HandleMembershipChange));



            // The empty-state text is shown when no request passed the filter.
            this._noRequestText.gameObject.SetActive((this._actorGuildMercnaRecords.Count <= 0));
        }

        private void HandleMembershipChange(object obj)
        {
            this.Refresh();
        }

        /// <summary>
        /// Builds the list the same way as Show, but also tolerates a null actorGuild. It keeps the
        /// scroll position and leaves the buttons and event registrations as they are.
        /// </summary>
        private void Refresh()
        {
            this._actorGuildMercnaRecords.Clear();
            if (this._viewModel.guildDashboard.actorGuild != null && this._viewModel.guildDashboard.actorGuild.donationRequests != null)
            {
                List<ActorGuildDonationRequest> list = APIGame.viewModelManager.guildViewModel.guildDashboard.actorGuild.donationRequests.Values.ToList<ActorGuildDonationRequest>();
                list.Sort((ActorGuildDonationRequest x, ActorGuildDonationRequest y) => -x.requestTime.CompareTo(y.requestTime));
                for (int i = 0; i < list.Count; i++)
                {
                    ActorGuildDonationRequest actorGuildDonationRequest = list[i];
                    if (actorGuildDonationRequest.actorId != GameData.actor.id && actorGuildDonationRequest.receivedAmount != actorGuildDonationRequest.requestAmount)
                    {
                        this._actorGuildMercnaRecords.Add(actorGuildDonationRequest);
                    }
                }
            }
            this._tableView.dataSource = this;
            this.SetRequestStatus();
            this._noRequestText.gameObject.SetActive((this._actorGuildMercnaRecords.Count <= 0));
        }
        /// <summary>
        /// Detaches the buttons and the membership handler and stops both cooldown ticks started by
        /// SetNexRequest and SetRequestHero.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            UIEventTrigger.Get(this._requestButton).onClick = null;
            UIEventTrigger.Get(this._historyButton).onClick = null;
            UIEventTrigger.Get(this._infoButton).onClick = null;
            UIEventTrigger.Get(this._requestEpicButton).onClick = null;
            APIGame.eventManager.UnRegister(EventNotifyType.GUILD_MEMBERSHIP_CHANGE, new Action<object>(this.HandleMembershipChange));

            
            TickUtil.StopPerSecondTick(new Action(this.RefreshCountDownText));
            TickUtil.StopPerSecondTick(new Action(this.RefreshCountDownText2));
        }

        /// <summary>
        /// Shows the donation rules with the weekly request count, the loyalty coefficient and 20 ×
        /// coefficient × weekly requests. For example, a coefficient of 2 and 3 weekly requests
        /// gives 120.
        /// </summary>
        private void OnClickInfoButton(GameObject obj)
        {
            string text = APIGame.LOC_TEXT_N("RULES_GUILD_DONATION", new object[]
            {
                    _viewModel.guildDashboard.actorGuildRecord.weeklyRequest,
                    _viewModel.guildDashboard.actorGuildRecord.loyaltyCoefficient,
                    (20 * _viewModel.guildDashboard.actorGuildRecord.loyaltyCoefficient) * _viewModel.guildDashboard.actorGuildRecord.weeklyRequest
            });
            APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", text);
        }

        /// <summary>
        /// Both request buttons send the same module event.
        /// </summary>
        private void OnClickRequestButton(GameObject obj)
        {
            APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildRequestHero_show", null);
        }

        private void OnClickHistoryButton(GameObject obj)
        {
            APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildDonationInfo_show", null);
        }

        private void OnDownInfoButton(GameObject obj)
        {
            _bubbleTips.SetActive(true);
        }

        private void OnUpInfoButton(GameObject obj)
        {
            _bubbleTips.SetActive(false);
        }

        public void RefreshBubble()
        {
        }

        /// <summary>
        /// Chooses one request layout in priority order: epic request (needs both the epic and the
        /// normal request checks), normal request, own request in progress, and otherwise the
        /// cooldown until the next request.
        /// </summary>
        private void SetRequestStatus()
        {
            if (_viewModel.IsCanRequestEpicCard() && _viewModel.IsCanDonationRequest())
            {
                this.SetCanRequestEpic();
                return;
            }
            if (_viewModel.IsCanDonationRequest())
            {
                this.SetCanRequest();
                return;
            }
            if (_viewModel.IsNowDonaionRequest())
            {
                this.SetRequestHero();
            }
            else
            {
                this.SetNexRequest();
            }
        }

        /// <summary>
        /// Shows the epic request block with the red dot and an active request button. When a
        /// weekly request window exists, its countdown is written at once and then ticked every
        /// second; otherwise the epic tick is stopped.
        /// </summary>
        private void SetCanRequestEpic()
        {
            this._requestHero.gameObject.SetActive(false);
            this._requestEpic.gameObject.SetActive(true);
            this._canRequst.gameObject.SetActive(false);
            this._nextTimeText.gameObject.SetActive(false);
            this._redPoint.gameObject.SetActive(true);
            // Restores the normal material and interactability that SetNexRequest turns off, since
            // a cell layout can switch between states.
            this._requestButton.image.material = APIGame.uiDefaultMaterial;
            this._requestButton.interactable = true;
            this._requestText.StyleType = UITextStyleType.TEXT_38;
            if (this._viewModel.guildDashboard.actorGuild != null && this._viewModel.guildDashboard.actorGuild.weeklyDonationRequestTime != null)
            {
                this.RefreshEpicCountDown();
                TickUtil.TickPerSecond(new Action(this.RefreshEpicCountDown));
                return;
            }
            TickUtil.StopPerSecondTick(new Action(this.RefreshEpicCountDown));
        }

        /// <summary>
        /// Shows the plain request block with an active, normal-looking request button.
        /// </summary>
        private void SetCanRequest()
        {
            this._requestHero.gameObject.SetActive(false);
            _requestEpic.gameObject.SetActive(false);
            this._canRequst.gameObject.SetActive(true);
            this._nextTimeText.gameObject.SetActive(false);
            this._redPoint.gameObject.SetActive(true);
            this._requestButton.image.material = APIGame.uiDefaultMaterial;
            this._requestButton.interactable = true;
            this._requestText.StyleType = UITextStyleType.TEXT_38;
        }

        /// <summary>
        /// Shows the actor's own running request: the received count out of the requested count on
        /// the slider and as text, for example "2/5", plus the hero icon, rarity frame and
        /// attack-type icon. When GetDonationRequest returns null, these widgets keep their
        /// previous contents.
        /// </summary>
        private void SetRequestHero()
        {
            this._requestHero.gameObject.SetActive(true);
            _requestEpic.gameObject.SetActive(false);
            this._canRequst.gameObject.SetActive(false);
            this._nextTimeText.gameObject.SetActive(false);
            this._redPoint.gameObject.SetActive(true);
            this._requestButton.image.material = APIGame.uiDefaultMaterial;
            this._requestButton.interactable = true;
            this._requestText.StyleType = UITextStyleType.TEXT_38;
            ActorGuildDonationRequest donationRequest = this._viewModel.GetDonationRequest(GameData.actor.id);
            if (donationRequest != null)
            {
                this._requestCardProgress.maxValue = (float)donationRequest.requestAmount;
                this._requestCardProgress.value = (float)donationRequest.receivedAmount;
                this._progressNumText.text = string.Format("{0}/{1}", donationRequest.receivedAmount, donationRequest.requestAmount);
                Mercenary mercenary = DataHelper.GetMercenary(donationRequest.mercenaryId);
                UIUtils.SetSprite(this._donationHeroItem.images[0], mercenary.resource.icon, null);
                UIUtils.SetSprite(this._donationHeroItem.images[1], string.Format("hero_card_border_{0}", mercenary.rarity), null);
                UIUtils.SetSprite(this._donationHeroItem.images[2], string.Format("icon_attack_type_{0}", mercenary.attackType), null);
            }
            // The immediate call fills the text before the first tick arrives.
            this.RefreshCountDownText2();
            TickUtil.TickPerSecond(new Action(this.RefreshCountDownText2));
        }

        /// <summary>
        /// Cooldown state. The request button is greyed and non-interactable, the red dot is
        /// hidden, and the next-request countdown ticks every second.
        /// </summary>
        private void SetNexRequest()
        {
            this._requestHero.gameObject.SetActive(false);
            _requestEpic.gameObject.SetActive(false);
            this._canRequst.gameObject.SetActive(true);
            this._nextTimeText.gameObject.SetActive(true);
            this._redPoint.gameObject.SetActive(false);
            this._requestButton.image.material = APIGame.uiDefaultGreyMaterial;
            this._requestButton.interactable = false;
            this._requestText.StyleType = UITextStyleType.TEXT_3;
            TickUtil.TickPerSecond(new Action(this.RefreshCountDownText));
        }

        /// <summary>
        /// Uses GetNextDonationRequestTime as the remaining time, comparing it with zero and
        /// formatting it directly with no server time subtracted. At zero or below it clamps, stops
        /// its tick and refreshes the dashboard, and the callback then rebuilds this panel.
        /// </summary>
        public void RefreshCountDownText()
        {
            long nextDonationRequestTime = this._viewModel.GetNextDonationRequestTime();
            if (nextDonationRequestTime <= 0L)
            {
                nextDonationRequestTime = 0L;
                TickUtil.StopPerSecondTick(new Action(this.RefreshCountDownText));
                this._viewModel.RefreshDashboard(delegate
                {
                    this.Refresh();
                });
            }
            this._nextTimeText.text = APIGame.LOC_TEXT("GUILD_DONATION_LEFT", new object[0]) + ": " + TimeUtil.Format(nextDonationRequestTime, "HH:mm:ss", false);
        }

        /// <summary>
        /// Same flow as RefreshCountDownText, but writes to the label inside the own-request block.
        /// </summary>
        public void RefreshCountDownText2()
        {
            long nextDonationRequestTime = this._viewModel.GetNextDonationRequestTime();
            if (nextDonationRequestTime <= 0L)
            {
                nextDonationRequestTime = 0L;
                TickUtil.StopPerSecondTick(new Action(this.RefreshCountDownText2));
                this._viewModel.RefreshDashboard(delegate
                {
                    this.Refresh();
                });
            }
            this._nextTimeText2.text = APIGame.LOC_TEXT("GUILD_DONATION_LEFT", new object[0]) + ": " + TimeUtil.Format(nextDonationRequestTime, "HH:mm:ss", false);
        }

        /// <summary>
        /// Counts down to the end of the weekly request window (its max minus server time). For
        /// example, 90,000 ms left is formatted as 00:01:30. At zero it clamps, stops its tick and
        /// refreshes the dashboard. When the window or actorGuild is missing, the tick is simply
        /// stopped.
        /// </summary>
        public void RefreshEpicCountDown()
        {
            if (this._viewModel.guildDashboard.actorGuild != null && this._viewModel.guildDashboard.actorGuild.weeklyDonationRequestTime != null)
            {
                long num = this._viewModel.guildDashboard.actorGuild.weeklyDonationRequestTime.max - TimeUtil.ServerMilliseconds;
                if (num <= 0L)
                {
                    num = 0L;
                    TickUtil.StopPerSecondTick(new Action(this.RefreshEpicCountDown));
                    this._viewModel.RefreshDashboard(delegate
                    {
                        this.Refresh();
                    });
                }
                this._requestEpicTime.text = APIGame.LOC_TEXT("GUILD_MAIN_EPIC_SUNDAY_ENDS", new object[]
                {
                        TimeUtil.Format(num, "HH:mm:ss", false)
                });
                return;
            }
            TickUtil.StopPerSecondTick(new Action(this.RefreshEpicCountDown));
        }

        /// <summary>
        /// Row count equals the filtered request list built in Show or Refresh.
        /// </summary>
        public int GetNumberOfRowsForTableView(TableView tableView)
        {
            int count = this._actorGuildMercnaRecords.Count;
            return count;
        }

        /// <summary>
        /// Every row has the template's height.
        /// </summary>
        public float GetHeightForRowInTableView(TableView tableView, int row)
        {
            return this._tableViewCell.height;
        }

        /// <summary>
        /// Takes a cell the table returns for the template's reuse identifier, or otherwise clones
        /// the hidden template, activates it and wires its widgets once with InitComponent. Every
        /// cell, new or reused, is then refilled for its row.
        /// </summary>
        public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
        {
            GuildDonationCell guildDonationCell = tableView.GetReusableCell(this._tableViewCell.reuseIdentifier) as GuildDonationCell;
            if (guildDonationCell == null)
            {
                guildDonationCell = UnityEngine.Object.Instantiate<GuildDonationCell>(this._tableViewCell);
                guildDonationCell.transform.localScale = Vector3.one;
                guildDonationCell.gameObject.SetActive(true);
                guildDonationCell.InitComponent();
            }
            guildDonationCell.name = "GuildDonationCell" + row;
            guildDonationCell.RefreshCell(this._actorGuildMercnaRecords[row]);
            return guildDonationCell;
        }

        /// <summary>
        /// One request row. It shows the requester, the progress, the time since the request and
        /// how many of that card the actor owns, and it donates one card per click or repeatedly
        /// while the button is held.
        /// </summary>
        public class GuildDonationCell : TableViewCell
        {
            public GuildDonationCell()
            {

            }

            /// <summary>
            /// Runs once per cell instance. The listeners bound here stay on the cell when it is
            /// reused, so RefreshCell only changes the data they read.
            /// </summary>
            public void InitComponent()
            {
                this._donationHeroUIComponents = base.GetComponent<UIComponents>();
                this._playerWantText = (this._donationHeroUIComponents.texts[0] as UIText);
                this._timeText = (this._donationHeroUIComponents.texts[1] as UIText);
                this._progressNumTex = (this._donationHeroUIComponents.texts[2] as UIText);
                this._donateText = (this._donationHeroUIComponents.texts[3] as UIText);
                this._haveText = (this._donationHeroUIComponents.texts[4] as UIText);
                this._donateButton = (this._donationHeroUIComponents.buttons[0] as UIButton);
                this._addButton = (this._donationHeroUIComponents.buttons[1] as UIButton);
                this._infoButton = (this._donationHeroUIComponents.buttons[2] as UIButton);
                this._donationHeroItemUIComponents = this._donationHeroUIComponents.objs[0].GetComponent<UIComponents>();
                this._numText = (this._donationHeroItemUIComponents.texts[0] as UIText);
                this._heroImage = this._donationHeroItemUIComponents.images[0];
                this._frameImage = this._donationHeroItemUIComponents.images[1];
                this._attackType = this._donationHeroItemUIComponents.images[2];
                this._slider = this._donationHeroUIComponents.sliders[0];
                this._guildViewModel = APIGame.viewModelManager.guildViewModel;
                UIEventTrigger.Get(this._donateButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickDonateButon);
                UIEventTrigger.Get(this._donateButton).onClickSound = "donate";
                // A long press starts repeated donations and releasing it ends them; see
                // OnLongClickDonateButon.
                UIEventTrigger.Get(this._donateButton).onLongClick = new UIEventTrigger.VoidDelegate(this.OnLongClickDonateButon);
                UIEventTrigger.Get(this._donateButton).onLongCancel = new UIEventTrigger.VoidDelegate(OnLongClickDonateButonCancel);
                UIEventTrigger.Get(this._infoButton).onClick = new UIEventTrigger.VoidDelegate(this.OnInfoButtonClick);
                UIEventTrigger.Get(this._addButton).onClick = new UIEventTrigger.VoidDelegate(this.OnAddButonClick);
                this._donateText.text = APIGame.LOC_TEXT("GUILD_DONATION_DONATE", new object[0]);
                // Listens for the membership payment event so the add button can be greyed while a
                // purchase is in progress.
                superFunction.SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT", new SuperFunction.SuperFunctionCallBack1<bool>(MembershipPurchaseCancel));
            }

            /// <summary>
            /// Fills the row from one request and decides whether donating is allowed.
            /// </summary>
            public void RefreshCell(ActorGuildDonationRequest vo)
            {

                this._vo = vo;
                this._playerWantText.text = this._guildViewModel.GetNameByMemberId(vo.actorId);
                this._progressNumTex.text = string.Format("{0}/{1}", vo.receivedAmount, vo.requestAmount);
                this._slider.maxValue = (float)vo.requestAmount;
                this._slider.value = (float)vo.receivedAmount;
                // Elapsed time since the request, from server time minus request time.
                this._timeText.text = TimeUtil.Format(TimeUtil.ServerMilliseconds - vo.requestTime);
                Mercenary mercenary = DataHelper.GetMercenary(vo.mercenaryId);
                UIUtils.SetSprite(this._heroImage, mercenary.resource.icon, null);
                UIUtils.SetSprite(this._frameImage, string.Format("hero_card_border_{0}", mercenary.rarity), null);
                UIUtils.SetSprite(this._attackType, string.Format("icon_attack_type_{0}", mercenary.attackType), null);
                HeroCardVO actorCard = null;
                // Looks for the requested hero among the actor's cards to decide ownership.
                Dictionary<int, HeroCardVO> dictionary = _guildViewModel.GerHeroCardDic();
                bool flag = dictionary.ContainsKey(_vo.mercenaryId);
                if (flag)
                {
                    actorCard = dictionary[_vo.mercenaryId];
                    // The text arguments are the owned amount, the upgrade cost (or a fallback
                    // text when no upgrade is required) and the donation limit for the hero's
                    // rarity.
                    _haveText.text = APIGame.LOC_TEXT("GUILD_DONATION_HAVE", new object[]
                    {
                        actorCard.amount,
                        actorCard.upgradeRequired == null ? APIGame.LOC_TEXT("HEROES_VIEW_003", new object[0]) : actorCard.upgradeRequired.consume.ToString(),
                        _guildViewModel.GetDonateLimit(mercenary.rarity)
                    });
                }
                else
                {
                    // When the card is not owned, actorCard may be filled from uncollected
                    // mercenaries, but the text shows 0 and the donate button stays disabled.
                    _guildViewModel.GetUncollectedMercenaries().TryGetValue(_vo.mercenaryId, out actorCard);
                    _haveText.text = APIGame.LOC_TEXT("GUILD_DONATION_HAVE_NO", new object[]
                    {
                            0
                    });
                }
                // Shows how many the actor already gave to this request, for example "x2", or
                // hides the badge at zero.
                if (_vo.myDonationAmount > 0)
                {
                    _numText.gameObject.SetActive(true);
                    _numText.text = "x" + _vo.myDonationAmount;
                }
                else
                {
                    _numText.gameObject.SetActive(false);
                }
                // True once today's donations reach the daily limit.
                bool dailyDonationDone = _guildViewModel.guildDashboard.record.dailyDonation >= _guildViewModel.GetDonationDailyLimit();

                {
                    int threeStarDonationLimit = _guildViewModel.GetDonateLimit(mercenary.rarity);
                    // Donating is blocked when the daily limit is reached, the per-request limit
                    // for this rarity is met (for example 3 given with a limit of 3), the card is
                    // not owned, or none are left. Checking !flag first skips actorCard.amount
                    // when the card is not owned.
                    if (dailyDonationDone || _vo.myDonationAmount >= threeStarDonationLimit || !flag || actorCard.amount == 0)
                    {
                        _donateButton.interactable = false;
                        _donateButton.image.material = APIGame.uiDefaultGreyMaterial;
                        _donateText.StyleType = UITextStyleType.TEXT_8;
                    }
                    else
                    {
                        _donateButton.interactable = true;
                        _donateButton.image.material = APIGame.uiDefaultMaterial;
                        _donateText.StyleType = UITextStyleType.TEXT_53;
                    }

                    // The add button, which opens the subscription offer, is hidden once the
                    // guild-donation membership is active.
                    if (GameUtil.CheckMemberShip(MembershipParams.GUILD_DONATION))
                    {
                        _addButton.gameObject.SetActive(false);
                    }
                    else
                    {
                        _addButton.gameObject.SetActive(true);
                    }
                }
            }

            private void OnAddButonClick(GameObject obj)
            {
                APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.GUILD_DONATION);
            }

            /// <summary>
            /// Greys or restores the add button during a membership purchase. The checks use
            /// Unity's overloaded equality, so a destroyed button is skipped.
            /// </summary>
            private void MembershipPurchaseCancel(int _index, bool disable)
            {
                if (null != _addButton && null != _addButton.gameObject)
                {
                    UIUtils.SetButtonGray(_addButton, disable);
                }
            }

            /// <summary>
            /// Shows the daily donation rules. The plain key is used with the personal limit when
            /// that limit is at or below the guild setting; otherwise the colour key is used with
            /// the guild setting. In both cases num is the smaller of the two, for example personal
            /// 10 and guild 6 gives the colour key with 6.
            /// </summary>
            private void OnInfoButtonClick(GameObject obj)
            {
                string tips;
                int num;
                if (_guildViewModel.GetDonationDailyLimit() <= _guildViewModel.GetGuildSettingDonationDailyLimit())
                {
                    tips = "GUILD_INFO_DONATION_LIMIT";
                    num = _guildViewModel.GetDonationDailyLimit();
                }
                else
                {
                    tips = "GUILD_INFO_DONATION_LIMIT_COLOUR";
                    num = (int)_guildViewModel.GetGuildSettingDonationDailyLimit();
                }
                // The arguments are today's count, the effective limit, the personal limit, the
                // guild limit and the time left until the daily reset.
                string desc = APIGame.LOC_TEXT_N(tips, new object[]
                {
                    _guildViewModel.guildDashboard.record.dailyDonation,
                    num,
                    _guildViewModel.GetDonationDailyLimit(),
                    _guildViewModel.GetGuildSettingDonationDailyLimit(),
                    TimeUtil.FormatCountdown(_guildViewModel.guildDashboard.record.dailyDonationResetTime - TimeUtil.ServerMilliseconds)
                });
                TipContent tipContent = TipContent.CreateAlertTip(desc, APIGame.LOC_TEXT_N("BUTTON_011", new object[0])).
                    SetTextStyle(UITextStyleType.TEXT_50);
                // The tip text is best-fit between font sizes 15 and 28.
                BestFitData data = new BestFitData
                {
                    tipContent = tipContent,
                    index = 2,
                    bBestFit = true,
                    minSize = 15,
                    maxSize = 28,
                };

                SmallScrollWindowView.Show(data, delegate (AlertDialog type)
                {
                    if (type == AlertDialog.OK)
                    {

                    }
                });
            }

            /// <summary>
            /// Donates one card to this row's request after two gates. When IsDonationPendding is
            /// false, an alert shows the remaining donation cooldown. When the guild-setting
            /// ceiling check fails, an alert shows the limit message. In both cases nothing is
            /// sent.
            /// </summary>
            private void OnClickDonateButon(GameObject obj)
            {
                if (!APIGame.viewModelManager.guildViewModel.IsDonationPendding())
                {
                    string message = APIGame.LOC_TEXT("GUILD_WARNING_008", new object[]
                    {
                        TimeUtil.FormatCountdown(APIGame.viewModelManager.guildViewModel.GetForbidDonationCD())
                    });
                    TipContent tipContent = TipContent.CreateAlertTip(message, APIGame.LOC_TEXT("BUTTON_011", new object[0]));
                    SmallWindowView.Show(tipContent, delegate (AlertDialog type)
                    {
                    });
                    return;
                }



                if (!APIGame.viewModelManager.guildViewModel.IsDonationFormGuildSettingCeiling())
                {
                    string message = APIGame.LOC_TEXT("GUILD_DONATION_LIMIT_REST", new object[0]);
                    TipContent tipContent = TipContent.CreateAlertTip(message, APIGame.LOC_TEXT("BUTTON_011", new object[0]));
                    SmallWindowView.Show(tipContent, delegate (AlertDialog type)
                    {
                    });
                    return;
                }

                // The button position is captured before the request because the callback runs
                // later and uses it as the start of the fly animation.
                Vector3 startPosition = this._donateButton.transform.position;
                _guildViewModel.DonateMercenary(this._vo.actorId.ToString(), this._vo.mercenaryId, 1, delegate
                {
                    APIGame.viewManager.GetView<GuildMainView>().ActorExpChange(this._vo.mercenaryId, startPosition);
                });
            }
            /// <summary>
            /// Starts donating one card every 0.1 s while the button is held, after the same
            /// cooldown gate as a single click.
            /// </summary>
            private void OnLongClickDonateButon(GameObject obj)
            {
                if (!APIGame.viewModelManager.guildViewModel.IsDonationPendding())
                {
                    string message = APIGame.LOC_TEXT("GUILD_WARNING_008", new object[]
                    {
                        TimeUtil.FormatCountdown(APIGame.viewModelManager.guildViewModel.GetForbidDonationCD())
                    });
                    TipContent tipContent = TipContent.CreateAlertTip(message, APIGame.LOC_TEXT("BUTTON_011", new object[0]));
                    SmallWindowView.Show(tipContent, delegate (AlertDialog type)
                    {
                    });
                    return;
                }
                ActorGuildDonationRequest vo = this._vo;
                Vector3 startPosition = this._donateButton.transform.position;
                // The request and position are captured locally, so the repeated donations keep
                // going to the request held when the press began even if the cell is refilled for
                // another row.
                this._intervalTimerId = Utils.SetInterval(() => LongClickDonation(vo, startPosition), 0.1f);
            }
            /// <summary>
            /// Releasing the press stops the repeated donations.
            /// </summary>
            private void OnLongClickDonateButonCancel(GameObject obj)
            {
                Utils.ClearInterval(this._intervalTimerId);
            }

            /// <summary>
            /// One step of a held donation. It donates only while the actor is below the per-rarity
            /// limit, still owns a copy and the request is not yet filled, and it clears the
            /// interval as soon as any of these stops holding. The hero must be in GerHeroCardDic,
            /// since it is read by key without a check.
            /// </summary>
            private void LongClickDonation(ActorGuildDonationRequest vo, Vector3 startPosition)
            {
                Mercenary mercenary = DataHelper.GetMercenary(vo.mercenaryId);
                int threeStarDonationLimit = _guildViewModel.GetDonateLimit(mercenary.rarity);
                int myDonationAmount = vo.myDonationAmount;
                HeroCardVO heroVo = _guildViewModel.GerHeroCardDic()[vo.mercenaryId];

                if (myDonationAmount < threeStarDonationLimit && heroVo.amount != 0 && vo.receivedAmount < vo.requestAmount)
                {

                    _guildViewModel.DonateMercenary(vo.actorId.ToString(), vo.mercenaryId, 1, delegate
                    {
                        APIGame.viewManager.GetView<GuildMainView>().ActorExpChange(vo.mercenaryId, startPosition);
                    });
                }
                else

                    Utils.ClearInterval(this._intervalTimerId);
            }

            /// <summary>
            /// Row height is the cell's LayoutElement minHeight, which the data source reads from
            /// the template.
            /// </summary>
            public float height
            {
                get
                {
                    return base.GetComponent<LayoutElement>().minHeight;
                }
                set
                {
                    base.GetComponent<LayoutElement>().minHeight = value;
                }
            }

            private UIText _playerWantText;

            private UIText _timeText;

            private UIText _progressNumTex;

            private UIText _donateText;

            private UIText _haveText;

            private UIComponents _donationHeroUIComponents;

            private UIComponents _donationHeroItemUIComponents;

            private UIButton _donateButton;

            private UIButton _addButton;

            private UIButton _infoButton;

            private UIText _numText;

            private Image _heroImage;

            private Image _frameImage;

            private Image _attackType;

            private Slider _slider;

            private GuildViewModel _guildViewModel;

            /// <summary>
            /// Request shown in this row. Single clicks read it at click time.
            /// </summary>
            private ActorGuildDonationRequest _vo;

            private bool _longClick = false;

            /// <summary>
            /// Interval id of the held-donation loop.
            /// </summary>
            private long _intervalTimerId;
        }

        private UIComponents _uiComponents;

        private UIComponents _bubbleTipsUIComponents;

        private UIComponents _donationHeroItem;

        private GameObject _guildDonationItemObj;

        private GameObject _canRequst;

        private GameObject _requestHero;

        private GameObject _bubbleTips;

        private GameObject _requestEpic;

        private GuildDonationCell _tableViewCell;

        private UIButton _requestButton;

        private UIButton _historyButton;

        private UIButton _infoButton;

        private UIButton _requestEpicButton;

        private UIText _requestText;

        private UIText _nextTimeText;

        private UIText _myText;

        private UIText _historyText;

        private UIText _progressNumText;

        private UIText _nextTimeText2;

        private UIText _requestEpicText;

        private UIText _requestEpicTime;

        private ScrollRect _scrollRect;

        private TableView _tableView;

        private GuildViewModel _viewModel;

        private Slider _requestCardProgress;

        private UIText _noRequestText;

        private Image _redPoint;

        /// <summary>
        /// Open requests from other members, newest first, that back the table rows.
        /// </summary>
        private List<ActorGuildDonationRequest> _actorGuildMercnaRecords = new List<ActorGuildDonationRequest>();
    }

    /// <summary>
    /// Member tab. It lists every guild member and lets a dropdown choose the sort key, which is
    /// also the figure each row shows.
    /// </summary>
    public class GuildMemberView : GuildBaseView, ITableViewDataSource
    {
        /// <summary>
        /// Creates the table and hidden row template, builds one dropdown entry per sort key and
        /// registers the dropdown, filter and member-change handlers once for the panel's lifetime.
        /// </summary>
        public GuildMemberView(UIComponents uiComponents) : base(uiComponents)
        {
            this._scrollRect = this.uiComponents.scrollRects[0];
            this._tableView = this._scrollRect.gameObject.AddComponent<TableView>();
            this._guildMemberObj = this.uiComponents.objs[0];
            this._tableViewCell = this._guildMemberObj.AddComponent<GuildMemberCell>();
            this._tableViewCell.transform.SetParent(uiComponents.transform);
            this._tableViewCell.gameObject.SetActive(false);
            this._dropDown = this.uiComponents.objs[1];
            this._onLineText = (this.uiComponents.texts[0] as UIText);
            this._sortText = (this.uiComponents.texts[1] as UIText);
            UIComponents component = this._dropDown.GetComponent<UIComponents>();
            this._dropDownText = (component.texts[0] as UIText);
            this._dropDownSortItem = component.objs[0];
            this._dropTemplate = component.objs[1];
            this._dropDownContainer = component.objs[2];
            this._dropDownButton = (component.buttons[0] as UIButton);
            this._maskButton = (component.buttons[1] as UIButton);
            this._dropDownArrow = component.images[0];
            this._dropUpArrow = component.images[1];
            this._sortText.text = APIGame.LOC_TEXT("GUILD_MEMBER_SORT", new object[0]);
            // The dropdown starts on the ladder-score label, matching the default _sortType of 3.
            this._dropDownText.text = APIGame.LOC_TEXT(this._filterStrings[3], new object[0]);
            // Each dropdown entry is a copy of the sort item, labeled with its key and tagged with
            // its index. That index comes back as the payload of GUILD_MEMBER_FILTER_SORT_CHANGE.
            for (int i = 0; i < this._filterStrings.Length; i++)
            {
                FilterDropDownCell filterDropDownCell = new FilterDropDownCell(UnityEngine.Object.Instantiate<GameObject>(this._dropDownSortItem, this._dropDownContainer.transform), EventNotifyType.GUILD_MEMBER_FILTER_SORT_CHANGE);
                filterDropDownCell._ItemLabel.text = APIGame.LOC_TEXT(this._filterStrings[i], new object[0]);
                filterDropDownCell.type = i;
            }
            // The source item stays hidden after the copies are made.
            this._dropDownSortItem.gameObject.SetActive(false);
            // Toggles the dropdown list, showing the mask and the up arrow while it is open and
            // the down arrow while it is closed.
            UIEventTrigger.Get(this._dropDownButton).onClick = delegate (GameObject go)
            {
                this._dropTemplate.SetActive(!this._dropTemplate.activeSelf);
                this._maskButton.gameObject.SetActive(this._dropTemplate.activeSelf);
                this._dropDownArrow.gameObject.SetActive(!this._dropTemplate.activeSelf);
                this._dropUpArrow.gameObject.SetActive(this._dropTemplate.activeSelf);
            };
            // The payload is the chosen entry's index. It relabels the dropdown, toggles the list
            // closed, stores the sort type and re-sorts.
            APIGame.eventManager.Register(EventNotifyType.GUILD_MEMBER_FILTER_SORT_CHANGE, delegate (object go)
            {
                this._dropDownText.text = APIGame.LOC_TEXT(this._filterStrings[(int)go], new object[0]);
                this._dropTemplate.SetActive(!this._dropTemplate.activeSelf);
                this._dropDownArrow.gameObject.SetActive(!this._dropTemplate.activeSelf);
                this._dropUpArrow.gameObject.SetActive(this._dropTemplate.activeSelf);
                this._maskButton.gameObject.SetActive(this._dropTemplate.activeSelf);
                this._sortType = (int)go;
                this.Sort();
            });
            // Clicking the mask closes the list without changing the sort.
            UIEventTrigger.Get(this._maskButton).onClick = delegate (GameObject go)
            {
                this._dropTemplate.SetActive(false);
                this._maskButton.gameObject.SetActive(false);
            };
            // Member changes rebuild the list only while the panel is visible.
            APIGame.eventManager.Register(EventNotifyType.GUILD_MEMBER_CHANGE, delegate (object obj)
            {
                if (this.uiComponents.gameObject.activeSelf)
                {
                    this.Show();
                }
            });
        }

        /// <summary>
        /// Copies the member dictionary's values into the list, then sorts and binds it.
        /// </summary>
        public override void Show()
        {
            base.Show();
            this._guildMembers.Clear();
            foreach (KeyValuePair<long, ActorGuildRecord> keyValuePair in APIGame.viewModelManager.guildViewModel.guildDashboard.actorGuild.members)
            {
                this._guildMembers.Add(keyValuePair.Value);
            }
            this.Sort();
        }

        /// <summary>
        /// Sorts by role id descending first, then by the chosen key descending. The second sort
        /// sets the final order. Sort types are 0 weekly donation (the default comparison), 1 total
        /// donation, 2 hero levels, 3 ladder score and 4 online status then last login.
        /// </summary>
        public void Sort()
        {
            Comparison<ActorGuildRecord> comparison = (ActorGuildRecord a, ActorGuildRecord b) => -a.member.roleId.CompareTo(b.member.roleId);

            this._guildMembers.Sort(comparison);
            Comparison<ActorGuildRecord> comparison2 = (ActorGuildRecord a, ActorGuildRecord b) => -a.weeklyDonation.CompareTo(b.weeklyDonation);
            int sortType = this._sortType;
            if (sortType != 0)
            {
                if (sortType != 1)
                {
                    if (sortType != 2)
                    {
                        if (sortType != 3)
                        {
                            if (sortType == 4)
                            {
                                // Online members come first, because true compares above false and
                                // the result is negated. Within the same online state, the most
                                // recent login comes first.
                                comparison2 = delegate (ActorGuildRecord a, ActorGuildRecord b)
                                {
                                    if (a.member.actor.online == b.member.actor.online)
                                    {
                                        return -a.member.actor.lastLoginTime.CompareTo(b.member.actor.lastLoginTime);
                                    }
                                    return -a.member.actor.online.CompareTo(b.member.actor.online);
                                };
                            }
                        }
                        else
                        {
                            comparison2 = ((ActorGuildRecord a, ActorGuildRecord b) => -a.member.actor.pvpLadderScores.CompareTo(b.member.actor.pvpLadderScores));
                        }
                    }
                    else
                    {
                        comparison2 = ((ActorGuildRecord a, ActorGuildRecord b) => -a.member.actor.mercenaryLevels.CompareTo(b.member.actor.mercenaryLevels));
                    }
                }
                else
                {
                    comparison2 = ((ActorGuildRecord a, ActorGuildRecord b) => -a.totalDonation.CompareTo(b.totalDonation));
                }
            }
            this._guildMembers.Sort(comparison2);
            // Rebinding the data source shows the new order, and the view scrolls back to the top.
            this._tableView.dataSource = this;
            this._scrollRect.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// Also closes an open dropdown and its mask.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            this._dropTemplate.SetActive(false);
            this._maskButton.gameObject.SetActive(false);
        }

        public int GetNumberOfRowsForTableView(TableView tableView)
        {
            return this._guildMembers.Count;
        }

        public float GetHeightForRowInTableView(TableView tableView, int row)
        {
            return this._tableViewCell.height;
        }

        /// <summary>
        /// Same reuse-or-clone flow as the donation table. The row also receives the sort type so
        /// it shows the matching figure.
        /// </summary>
        public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
        {
            GuildMemberCell guildMemberCell = tableView.GetReusableCell(this._tableViewCell.reuseIdentifier) as GuildMemberCell;
            if (guildMemberCell == null)
            {
                guildMemberCell = UnityEngine.Object.Instantiate<GuildMemberCell>(this._tableViewCell);
                guildMemberCell.transform.localScale = Vector3.one;
                guildMemberCell.gameObject.SetActive(true);
                guildMemberCell.InitComponent();
            }
            guildMemberCell.name = "GuildMemberCell" + row;
            guildMemberCell.RefreshCell(this._guildMembers[row], this._sortType);
            return guildMemberCell;
        }

        /// <summary>
        /// One member row with name, role, level, flag, avatar, frame and the figure for the active
        /// sort.
        /// </summary>
        public class GuildMemberCell : TableViewCell
        {
            public GuildMemberCell()
            {
            }

            public void InitComponent()
            {
                this._uiComponents = base.GetComponent<UIComponents>();
                this._playerNameText = (this._uiComponents.texts[0] as UIText);
                this._roleText = (this._uiComponents.texts[1] as UIText);
                this._sortWayText = (this._uiComponents.texts[2] as UIText);
                this._sortNumText = (this._uiComponents.texts[3] as UIText);
                this._flagImage = this._uiComponents.images[0];
                UIComponents component = this._uiComponents.objs[0].GetComponent<UIComponents>();
                this._level = (component.texts[0] as UIText);
                this._headImage = component.images[0];
                this._headFrame = component.images[1];
                this._memberButton = (this._uiComponents.buttons[0] as UIButton);
                this._memberButton.touchedScale = 1.0f;
                UIEventTriggerInScrollRect.Get(this._memberButton).onClick = new UIEventTriggerInScrollRect.VoidDelegate(this.OnClickMember);
            }

            /// <summary>
            /// The actor's own row uses a different background sprite. The sort type decides the
            /// label and value shown, for example "donated/requested" for type 0 or "--" for a
            /// ladder score of 0 or below.
            /// </summary>
            public void RefreshCell(ActorGuildRecord vo, int type)
            {
                this._vo = vo;
                Image component = base.GetComponent<Image>();
                if (this._vo.actorId == GameData.actor.id)
                {

                    UIUtils.SetSprite(component, "bg_language_2", null);
                }
                else
                {
                    UIUtils.SetSprite(component, "item_production_bg", null);
                }
                this._playerNameText.text = vo.member.actor.name;
                this._roleText.text = APIGame.viewModelManager.guildViewModel.GetMemberRoleName(vo.member.roleId);
                this._level.text = vo.member.actor.level.ToString();
                UIUtils.SetSprite(this._flagImage, vo.member.actor.country.icon, null);
                UIUtils.SetSprite(this._headImage, vo.member.actor.face.resource.icon, null);
                UIUtils.SetSprite(this._headFrame, vo.member.actor.title.resource.icon, null);
                if (type == 0)
                {
                    this._sortWayText.text = APIGame.LOC_TEXT("GUILD_INFO_DONATIONS_WEEKLY3", new object[0]);
                    this._sortNumText.text = APIGame.LOC_TEXT("GUILD_INFO_DONATIONS_WEEKLY2", new object[]
                    {
                        vo.weeklyDonation,
                        vo.weeklyRequest
                    });
                    return;
                }
                if (type == 1)
                {
                    this._sortWayText.text = APIGame.LOC_TEXT("GUILD_INFO_DONATIONS_TOTAL", new object[0]);
                    this._sortNumText.text = vo.totalDonation.ToString();
                    return;
                }
                if (type == 2)
                {
                    this._sortWayText.text = APIGame.LOC_TEXT("GUILD_INFO_HERO_LEVELS", new object[0]);
                    this._sortNumText.text = vo.member.actor.mercenaryLevels.ToString();
                    return;
                }
                if (type == 3)
                {
                    this._sortWayText.text = APIGame.LOC_TEXT("GUILD_INFO_LADDER_SCORE", new object[0]);
                    this._sortNumText.text = ((vo.member.actor.pvpLadderScores > 0.0) ? vo.member.actor.pvpLadderScores.ToString() : "--");
                    return;
                }
                if (type == 4)
                {
                    this._sortWayText.text = APIGame.LOC_TEXT("GUILD_INFO_LASTLOGINTIME", new object[0]);
                    if (vo.member.actor.online)
                    {
                        this._sortNumText.text = APIGame.LOC_TEXT("GUILD_INFO_ONLINE", new object[0]);
                        return;
                    }
                    // For offline members it shows the time since their last login.
                    this._sortNumText.text = TimeUtil.Format(TimeUtil.ServerMilliseconds - vo.member.actor.lastLoginTime);
                }
            }

            /// <summary>
            /// Opens the player profile with this row's member record.
            /// </summary>
            private void OnClickMember(GameObject obj)
            {
                APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildPlayerProfileView_show", this._vo);
            }

            public float height
            {
                get
                {
                    return base.GetComponent<LayoutElement>().minHeight;
                }
                set
                {
                    base.GetComponent<LayoutElement>().minHeight = value;
                }
            }

            private UIText _playerNameText;

            private UIText _roleText;

            private UIText _sortWayText;

            private UIText _sortNumText;

            private UIText _level;

            private Image _headImage;

            private Image _headFrame;

            private Image _flagImage;

            private UIComponents _uiComponents;

            private UIButton _memberButton;

            private ActorGuildRecord _vo;
        }

        private GameObject _guildMemberObj;

        private GameObject _dropDown;

        private GuildMemberCell _tableViewCell;

        private TableView _tableView;

        private ScrollRect _scrollRect;

        private UIText _onLineText;

        private UIText _sortText;

        private UIText _dropDownText;

        private GameObject _dropDownSortItem;

        private GameObject _dropTemplate;

        private GameObject _dropDownContainer;

        private List<ActorGuildRecord> _guildMembers = new List<ActorGuildRecord>();

        private UIButton _dropDownButton;

        private UIButton _maskButton;

        private Image _dropDownArrow;

        private Image _dropUpArrow;

        /// <summary>
        /// The order of these keys matches the sort type indexes used in Sort and RefreshCell.
        /// </summary>
        private string[] _filterStrings = new string[]
        {
            "GUILD_INFO_DONATIONS_WEEKLY",
            "GUILD_INFO_DONATIONS_TOTAL",
            "GUILD_INFO_HERO_LEVELS",
            "GUILD_INFO_LADDER_SCORE",
            "GUILD_INFO_LASTLOGINTIME"
        };

        /// <summary>
        /// Default sort type, ladder score.
        /// </summary>
        private int _sortType = 3;
    }

    /// <summary>
    /// Guild info tab. It shows six guild figures and the description, and its role-gated buttons
    /// open mail, settings, recruit and search or leave or disband the guild.
    /// </summary>
    public class GuildInfoView : GuildBaseView
    {
        public GuildInfoView(UIComponents uiComponents) : base(uiComponents)
        {
            this._uiComponents = uiComponents;
            this.InitComponent();
            this._guildViewModel = APIGame.viewModelManager.guildViewModel;
            // Registered once for the panel's lifetime, so the application red dot follows changes
            // even while the tab is hidden.
            APIGame.eventManager.Register(EventNotifyType.GUILD_APPLICATION_CHANGE, delegate (object obj)
            {
                this._redPoint.gameObject.SetActive(this._guildViewModel.IsHaveApplication());
            });
        }

        /// <summary>
        /// Hides the row template, wires the five buttons once and creates one row per entry in
        /// showsStrings, six in all, storing each row's UIComponents for Refresh.
        /// </summary>
        private void InitComponent()
        {
            this._guildDataItem = this._uiComponents.objs[0];
            _guildDataItem.gameObject.SetActive(false);
            _guildDataItem.transform.SetParent(uiComponents.transform);
            this._guildDataLayout = this._uiComponents.objs[1];
            this._mailButton = (this._uiComponents.buttons[0] as UIButton);
            this._settingButton = (this._uiComponents.buttons[1] as UIButton);
            this._recruitButton = (this._uiComponents.buttons[2] as UIButton);
            this._searchButton = (this._uiComponents.buttons[3] as UIButton);
            this._quitButton = (this._uiComponents.buttons[4] as UIButton);
            this._mailText = (this.uiComponents.texts[0] as UIText);
            this._settingText = (this.uiComponents.texts[1] as UIText);
            this._recruitText = (this.uiComponents.texts[2] as UIText);
            this._searchText = (this.uiComponents.texts[3] as UIText);
            this._quitText = (this.uiComponents.texts[4] as UIText);
            this._descriableText = (this.uiComponents.texts[5] as UIText);
            this._redPoint = this.uiComponents.images[0];
            UIEventTrigger.Get(this._mailButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickMailButton);
            UIEventTrigger.Get(this._settingButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickSettingButton);
            UIEventTrigger.Get(this._recruitButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickRecuritButton);
            UIEventTrigger.Get(this._searchButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickSearchButton);
            UIEventTrigger.Get(this._quitButton).onClick = new UIEventTrigger.VoidDelegate(this.OnClickQuitButton);
            GameObject gameObject = null;
            UIComponents uicomponents = null;
            for (int i = 0; i < this.showsStrings.Length; i++)
            {
                gameObject = UnityEngine.Object.Instantiate<GameObject>(this._guildDataItem, this._guildDataLayout.transform);
                gameObject.SetActive(true);
                uicomponents = gameObject.GetComponent<UIComponents>();
                this._fiveComponents[i] = uicomponents;
            }
            // The quit button's text is set in Refresh because it depends on the role.
            this._mailText.text = APIGame.LOC_TEXT("GUILD_INFO_MAIL", new object[0]);
            this._settingText.text = APIGame.LOC_TEXT("BUTTON_030", new object[0]);
            this._recruitText.text = APIGame.LOC_TEXT("GUILD_MAIN_RECRUIT", new object[0]);
            this._searchText.text = APIGame.LOC_TEXT("GUILD_MAIN_SEARCH", new object[0]);
        }

        private void OnClickMailButton(GameObject obj)
        {
            APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildMailView_show", null);
        }

        private void OnClickSettingButton(GameObject obj)
        {
            APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildSettingView_show", null);
        }

        private void OnClickRecuritButton(GameObject obj)
        {
            APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildRecruitView_show", null);
        }

        private void OnClickSearchButton(GameObject obj)
        {
            APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildSearchModule_show", null);
        }

        /// <summary>
        /// Roles that can dismiss the guild get only an informational alert while two or more
        /// members remain. Once they are alone, the guild is disbanded. Other roles leave. After
        /// either request succeeds, the window is popped and the guild flow is reopened.
        /// </summary>
        private void OnClickQuitButton(GameObject obj)
        {
            ActorGuildRecord memberRecord = this._guildViewModel.GetMemberRecord(GameData.actor.id);
            if (this._guildViewModel.IsCanDismissGuild(memberRecord.member.roleId))
            {
                if (this._guildViewModel.guildDashboard.actorGuild.members.Count >= 2)
                {
                    TipContent tipContent = TipContent.CreateAlertTip(APIGame.LOC_TEXT("GUILD_DISMISS_INFO", new object[0]), APIGame.LOC_TEXT("BUTTON_011", new object[0]));

                    SmallWindowView.Show(tipContent, delegate (AlertDialog type)
                    {
                        if (type == AlertDialog.OK)
                        {

                        }
                    });
                    return;
                }
                this._guildViewModel.DisbandGuild(delegate
                {
                    APIGame.viewManager.PopView(true);
                    APIGame.viewModelManager.guildViewModel.OpenGuild(true);
                });
                return;
            }
            else
            {
                this._guildViewModel.LeaveGuild(delegate
                {
                    APIGame.viewManager.PopView(true);
                    APIGame.viewModelManager.guildViewModel.OpenGuild(true);
                });
            }
        }

        /// <summary>
        /// Registers the preference handler only while the tab is shown and refreshes all values.
        /// </summary>
        public override void Show()
        {
            base.Show();
            APIGame.eventManager.Register(EventNotifyType.GUILD_SAVE_PREFERENCE, new Action<object>(this.HandleSavePreference));
            this.Refresh();
            this._redPoint.gameObject.SetActive(this._guildViewModel.IsHaveApplication());
        }

        private void HandleSavePreference(object obj)
        {
            this.Refresh();
        }

        /// <summary>
        /// Fills the six figures, the description and the role-gated buttons. A donation cap of -1
        /// is shown as the view model's daily ceiling instead.
        /// </summary>
        private void Refresh()
        {
            this.showValueStrings[0] = this._guildViewModel.guildDashboard.actorGuild.guild.thisWeekDonations.ToString();
            this.showValueStrings[1] = this._guildViewModel.guildDashboard.actorGuild.guild.memberStatistic.totalActorLevel.ToString();
            this.showValueStrings[2] = APIGame.LOC_TEXT(this._guildViewModel.GetApplicationType(this._guildViewModel.guildDashboard.actorGuild.guild.preference.joinType), new object[0]);
            this.showValueStrings[3] = this._guildViewModel.guildDashboard.actorGuild.guild.preference.guildRegion.name;
            this.showValueStrings[4] = this._guildViewModel.guildDashboard.actorGuild.guild.preference.minActorLevel.ToString();
            int donationCap = this._guildViewModel.guildDashboard.actorGuild.guild.preference.donationCap;
            this.showValueStrings[5] = ((donationCap == -1) ? this._guildViewModel.GetDonationDailyCeiling().ToString() : donationCap.ToString());
            this._descriableText.text = this._guildViewModel.guildDashboard.actorGuild.guild.preference.description;
            // The loop relies on _fiveComponents, showsStrings and showValueStrings all having six
            // entries.
            for (int i = 0; i < this._fiveComponents.Length; i++)
            {
                (this._fiveComponents[i].texts[0] as UIText).text = APIGame.LOC_TEXT(this.showsStrings[i], new object[0]);
                (this._fiveComponents[i].texts[1] as UIText).text = this.showValueStrings[i];
            }
            // The settings, recruit and mail buttons appear only for roles the view model allows.
            // A role that may dismiss the guild sees dismiss instead of quit.
            ActorGuildRecord memberRecord = this._guildViewModel.GetMemberRecord(GameData.actor.id);
            this._settingButton.gameObject.SetActive(this._guildViewModel.IsCanChangeGuildSettings(memberRecord.member.roleId));
            this._recruitButton.gameObject.SetActive(this._guildViewModel.IsCanAddMember(memberRecord.member.roleId));
            this._mailButton.gameObject.SetActive(this._guildViewModel.IsCanGuildMail(memberRecord.member.roleId));
            if (this._guildViewModel.IsCanDismissGuild(memberRecord.member.roleId))
            {
                this._quitText.text = APIGame.LOC_TEXT("GUILD_INFO_DISMISS", new object[0]);
                return;
            }
            this._quitText.text = APIGame.LOC_TEXT("GUILD_MAIN_QUIT", new object[0]);
        }
        public override void Hide()
        {
            base.Hide();
            APIGame.eventManager.UnRegister(EventNotifyType.GUILD_SAVE_PREFERENCE, new Action<object>(this.HandleSavePreference));
        }

        private GameObject _guildDataItem;

        private GameObject _guildDataLayout;

        private UIButton _mailButton;

        private UIButton _settingButton;

        private UIButton _recruitButton;

        private UIButton _searchButton;

        private UIButton _quitButton;

        private UIText _mailText;

        private UIText _settingText;

        private UIText _recruitText;

        private UIText _searchText;

        private UIText _quitText;

        private UIText _descriableText;

        private UIComponents _uiComponents;

        private GuildViewModel _guildViewModel;

        private Image _redPoint;

        /// <summary>
        /// Six rows created in InitComponent, one per entry of showsStrings.
        /// </summary>
        private UIComponents[] _fiveComponents = new UIComponents[6];

        /// <summary>
        /// Label keys in the same order as the values in showValueStrings.
        /// </summary>
        private string[] showsStrings = new string[6]
        {
            "GUILD_INFO_DONATIONS_WEEKLY",
            "GUILD_TOTAL_LEVEL",
            "GUILD_INFO_JOIN_TYPE",
            "GUILD_INFO_LOCATION",
            "GUILD_INFO_MIN_ACTORLEVEL",
            "GUILD_DONATION_LIMIT"
        };

        private string[] showValueStrings = new string[6];
    }

    /// <summary>
    /// Chest ranking tab. It shows members who took part in the chest, followed by those who did
    /// not, in one table, with a title giving the current or previous chest level out of 10.
    /// </summary>
    public class GuildChestView : GuildBaseView, ITableViewDataSource
    {
        public GuildChestView(UIComponents uiComponents) : base(uiComponents)
        {
            this._topTitleText = (this.uiComponents.texts[0] as UIText);
            this._scrollRect = this.uiComponents.scrollRects[0];
            this._tableView = this._scrollRect.gameObject.AddComponent<TableView>();
            this._guildMemberObj = this.uiComponents.objs[0];
            this._tableViewMemberCell = this._guildMemberObj.AddComponent<GuildChestMemberCell>();
            this._tableViewMemberCell.transform.SetParent(uiComponents.transform);
            this._tableViewMemberCell.gameObject.SetActive(false);
        }
        /// <summary>
        /// Total rows: participants followed by non-participants.
        /// </summary>
        private int GetRow()
        {
            return _activeCount + _notActiveCount;
        }

        public int GetNumberOfRowsForTableView(TableView tableView)
        {
            return GetRow();
        }

        /// <summary>
        /// The first non-participant row, at index _activeCount, is taller because it also shows
        /// the not-participating header. For example, with 3 participants, row 3 is 129 high and
        /// all other rows are 80.
        /// </summary>
        public float GetHeightForRowInTableView(TableView tableView, int row)
        {
            if (row == _activeCount)
            {
                return 129;
            }

            return 80;
        }

        /// <summary>
        /// Takes the view model's participant and non-participant lists and counts. While a chest
        /// runs, the title shows its level; otherwise it shows the last chest's level, or 0 when
        /// there is none.
        /// </summary>
        public override void Show()
        {
            base.Show();
            this._activeMemberGuildChest = APIGame.viewModelManager.guildViewModel.activeMemberGuildChest;
            this._notActiveMemberGuildChest = APIGame.viewModelManager.guildViewModel.notActiveMemberGuildChest;
            this._activeCount = this._activeMemberGuildChest.Count;
            this._notActiveCount = this._notActiveMemberGuildChest.Count;

            if (APIGame.viewModelManager.guildViewModel.CurrentStartChest() != null)
            { 
                this._topTitleText.text = APIGame.LOC_TEXT("GUILD_CHEST_CURRENT_RESULTS", new object[] { APIGame.viewModelManager.guildViewModel.CurrentStartChest().chestLevel, 10 });
            }
            else
            {
                int chestLevel = 0;
                GuildChestRecordVO tmpGuildChestRecordVO = APIGame.viewModelManager.guildViewModel.LastChestRecordVo();
                if (tmpGuildChestRecordVO != null)
                {
                    chestLevel = tmpGuildChestRecordVO.chestLevel;
                }
                this._topTitleText.text = APIGame.LOC_TEXT("GUILD_CHEST_PREVIOUS_RESULTS", new object[] { chestLevel, 10});
            }
                this.Sort();
        }

        /// <summary>
        /// Only rebinds the data source and scrolls to the top. Rows keep the order of the view
        /// model's lists.
        /// </summary>
        public void Sort()
        {
            this._tableView.dataSource = this;
            this._scrollRect.verticalNormalizedPosition = 1f;
        }

        public override void Hide()
        {
            base.Hide();
        }
        /// <summary>
        /// Same reuse-or-clone flow as the other tables.
        /// </summary>
        public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
        {
            GuildChestMemberCell guildChestMemberCell = tableView.GetReusableCell(this._tableViewMemberCell.reuseIdentifier) as GuildChestMemberCell;
            if (guildChestMemberCell == null)
            {
                guildChestMemberCell = UnityEngine.Object.Instantiate<GuildChestMemberCell>(this._tableViewMemberCell);
                guildChestMemberCell.transform.localScale = Vector3.one;
                guildChestMemberCell.gameObject.SetActive(true);
                guildChestMemberCell.InitComponent();
            }
            guildChestMemberCell.name = "GuildChestMemberCell" + row;
            RefreshChestCell(guildChestMemberCell, row);
            return guildChestMemberCell;
        }

        /// <summary>
        /// Rows below _activeCount come from the participant list. Later rows index the
        /// non-participant list from zero, and only the first of them shows the header. For
        /// example, with 3 participants, row 4 reads non-participant index 1.
        /// </summary>
        public void RefreshChestCell(GuildChestMemberCell memberCell, int row)
        {
            if (row < this._activeCount)
            {
                memberCell.RefreshCell(_activeMemberGuildChest[row], row, false, true);
            }
            else
            {
                memberCell.RefreshCell(_notActiveMemberGuildChest[row - _activeCount], row, row == _activeCount, false);
            }
        }



        /// <summary>
        /// One chest ranking row with the member's rank, points and profile details.
        /// </summary>
        public class GuildChestMemberCell : TableViewCell
        {
            public GuildChestMemberCell()
            {

            }

            /// <summary>
            /// Runs once per cell instance. It sets the not-participating header text and wires the
            /// click, the participant widgets and the rank badge image.
            /// </summary>
            public void InitComponent()
            {
                this._uiComponents = base.GetComponent<UIComponents>();
                this._chestMemberButton = (this._uiComponents.buttons[0] as UIButton);
                this._notPartGameObject = this._uiComponents.objs[0];
                this._partGameObject = this._uiComponents.objs[1];
                _notPartGameObject.GetComponent<UIComponents>().texts[0].text = APIGame.LOC_TEXT("GUILD_CHEST_NOT_IN", new object[0]);
                this._chestMemberButton.touchedScale = 1.0f;
                UIEventTriggerInScrollRect.Get(this._chestMemberButton).onClick = new UIEventTriggerInScrollRect.VoidDelegate(this.OnClickMember);
                UIComponents component = this._partGameObject.GetComponent<UIComponents>();
                this._pUiComponents = component;
                UIComponents component1 = component.objs[0].GetComponent<UIComponents>();
                this._level = (component1.texts[0] as UIText);
                this._headImage = component1.images[0];
                this._headFrame = component1.images[1];
                this._playerNameText = (component.texts[0] as UIText);
                this._roleText = (component.texts[1] as UIText);
                this._rankText = (component.texts[2] as UIText);
                this._killNumText = (component.texts[3] as UIText);
                this._flagImage = component.images[0];
                this._paiziImage = component.images[1];
                this._itemBg = component.images[2];


            }

            /// <summary>
            /// Looks up the full member record by actor id, because the profile view is given an
            /// ActorGuildRecord rather than the chest record.
            /// </summary>
            private void OnClickMember(GameObject obj)
            {
                ActorGuildRecord memberRecord = APIGame.viewModelManager.guildViewModel.GetActorGuildRecord(this._vo.actorId);

                APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildPlayerProfileView_show", memberRecord);
            }

            /// <summary>
            /// Shows the header only when asked, and a rank badge only for the first three
            /// participant rows.
            /// </summary>
            public void RefreshCell(ActorGuildChestVO vo, int row, bool showNotPart, bool active)
            {
                this._vo = vo;
                if (showNotPart)
                {
                    this._notPartGameObject.SetActive(true);

                    
                }
                else
                {
                    this._notPartGameObject.SetActive(false);
                }
                this._paiziImage.gameObject.SetActive(false);
                Log.Debug("guild_chest_rank" + (row + 1));
                if (active)
                {
                    // Rows 0 to 2 use badge sprites guild_chest_rank1 to guild_chest_rank3.
                    if (row <= 2)
                    {
                        int tmpRow = row + 1;
                        this._paiziImage.gameObject.SetActive(true);
                        UIUtils.SetSprite(this._paiziImage, "guild_chest_rank" + tmpRow, null);
                    }
                }

                // The actor's own row gets a different background sprite.
                if (vo.member.actor.id == GameData.actor.id)
                {

                    UIUtils.SetSprite(this._itemBg, "bg_language_2", null);
                }
                else
                {
                    UIUtils.SetSprite(this._itemBg, "item_production_bg", null);
                }
                // The rank number continues through the non-participant rows, so with 3
                // participants the first non-participant shows 4.
                this._rankText.text = (row + 1) + "";
                // Zero or negative points are shown as "0".
                this._killNumText.text = vo.points > 0 ? vo.points.ToString() : "0";
                this._playerNameText.text = vo.member.actor.name;
                this._roleText.text = APIGame.viewModelManager.guildViewModel.GetMemberRoleName(vo.member.roleId);
                this._level.text = vo.member.actor.level.ToString();
                UIUtils.SetSprite(this._flagImage, vo.member.actor.country.icon, null);
                UIUtils.SetSprite(this._headImage, vo.member.actor.face.resource.icon, null);
                UIUtils.SetSprite(this._headFrame, vo.member.actor.title.resource.icon, null);
            }

            private UIComponents _uiComponents;

            private UIComponents _pUiComponents;

            private UIButton _chestMemberButton;

            private GameObject _notPartGameObject;

            private GameObject _partGameObject;

            private UIText _level;

            private UIText _playerNameText;

             private UIText _roleText;

             private UIText _rankText;

             private UIText _killNumText;

            private Image _headImage;

            private Image _headFrame;

            private Image _flagImage;
            private Image _paiziImage;
            private Image _itemBg;

            private ActorGuildChestVO _vo;
        }

        private GuildChestMemberCell _tableViewMemberCell;

        private TableView _tableView;

        private ScrollRect _scrollRect;

        private GameObject _guildMemberObj;
        
        private UIText _topTitleText;


        private List<ActorGuildChestVO> _activeMemberGuildChest;

        private List<ActorGuildChestVO> _notActiveMemberGuildChest;

        /// <summary>
        /// List sizes taken in Show, which the row count and row split depend on.
        /// </summary>
        private int _activeCount;
        private int _notActiveCount;
    }

}
