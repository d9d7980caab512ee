/*
 * Builds the PVP menu with three entries: mine arena, ladder and duel. Init caches UI parts by
 * fixed index and registers a header-text update. Each Show re-checks the "mine" and "arena" game
 * functions and switches each entry between a normal state and a darkened state with a lock
 * overlay and close message. The mine and ladder clicks check the same functions again, then
 * request a dashboard from GameService and, on success, pass the result on to the matching module.
 * The duel click only shows a toast.
 */
using UnityEngine;
using UnityEngine.UI;
public class PVPMenuView : BaseView
{
	public const string UI_RES_NAME = "PVPMenuPanel";

	private UIButton _menuBtn1;
	private UIButton _menuBtn2;
	private UIButton _menuBtn3;
	private UIText _menuText1;
	private UIText _menuText2;
	private UIText _menuText3;
	private UIText _openTimeText;
	private GameObject _secondLock;
	private GameObject _firstLock;
	private UIText _secondLockText;
	private UIText _firstLockText;

	private static ServiceResponseHandler dei;
	private static ServiceResponseHandler dej;
	
	public PVPMenuView()
	{
	}

	public override void Init()
	{
		base.Init();
		// The view is registered as a full-screen modal window.
		viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
		this.InitComponent();
		// Only the first two buttons get the 1.02 pressed scale; the duel button keeps its
		// default.
		float num = this._menuBtn2.touchedScale = (this._menuBtn1.touchedScale = 1.02f);
		// The handler runs on every view-stack change and only acts when this view ends up on top,
		// re-sending the header title each time the menu comes back into focus.
		APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, delegate(object stackTopView)
		{
			if ((stackTopView as BaseView) == this)
			{
				APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, new object[]
				{
					APIGame.LOC_TEXT("MAIN_CITY_013", new object[0])
				});
			}
		});
	}

	private void InitComponent()
	{
		// The UI indices are fixed. "first" means the mine entry (objs[4], texts[5]) and "second"
		// means the arena/ladder entry (objs[3], texts[4]). texts[3] is the open-time label and is
		// fetched last.
		this._menuBtn1 = (this.uiComponents.buttons[0] as UIButton);
		this._menuBtn2 = (this.uiComponents.buttons[1] as UIButton);
		this._menuBtn3 = (this.uiComponents.buttons[2] as UIButton);
		this._menuText1 = (uiComponents.texts[0] as UIText);
		this._menuText2 = (uiComponents.texts[1] as UIText);
		this._menuText3 = (uiComponents.texts[2] as UIText);
		this._secondLock = this.uiComponents.objs[3];
		this._secondLockText = (uiComponents.texts[4] as UIText);
		this._firstLock = this.uiComponents.objs[4];
		this._firstLockText = (uiComponents.texts[5] as UIText);
		this._menuText1.text = APIGame.LOC_TEXT("MINE_ARENA_001", new object[0]);
		this._menuText2.text = APIGame.LOC_TEXT("PVP_MENU_002", new object[0]);
		this._menuText3.text = APIGame.LOC_TEXT("PVP_MENU_003", new object[0]);
        this._openTimeText = (this.uiComponents.texts[3] as UIText);
	}

	/// <summary>
	/// Show can run many times, so each branch undoes what the other branch does: the shown/hidden
	/// state of lock and label, and dark versus un-greyed graphics. The arena block drives objs[1]
	/// and the mine block drives objs[0].
	/// </summary>
	public override void Show()
	{
		base.Show();
		GameFunction gameFunction = DataHelper.GetGameFunction("arena");
		GameObject gameObject = this.uiComponents.objs[1];
		MaskableGraphic[] componentsInChildren = gameObject.GetComponentsInChildren<MaskableGraphic>();
		
		if (gameFunction.CheckActive())
		{
			this._secondLock.gameObject.SetActive(false);
			this._menuText2.gameObject.SetActive(true);
			// Un-greys the label itself, which a locked pass may have left hidden or darkened.
			UIUtils.UnGreyImage(this._menuText2.GetComponent<MaskableGraphic>());
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				MaskableGraphic graphic = componentsInChildren[i];
				UIUtils.UnGreyImage(graphic);
			}
		}
		else
		{
			for (int j = 0; j < componentsInChildren.Length; j++)
			{
				MaskableGraphic graphic2 = componentsInChildren[j];
				UIUtils.DarkImage(graphic2);
			}
			this._secondLock.gameObject.SetActive(true);
			this._menuText2.gameObject.SetActive(false);
			this._secondLockText.text = gameFunction.closeMessage;
			// This runs after the darkening loop. If the lock lies under objs[1], its graphics are
			// brought back to normal colour, so the close message stays readable on the dark
			// entry.
			MaskableGraphic[] componentsInChildren2 = this._secondLock.GetComponentsInChildren<MaskableGraphic>();
			foreach (MaskableGraphic graphic3 in componentsInChildren2)
			{
				UIUtils.UnGreyImage(graphic3);
			}
		}
		
		GameFunction gameFunction2 = DataHelper.GetGameFunction("mine");
		
		GameObject gameObject2 = this.uiComponents.objs[0];
		MaskableGraphic[] componentsInChildren3 = gameObject2.GetComponentsInChildren<MaskableGraphic>();
		if (gameFunction2.CheckActive())
		{
			this._firstLock.gameObject.SetActive(false);
			this._menuText1.gameObject.SetActive(true);
			UIUtils.UnGreyImage(this._menuText1.GetComponent<MaskableGraphic>());
			for (int k = 0; k < componentsInChildren3.Length; k++)
			{
				MaskableGraphic graphic4 = componentsInChildren3[k];
				UIUtils.UnGreyImage(graphic4);
			}
		}
		else
		{
			for (int l = 0; l < componentsInChildren3.Length; l++)
			{
				MaskableGraphic graphic5 = componentsInChildren3[l];
				UIUtils.DarkImage(graphic5);
			}
			this._firstLock.gameObject.SetActive(true);
			this._menuText1.gameObject.SetActive(false);
			this._firstLockText.text = gameFunction2.closeMessage;
			MaskableGraphic[] componentsInChildren4 = this._firstLock.GetComponentsInChildren<MaskableGraphic>();
			foreach (MaskableGraphic graphic6 in componentsInChildren4)
			{
				UIUtils.UnGreyImage(graphic6);
			}
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// The open-time label is hidden every time the view is entered; nothing in this view shows
		// it again.
		this._openTimeText.gameObject.SetActive(false);
	}

	public override void AddListener()
	{
		base.AddListener();
		// Assigning onClick replaces the previous handler, so calling this more than once does not
		// stack callbacks. RemoveListener sets the same three back to null.
		UIEventTrigger.Get(this._menuBtn1).onClick = new UIEventTrigger.VoidDelegate(this.OnMineClick);
		UIEventTrigger.Get(this._menuBtn2).onClick = new UIEventTrigger.VoidDelegate(this.OnLadderClick);
		UIEventTrigger.Get(this._menuBtn3).onClick = new UIEventTrigger.VoidDelegate(this.OnDuelClick);
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(this._menuBtn1).onClick = null;
		UIEventTrigger.Get(this._menuBtn2).onClick = null;
		UIEventTrigger.Get(this._menuBtn3).onClick = null;
	}

	private void OnMineClick(GameObject go)
	{
        GameFunction gameFunction = DataHelper.GetGameFunction("mine");
        // The active state is checked again at click time, because it may have changed since Show
        // drew the entry. When locked, the close message is shown for 2 seconds and no request is
        // sent.
        if (!gameFunction.CheckActive())
        {
            Toast.Show(gameFunction.closeMessage, 2.0f, UITextStyleType.IMPORTANT_TIP);
            return;
        }
		HUDView.Show(null);
		GameService.MineDashboard(delegate(ServiceResponse response)
		{
			// The HUD shown before the request is removed first, whatever the outcome.
			HUDView.Remove();
            if (GameUtil.CheckResponse(response, true, true))
            {
                Result<ActorSegPvpDashboard> result = response.message as Result<ActorSegPvpDashboard>;
                ActorSegPvpDashboard actorSegPvpDashboard = result.result;
                // The module show event goes out before the dashboard notify; the ladder callback
                // sends these two in the reverse order. After them, an analytics action is sent
                // with the actor's level as a string.
                APIGame.moduleManager.DispaterEventToModule("ArenaModule", "MineArena_show", null);
                actorSegPvpDashboard.Notify("seg_dashboard_changed", actorSegPvpDashboard);
                APIGame.ddnaManager.SendUserAction("mine", "enter", actorSegPvpDashboard.actorState.level.ToString(), string.Empty, string.Empty);
            }
		});
	}

	private void OnLadderClick(GameObject go)
	{
        GameFunction gameFunction = DataHelper.GetGameFunction("arena");
        if (!gameFunction.CheckActive())
        {
            Toast.Show(gameFunction.closeMessage, 2.0f, UITextStyleType.IMPORTANT_TIP);
            return;
        }
		HUDView.Show(null);
		GameService.PvpLadderDashboard(delegate(ServiceResponse response)
		{
			HUDView.Remove();
			if (GameUtil.CheckResponse(response, false, true))
			{
				Result<ActorPvpLadderDashboard> result = response.message as Result<ActorPvpLadderDashboard>;
				ActorPvpLadderDashboard actorPvpLadderDashboard = result.result;
				// A status of -1 in a successful response is treated as unavailable and gets the
				// same LADDER_TEXT_35 toast as error code 9003 below. Any other status notifies
				// the dashboard and opens the ladder module.
				if (actorPvpLadderDashboard.status == -1)
				{
					Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_35", new object[0]), 2f, UITextStyleType.IMPORTANT_TIP);
				}
				else
				{
					actorPvpLadderDashboard.Notify("ladder_dashboard_changed", actorPvpLadderDashboard);
					APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderActivated_show", null);
				}
			}
			else
			{
                if (response.error.errorCode == 9003)
                {
					Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_35", new object[0]), 2f, UITextStyleType.IMPORTANT_TIP);
                }
                else
                {
                    // For any other error, the whole response is JSON-encoded and shown raw in the
                    // toast.
                    Toast.Show(JSON.Encode(response), 2f, UITextStyleType.IMPORTANT_TIP);
                }
			}
		});
	}

	private void OnDuelClick(GameObject go)
	{
		// Duel never opens a screen; each click only shows this 1-second tip.
		Toast.Show(APIGame.LOC_TEXT("MAIN_CITY_015", new object[0]), 1f, UITextStyleType.IMPORTANT_TIP);
	}
}
