/*
 * Shows a detail dialog for one activity bonus chest and lets the player claim it. Init caches the
 * view model and wires up the prefab's buttons, render camera and award box. RefreshData then
 * takes the player's event record and a credit value, and looks up the bonus for that credit.
 * OnEnter builds the chest model from that bonus, so RefreshData must run before OnEnter. The
 * claim button closes the dialog before it sends the claim through the view model.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using game.views.customComponent;
using gameObjectFactory;

public class ActivityChestBonusView : MiddleDialog
{
	public const string UI_RES_NAME = "ShopChestDetailPanel";
	private Button _closeBtn;
	private Button _buyBtn;
	private Camera _rtCamera;
	private GameObject _chestPos;
	/// <summary>
	/// Holds the chest instance that is currently shown, so that ChangeChestAnimation can destroy
	/// it before it spawns the next one.
	/// </summary>
	private ChestAnimationController _chestAC;
	private UIText _buyBtnLabel;
	private IconText _costLabel;
	private string _chestName;
	private GeneralAwardBox _generalAwardBox;
	private ActivityChallengeViewModel _viewModel;
	private ActorPvpEventVO _actorPvpEventVO;
	private PvpEventBonusVO _pvpEventBonusVO;
	private int _currentCredit;

	public ActivityChestBonusView ()
	{
	}

	public override void Init ()
	{
		base.Init ();
		_viewModel = APIGame.viewModelManager.activityChallengeViewModel;
		InitCompnent ();
	}

	public override void RefreshData (object data)
	{
		base.RefreshData (data);
		// The payload must be a Tuple whose First is the player's event record and whose Second is
		// the credit that serves as the bonus key.
		Tuple<ActorPvpEventVO,int> dic = data as Tuple<ActorPvpEventVO,int>;
		_actorPvpEventVO = dic.First;
		_currentCredit = dic.Second;
		// The same credit later goes to ClaimPvpEventBonus, so the bonus that is shown and the
		// bonus that is claimed use one key.
		_actorPvpEventVO.pvpEvent.bonuses.TryGetValue (_currentCredit, out _pvpEventBonusVO);
		UpdateGeneralAwardBox ();
		UpdateCostLabel ();
	}

	public override void OnEnter ()
	{
		base.OnEnter ();
		ChangeChestAnimation ();
	}

	private void ChangeChestAnimation ()
	{
		// Each OnEnter destroys the last chest first, so reopening the dialog does not stack a
		// second model under _chestPos.
		if (_chestAC != null) {
			UnityEngine.Object.Destroy (_chestAC.gameObject);
		}
		_chestName = _pvpEventBonusVO.chestBonus.resource.animation;
		Action<GameObject> change = delegate(GameObject obj) {
			// Passing false keeps the object's local transform, so it takes its position from
			// _chestPos rather than its old world position.
			obj.transform.SetParent (_chestPos.transform, false); 
			// The FontUI layer is the only layer _rtCamera draws, which puts the chest into the
			// camera's render.
			TransfromUtils.SetTransforLayer (obj, "FontUI", true);
			Animator anim = obj.GetComponent<Animator> ();
			_chestAC = obj.AddComponent<ChestAnimationController> ();
			_chestAC.animator = anim;
			_chestAC.ChestState = ChestState.idle;
		} ;
		GameObjectFactory.Instance.GetGameObject (_chestName, change);
	}

	private void UpdateGeneralAwardBox ()
	{
		_generalAwardBox.UpdatePrafab (AwardVO.Initialize (_pvpEventBonusVO.chestBonus));
	}

	private void UpdateCostLabel ()
	{
		_costLabel.text = APIGame.LOC_TEXT ("BUTTON_015");
		_costLabel.StyleType = UITextStyleType.Button_Normal_White_18;
	}

	private void InitCompnent ()
	{
		_closeBtn = uiComponents.buttons [0];
		_buyBtn = uiComponents.buttons [1];
		_rtCamera = uiComponents.objs [1].GetComponent<Camera> ();
		_chestPos = uiComponents.objs [2];
		// Builds a mask with only the FontUI bit set. If that layer's index is 8, Math.Pow gives
		// 256, so the camera culls every other layer.
		_rtCamera.cullingMask = (int)Math.Pow (2, LayerMask.NameToLayer ("FontUI"));

		UIComponents comp = _buyBtn.GetComponent<UIComponents> ();
		_costLabel = comp.texts [1] as IconText;
		_costLabel.SetStyle (UITextStyleType.Button_Normal_White_18);
		_generalAwardBox = uiComponents.objs [0].AddComponent<GeneralAwardBox> ();
		_generalAwardBox.Initialize ();
	}

	private void ClaimPVpEventBonus (GameObject go)
	{
		Close ();
		// The dialog has already closed at this point, and the result callback is empty, so
		// nothing in this view reacts to the returned changes.
		_viewModel.ClaimPvpEventBonus (_actorPvpEventVO, _currentCredit, delegate(ActorChanges changes) {
		});
	}

	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get (_closeBtn).onClick = new UIEventTrigger.VoidDelegate (Close);
		UIEventTrigger.Get (_buyBtn).onClick = new UIEventTrigger.VoidDelegate (ClaimPVpEventBonus);
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_closeBtn).onClick = null;
		UIEventTrigger.Get (_buyBtn).onClick = null;
	}
}
