/*
 * Shows the chest that the player has earned in an activity event and opens it when the chest
 * image is clicked. RefreshData stores the event record, and OnEnter fills in the labels and loads
 * the chest for the current credit. Close is overridden to do nothing, so the only way this dialog
 * closes is after the chest has been opened.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ActivityChestView : MiddleDialog
{
	public const string UI_RES_NAME = "ActivityChestPanel";
	private ActivityChallengeViewModel _viewModel;
	private ChestAnimation _chapterChest;
	private UIText _titleText;
	private UIText _winsText;
	private UIText _countText;
	private UIText _chestRatityText;
	private UIText _bottomText;
	private GameObject _cameraItem;
	private GameObject _chestPos;
	private GameObject _boxLight;
	private Image _chestBg;
	private ActorPvpEventVO _actorPvpEventVO;

	public ActivityChestView ()
	{
	}

	public override void Init ()
	{
		base.Init ();
		_viewModel = APIGame.viewModelManager.activityChallengeViewModel;
		InitCompnent ();
	}

	public void InitCompnent ()
	{
		_titleText = uiComponents.texts [0] as UIText;
		_winsText = uiComponents.texts [1] as UIText;
		_countText = uiComponents.texts [2] as UIText;
		_chestRatityText = uiComponents.texts [3] as UIText;
		_bottomText = uiComponents.texts [4] as UIText;
		_chestBg = uiComponents.images [0];
		_cameraItem = uiComponents.objs [0];
		_chapterChest = _cameraItem.AddComponent<ChestAnimation> ();
		_chapterChest.Initialize ();
		_chestPos = uiComponents.objs [1];
		_boxLight = uiComponents.objs [2];
	}

	public override void RefreshData (object data)
	{
		base.RefreshData (data);
		_actorPvpEventVO = data as ActorPvpEventVO;
	}

	public override void OnEnter ()
	{
		base.OnEnter ();
		UpdateView ();
		UpdateAward ();
	}

	private void UpdateView ()
	{
		_titleText.text = APIGame.LOC_TEXT ("ACTIVITY_VIEW_010");
		_winsText.text = APIGame.LOC_TEXT ("ACTIVITY_VIEW_004");
		_countText.text = _actorPvpEventVO.credit.ToString ();
		_chestRatityText.text = APIGame.LOC_TEXT ("ACTIVITY_VIEW_011");
		_bottomText.text = APIGame.LOC_TEXT ("MINE_ARENA_019");
	}

	private void UpdateAward ()
	{
		// The event's chests are indexed by the player's current credit, which is the same value
		// that _countText displays.
		Chest chest = _actorPvpEventVO.pvpEvent.chests [_actorPvpEventVO.credit];
		// PlayAnimation is passed as the load callback, so the unlocked state plays only once the
		// animation resource has loaded.
		_chapterChest.UpdateAnimation (chest.resource.animation, delegate {
			_chapterChest.PlayAnimation (ChestState.unlocked);
		});
	}

	public override void AddEffectToView ()
	{
		base.AddEffectToView ();
		UIEventTrigger.Get (_chestBg).onClick = new UIEventTrigger.VoidDelegate (OnChestClick);
	}

	public override void Close (GameObject closeBtnGo = null)
	{
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_chestBg).onClick = null;
	}

	private void OnChestClick (GameObject obj)
	{
		// A click does nothing while the record has no chest.
		if (_actorPvpEventVO.chest != null) {
			_viewModel.OpenPvpEventChest (_actorPvpEventVO, delegate {
				base.Close ();
				// After the chest opens, all views are cleared. If the dashboard still lists
				// events, the LoginModule is asked to show the challenge view again; otherwise the
				// player returns with no view on the stack.
				if (GameData.initialBean.pvpEventDashboard != null && GameData.initialBean.pvpEventDashboard.record != null && GameData.initialBean.pvpEventDashboard.record.events != null && GameData.initialBean.pvpEventDashboard.record.events.Count != 0) {
					APIGame.viewManager.PopAllView ();
					APIGame.moduleManager.DispaterEventToModule ("LoginModule", "ActivityChallengeView_show");
				} else {
					APIGame.viewManager.PopAllView ();
				}
			});
		}
	}
}
