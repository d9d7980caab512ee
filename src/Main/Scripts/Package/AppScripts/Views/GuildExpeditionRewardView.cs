/*
 * Plays the reward reveal for a guild expedition boss: a chest model opens, then face-down cards
 * are flipped one by one to show each acquisition. RefreshData stores the ActorChanges, and
 * UpdateUI loads the chest for the current boss reward. When the model arrives, the chest
 * animation starts, a 1-second timeout is armed and the card row matching the acquisition count is
 * built. OpenChest runs once, from the timeout or an animation event. Each clicked card queues its
 * index, and each "reversal" event fills one card. The close button appears after all cards are
 * opened.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class GuildExpeditionRewardView : BigDialog{
	public const string UI_RES_NAME = "GuildExpeditionRewardPanel";
	private GuildViewModel _guildViewModel;
	private Image _rewardIcon;
	private List<GameObject> _rewardTypeList;
	private GameObject _pose;
	private GameObject _particle;
	/// <summary>
	/// Acquisition count minus OFFSET picks the card row. For example, 3 acquisitions select
	/// _rewardTypeList[1], so counts 2 to 8 map onto the seven rows.
	/// </summary>
	private const int OFFSET = 2;
	private GameObject _curBtnRoot;
	private GameObject _chestModelObj = null;
	private GameObject _CardItemObj;
	private GameObject _chestPose;
	private Animation _chestAnimation;
	private List<GameObject> _effectObjList;
	private UIButton _closeBtn;
	private UIText _closeBtnText;
	private ActorChanges _actorChanges;
	private List<bool> _openedCards;
	private List<GameObject> _rewardObjs;
	private List<UIComponents> _rewardComs;
	/// <summary>
	/// Handle of the pending auto-open timeout; 0 means none is armed.
	/// </summary>
	private long _timerOut = 0;
	/// <summary>
	/// Set by the first OpenChest call so the timeout and the animation event cannot both open the
	/// chest; ResetUI clears it on exit.
	/// </summary>
	private bool _bDontAllowCall = false;
    /// <summary>
    /// Card indexes in click order; ReversalChest takes them first-in first-out, pairing each flip
    /// event with the earliest clicked card.
    /// </summary>
    private Queue<int> queIndex = new Queue<int>();
    public GuildExpeditionRewardView () {}

	public override void Init(){
		base.Init();
		InitComment();
		_guildViewModel = APIGame.viewModelManager.guildViewModel;
	}

	private void InitComment(){
		_closeBtn = uiComponents.buttons [0] as UIButton;
		_closeBtnText = uiComponents.texts [0] as UIText;

		_rewardIcon = uiComponents.images [0];

		_rewardTypeList = new List<GameObject> ();
		_rewardTypeList.Add (uiComponents.objs[0]);
		_rewardTypeList.Add (uiComponents.objs[1]);
		_rewardTypeList.Add (uiComponents.objs[2]);
		_rewardTypeList.Add (uiComponents.objs[3]);
		_rewardTypeList.Add (uiComponents.objs[4]);
		_rewardTypeList.Add (uiComponents.objs[5]);
		_rewardTypeList.Add (uiComponents.objs[6]);

		_pose = uiComponents.objs[7];
		_particle = uiComponents.objs[8];
		_CardItemObj = uiComponents.objs[9];
		_chestPose = uiComponents.objs [10];
		_chestAnimation = _chestPose.GetComponent<Animation> ();

		_closeBtnText.text = APIGame.LOC_TEXT("BUTTON_010");
		// The chest animation fires "chest_pose_move" into OpenChest, which competes with the
		// 1-second timeout armed in CreateChest.
		superFunction.SuperFunction.Instance.AddEventListener (_chestPose, "chest_pose_move", OpenChest);

	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		// Other data types keep the previous ActorChanges, which CheckRewardLevelType reads.
		if (data is ActorChanges) {
			_actorChanges = data as ActorChanges;
		}
		UpdateUI ();
	}


	public override void OnExit ()
	{
		base.OnExit ();
		ResetUI ();
	}

	public override void OnBackKeyHandler ()
	{
		// The back key is ignored until the close button is shown.
		if (_closeBtn.gameObject.activeSelf) {
			base.OnBackKeyHandler();
		}
	}

	/// <summary>
	/// Resets only the chest guard, timer handle and visible widgets; the card lists are rebuilt by
	/// the next CheckRewardLevelType.
	/// </summary>
	void ResetUI ()
	{
		_bDontAllowCall = false;
		_timerOut = 0;
		_particle.SetActive (false);
		_rewardIcon.gameObject.SetActive (false);
		_closeBtn.gameObject.SetActive (false);
		if (_rewardTypeList != null) {
			foreach (var item in _rewardTypeList) {
				item.SetActive (false);
			}
		}
	}

	/// <summary>
	/// 更新UI
	/// </summary>
	public void UpdateUI(){
		BossReward reward = _guildViewModel.GetCurBossReward ();
		Resource rc = DataHelper.GetResource (reward.resourceCode);
		_chestPose.SetActive (true);
		CreateChest (rc.animation, CheckRewardLevelType);
	}
	/// <summary>
	///　参加物品数量，初始化对应按钮ers
	/// </summary>
	void CheckRewardLevelType()
	{
		// Expects between 2 and 8 acquisitions; see OFFSET.
		_curBtnRoot = _rewardTypeList [_actorChanges.acquisitions.Count - OFFSET];
		_openedCards = new List<bool> ();
		_rewardObjs = new List<GameObject> ();
		_rewardComs = new List<UIComponents> ();
		// Cards are created once per row: if the first slot is empty, pooled cards are spawned and
		// wired into every slot. Later openings reuse the existing children and their handlers.
		bool firstCreate = _curBtnRoot.transform.GetChild (0).childCount == 0;
		for (int i = 0; i < _curBtnRoot.transform.childCount; i++) {
			_openedCards.Add (false);
			GameObject itemObj;
			if (firstCreate) {
				itemObj = GameObjectPool.GetObject (_CardItemObj).obj;
				itemObj.transform.SetParent (_curBtnRoot.transform.GetChild (i), false);
				itemObj.transform.localPosition = Vector3.zero;
				UIEventTrigger.Get (itemObj.GetComponent<UIButton> ()).onClick = OpenCard;
				superFunction.SuperFunction.Instance.AddEventListener (itemObj, "reversal", ReversalChest);
				itemObj.SetActive (true);
			} else {
				itemObj = _curBtnRoot.transform.GetChild (i).GetChild (0).gameObject;
			}
			_rewardObjs.Add (itemObj);
			_rewardComs.Add (itemObj.GetComponent<UIComponents>());
			SetCardItem (false, i);
		}
	}
	void SetCardItem (bool bOpened, int i)
	{
		// Index i is both the card slot and the acquisition index, so slot i always shows
		// acquisitions[i].
		UIComponents uiCom = _rewardComs [i];
		uiCom.texts [0].gameObject.SetActive (bOpened);
		if (bOpened) {
			// Mercenary sprites are set only in CheckNewHero's callback; the border uses the
			// mercenary rarity, and objs[0] shows only for orange-quality acquisitions.
			if (_actorChanges.acquisitions [i].targetType == (int)ActorAcquisitionType.MERCENARY) {
				List<Acquisition> heroesList = new List<Acquisition> ();
				heroesList.Add (_actorChanges.acquisitions [i]);
				APIGame.viewModelManager.shopViewModel.CheckNewHero (heroesList, 0, () => {
					Mercenary mc = DataHelper.GetMercenary (_actorChanges.acquisitions [i].targetId);
					UIUtils.SetSprite (uiCom.images [0], mc.resource.icon);
					UIUtils.SetSprite (uiCom.images [1], "hero_card_border_" + mc.rarity);
					if (_actorChanges.acquisitions [i].rarity == (int)Common.Enum.Quality.ORANGE){
						uiCom.objs[0].SetActive(true);
					}else{
						uiCom.objs[0].SetActive(false);
					}
				});

			} else if(_actorChanges.acquisitions [i].targetType == (int)ActorAcquisitionType.RESOURCE && _actorChanges.acquisitions [i].targetId == 91){
				//if to gold icon
				Utils.SetTimeout (() => {
					// Runs 0.2 s after the card is filled and notifies PRODUCT_DROP with this
					// card's world position and only this acquisition.
					GamePruduct pro;
					GamePruduct gp = new GamePruduct();
					gp.startGO = _rewardObjs[i].transform.position;
					gp.data = new List<Acquisition>() { _actorChanges.acquisitions[i] };
					pro = gp;

					GameData.actor.Notify("PRODUCT_DROP", pro);
				}, 0.2f);
				// Resource id 91 is drawn with the gold icon and border 0.
				UIUtils.SetSprite (uiCom.images [0], "icon_gold");
				UIUtils.SetSprite (uiCom.images [1], "hero_card_border_" + 0);
				uiCom.objs[0].SetActive(false);
			}
			// The amount caption and face-up icon apply to every opened card; images[2] is the
			// card back.
			uiCom.texts [0].text = APIGame.LOC_TEXT ("GUILD_EXPEDITION_020", _actorChanges.acquisitions [i].amount);
			uiCom.images [0].gameObject.SetActive (true);
			uiCom.images [2].gameObject.SetActive (false);
		} else {
			UIUtils.SetSprite (uiCom.images [2], "cardBg_0");
			uiCom.images [0].gameObject.SetActive (false);
			uiCom.images [2].gameObject.SetActive (true);
		}

	}
	/// <summary>
	/// 播放chest_pose_start动画并创建宝箱模型
	/// </summary>
	/// <param name="chestName">宝箱模型名字</param>
	void CreateChest (string chestName, System.Action callBack = null)
	{
		// Any earlier chest model is destroyed first; the new one arrives asynchronously through
		// the factory callback.
		if (_chestModelObj != null) {
			GameObject.Destroy (_chestModelObj);
		}
		_chestModelObj = null;
		System.Action<GameObject> result = (GameObject obj) => {
			_chestModelObj = obj;
			_chestModelObj.transform.GetChild(2).gameObject.SetActive(false);
			obj.transform.SetParent (_pose.transform, false);
			TransfromUtils.SetTransforLayer(obj, "FontUI", true);
			UIUtils.ResetAnimationTime(_chestAnimation, "chest_pose_start");
			APIGame.audioManager.PlaySoundFx ("audio_guild_expedition_claim", "audio_guild_expedition_claim", false);
			_chestAnimation.Play("chest_pose_start");
			// Arms a 1-second call to OpenChest(1); whichever of this timer and the animation
			// event comes first opens the chest.
			_timerOut = Utils.SetTimeout (() => {
				OpenChest (1);
			}, 1);
			// The card row is built as soon as the chest starts, and OpenChest later makes it
			// visible.
			if (callBack != null) {
				callBack ();
			}
		};
		gameObjectFactory.GameObjectFactory.Instance.GetGameObject (chestName, result);
	}
	/// <summary>
	/// 打开宝箱
	/// </summary>
	void OpenChest(int value){
		if (_bDontAllowCall) {
			return;
		}
		_bDontAllowCall = true;
		// Cancels the pending timeout when the animation event arrives first.
		if (_timerOut != 0) {
			Utils.ClearTimeout (_timerOut);
			_timerOut = 0;
		}
		Log.Debug ("OpenChest=================>>>>" + value);
		GameObject.Destroy (_chestModelObj);
		_particle.SetActive (true);
		_curBtnRoot.SetActive (true);
		BossReward reward = _guildViewModel.GetCurBossReward ();
		Resource rc = DataHelper.GetResource (reward.resourceCode);
		UIUtils.SetSprite (_rewardIcon, rc.image);
		_rewardIcon.gameObject.SetActive (true);
		
	}
	/// <summary>
	/// Triggered by a card's "reversal" event; fills the card whose index was queued earliest.
	/// </summary>
	void ReversalChest(int value){
		SetCardItem (true, queIndex.Dequeue());
		int n = 0;
		// Counts cards marked opened in OpenCard; when that equals the slot count, the close
		// button appears.
		foreach (var item in _openedCards) {
			if (item) {
				n++;
			}
		}
		if (n == _curBtnRoot.transform.childCount) {
			_closeBtn.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// 翻开按钮播动画、显示奖励
	/// </summary>
	void OpenCard(GameObject go)
	{
		// Finds the slot holding the clicked card; a click on an already flipped card is ignored.
		for (int i = 0; i < _curBtnRoot.transform.childCount; i++) {
			if (go == _curBtnRoot.transform.GetChild (i).GetChild (0).gameObject) {
				if (_openedCards [i]) {
					return;
				}
                queIndex.Enqueue(i);
				Animation ani = go.GetComponent<Animation> ();
				UIUtils.ResetAnimationTime (ani, "ReversalAni");
				ani.Play ("ReversalAni");
				_openedCards [i] = true;
			}
		}
	}

	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get(_closeBtn).onClick = Close;
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_closeBtn).onClick = null;
	}
}
