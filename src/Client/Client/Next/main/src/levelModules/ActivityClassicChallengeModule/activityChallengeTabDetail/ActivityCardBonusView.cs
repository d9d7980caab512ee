/*
 * Shows the reward for one credit level of a PvP event as a stack of hero cards, and runs the
 * claim and the card-flying animation. RefreshData first reads the reward into bonusMercenaryId
 * and bonusAmount, and OnEnter then builds the card stack and the progress bar from those two
 * fields. The buy button asks the view model to claim the reward. On success, a summon view may be
 * shown first, and then the cards fly into the upgrade progress bar. Only after that animation is
 * the close button rewired so it can close the dialog.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class ActivityCardBonusView : MiddleDialog
{
	public const string UI_RES_NAME = "ShopDailyDealHeroDetailPanel";
	public UIButton _closeButton;
	public UIButton _buyButton;
	public GameObject _card;
	public GameObject _cardLayout;
	public GameObject _cardLayout2;
	public UIText _titleName;
	public UIText _rarityText;
	public UIText _name;
	public UIText _purchasedText;
	public UIText _amountText;
	public IconText _costText;
	private StaticalCard _staticalCard;
	private HeroUpgradeProgressbar _progressbar;
	private ActivityChallengeViewModel _viewModel;
	private Animation _progerssAnimator;
	private ActorPvpEventVO _actorPvpEventVO;
	private PvpEventBonusVO _pvpEventBonusVO;
	private int _currentCredit;
	private int bonusMercenaryId;
	private int bonusAmount;

	public ActivityCardBonusView ()
	{
	}

	public override void Init ()
	{
		base.Init ();
		_viewModel = APIGame.viewModelManager.activityChallengeViewModel;
		InitCompnent ();
	}

	/// <summary>
	/// Widget order in the prefab's UIComponents lists is fixed. The card root is objs[0], with its
	/// buttons, texts and objs read by index, and the two card layouts are objs[1] and objs[2].
	/// _staticalCard is a hidden template that is later cloned for every visible card.
	/// </summary>
	private void InitCompnent ()
	{
		_card = uiComponents.objs [0];
		UIComponents tmpComps = _card.GetComponent<UIComponents> ();
		_closeButton = tmpComps.buttons [0] as UIButton;
		_buyButton = tmpComps.buttons [1] as UIButton;
		_name = tmpComps.texts [0] as UIText;
		_rarityText = tmpComps.texts [1] as UIText;
		_titleName = tmpComps.texts [2] as UIText;
		_purchasedText = tmpComps.texts [3] as UIText;
		_costText = tmpComps.texts [4] as IconText;
		_costText.SetStyle (UITextStyleType.YELLOWTEXT_SIZE_30);
		_costText.text = APIGame.LOC_TEXT ("BUTTON_015");
		_amountText = tmpComps.texts [5] as UIText;
		_staticalCard = tmpComps.objs [1].AddComponent<StaticalCard> ();
		_staticalCard.Initialize ();
		_staticalCard.gameObject.SetActive (false);
		_progressbar = tmpComps.objs [0].AddComponent<HeroUpgradeProgressbar> ();
		_progressbar.Initialize ();
		_progerssAnimator = tmpComps.objs [0].GetComponent<Animation> ();
		_cardLayout = uiComponents.objs [1];
		_cardLayout2 = uiComponents.objs [2];
	}

	/// <summary>
	/// data must be a Tuple of the event VO and a credit value, and the credit is the key into the
	/// event's bonuses. For an "award" bonus, only the first award entry is read, and only when it
	/// is a mercenary. Any other bonus type leaves the reward fields with the values from an
	/// earlier call.
	/// </summary>
	public override void RefreshData (object data)
	{
		base.RefreshData (data);
		Tuple<ActorPvpEventVO, int> tmp = data as Tuple<ActorPvpEventVO, int>;
		_actorPvpEventVO = tmp.First;
		_currentCredit = tmp.Second;
		_actorPvpEventVO.pvpEvent.bonuses.TryGetValue (_currentCredit, out _pvpEventBonusVO);
		_progerssAnimator.enabled = false;
		if (_pvpEventBonusVO.bonusType == "award") {
			var awardBonuses = _pvpEventBonusVO.awardBonus.Values.ToList ();
			if (awardBonuses [0].targetType == (int)AcquisitionType.MERCENARY) {
				bonusMercenaryId = awardBonuses [0].targetId;
				bonusAmount = (int)awardBonuses [0].amount;
			}
		} else {
			if (_pvpEventBonusVO.bonusType == "random_card") {
				bonusMercenaryId = _pvpEventBonusVO.cardBonus.mercenaryId;				
				bonusAmount = _pvpEventBonusVO.cardBonus.amount;
			}
		}
	}

	public override void OnEnter ()
	{
		base.OnEnter ();
		UpdateDetail ();
	}

	/// <summary>
	/// After waiting one frame, the previous cards are cleared and one active clone of the template
	/// is added per reward card, capped at 5. For example, bonusAmount 7 shows 5 cards.
	/// </summary>
	IEnumerator SetHeroCard ()
	{
		yield return null;
		TransFormUtil.DestroyChildren (_cardLayout.transform);
		for (int i = 0; i < bonusAmount && i < 5; i++) {
			GameObject tmpObj = UnityEngine.Object.Instantiate (_staticalCard.gameObject, _cardLayout.transform) as GameObject;
			tmpObj.SetActive (true);
		}
	}

	private void UpdateDetail ()
	{
		
		_amountText.text = "x" + bonusAmount;
		_buyButton.gameObject.SetActive (true);
		_purchasedText.gameObject.SetActive (false);
		Mercenary mercenary = DataHelper.GetMercenary (bonusMercenaryId);
		//static and progress
		StaticalCardVO tmpStaticCardVO = StaticalCardVO.Initialize (mercenary);
		_staticalCard.UpdatePrafab (tmpStaticCardVO);
		_staticalCard.UnGrey ();
		StartCoroutine (SetHeroCard ());

		// The progress bar uses the actor's owned mercenary when there is one, and otherwise the
		// base mercenary data.
		ActorMercenary actorMercenary = GameData.actor.GetActorMercenary (mercenary.id);

		UpgradeVO tmpHeroCardVO = actorMercenary != null ? UpgradeVO.Initialize (actorMercenary) : UpgradeVO.Initialize (mercenary);
		_progressbar.UpdatePrafab (tmpHeroCardVO);
		_titleName.text = mercenary.name;
		_name.text = mercenary.name;
		// A rarity outside these four leaves the rarity text with its previous style and text.
		if (mercenary.rarity == (int)MercenaryRarity.COMMON) {
			_rarityText.StyleType = UITextStyleType.GREEN_55;
			_rarityText.text = APIGame.LOC_TEXT ("HERO_DETAIL_VIEW_004");
		} else if (mercenary.rarity == (int)MercenaryRarity.UNCOMMON) {
			_rarityText.StyleType = UITextStyleType.BLUE_45;
			_rarityText.text = APIGame.LOC_TEXT ("HERO_DETAIL_VIEW_005");
		} else if (mercenary.rarity == (int)MercenaryRarity.RARE) {
			_rarityText.StyleType = UITextStyleType.PURPLE_45;
			_rarityText.text = APIGame.LOC_TEXT ("HERO_DETAIL_VIEW_006");
		} else if (mercenary.rarity == (int)MercenaryRarity.LEGENDARY) {
			_rarityText.StyleType = UITextStyleType.YELLOW_35;
			_rarityText.text = APIGame.LOC_TEXT ("HERO_DETAIL_VIEW_007");
		}
	}

	void Update ()
	{
		
	}

	public override void AddListener ()
	{
		base.AddListener ();
		// A delegate made from base.Close calls the base implementation directly, so this button
		// still closes the dialog even though the override below does nothing.
		UIEventTrigger.Get (_closeButton).onClick = base.Close;
		UIEventTrigger.Get (_buyButton).onClick = OnBuyButtonClick;
	}

	/// <summary>
	/// Calls to Close that go through the override have no effect. The dialog closes only through
	/// delegates that call base.Close.
	/// </summary>
	public override void Close (GameObject closeBtnGo = null)
	{
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_closeButton).onClick = null;
		UIEventTrigger.Get (_buyButton).onClick = null;
	}

	private void OnBuyButtonClick (GameObject obj)
	{
		// The callback runs the end sequence only when the returned changes carry acquisitions.
		_viewModel.ClaimPvpEventBonus (_actorPvpEventVO, _currentCredit, delegate(ActorChanges changes) {
			_buyButton.gameObject.SetActive (false);
			_purchasedText.gameObject.SetActive (false);


			if (changes != null && changes.acquisitions != null)
			{
				BuyDailyDealEnd ();
			}


		});
	}

	private void BuyDailyDealEnd ()
	{
		// If the hero counts as new, the summon view is shown first, and the fly-in animation
		// starts once when an "eventClose" event fires on the APIGame object.
		if (GameUtil.CheckHeroIsNew (bonusMercenaryId, bonusAmount)) {
			superFunction.SuperFunction.SuperFunctionCallBack0 tmpCallBack = delegate(int _tmpIndex) {
				PlayBuyEndAnimation ();
			};
			superFunction.SuperFunction.Instance.AddOnceEventListener (APIGame.Instance ().gameObject, "eventClose", tmpCallBack);
			APIGame.viewManager.ShowView<SummonHeroView> (StaticalCardVO.Initialize (DataHelper.GetMercenary (bonusMercenaryId)));
		} else {
			PlayBuyEndAnimation ();
		}
	}

	/// <summary>
	/// Cards fly into the progress bar, each starting 0.1 s after the previous one, with the total
	/// capped at 20. Trace for bonusAmount 7 with 5 cards in the layout: i runs 7,6,5 and spawns
	/// three clones, then i runs 4..1 and moves children 4..1. At i=0 nothing happens because index
	/// is 0. The final delay is 1.0 s.
	/// </summary>
	private void PlayBuyEndAnimation ()
	{
		int amountl = bonusAmount;
		if (amountl > 20) {
			amountl = 20;
		}
		int amount = this._cardLayout.transform.childCount;


		_progerssAnimator.enabled = true;
		Transform target = _progressbar.gameObject.transform;
		int i = amountl;
		float delay = 0.1f;
		int index = amount - 1;

		while (i >= 0 && index >= 0) {
			
			Transform tmpTran1 = this._cardLayout.transform.GetChild (index);
			// While i is at least the child count, extra clones are spawned near the current
			// child. The offset is horizontal, from a vector of length 10 to 20.
			if (i >= amount) {
				var go = UnityEngine.Object.Instantiate (_staticalCard.gameObject, _cardLayout2.transform) as GameObject;

				//radomPos
				Vector2 vt = UnityEngine.Random.insideUnitCircle * 10;
				Vector2 vtr = vt.normalized * (10 + vt.magnitude);
				Vector3 newVt = new Vector3 (vtr.x, 0, 0);
				go.transform.localPosition = tmpTran1.localPosition + newVt;
				go.transform.SetSiblingIndex (0);

				// DO
				var seq = DOTween.Sequence ();

				seq.AppendInterval (delay);
				seq.AppendCallback (delegate {
					go.SetActive (true);
				});
				seq.Append (go.transform.DOScale (0.1f, 0.2f).SetEase (Ease.InBack));
				seq.Join (go.transform.DOMove (target.position, 0.3f));
				// Each Image gets its own material instance, so fading one card does not fade the
				// shared material of the others.
				var imgs = go.transform.GetComponentsInChildren<Image> (true);
				for (int j = 0; j < imgs.Length; j++) {
					var oldMat = imgs [j].material;
					var newMat = UnityEngine.Object.Instantiate (oldMat);
					imgs [j].material = newMat;

					seq.Join (newMat.DOFade (0.5f, 0.3f).SetEase (Ease.InCubic));
				}
				seq.AppendCallback (delegate {
					_progerssAnimator.CrossFade ("ActorMercenaryUpgradeProgressBar", 0);
					UnityEngine.Object.Destroy (go);
				});

			} else if (index != 0) {
				var seq = DOTween.Sequence ();
				seq.InsertCallback (delay, delegate {
					tmpTran1.transform.SetParent (_cardLayout2.transform);
					tmpTran1.SetSiblingIndex (0);

				});
				seq.Append (tmpTran1.DOScale (0.1f, 0.2f).SetEase (Ease.InBack));
				seq.Join (tmpTran1.DOMove (target.position, 0.3f));
				var imgs = tmpTran1.GetComponentsInChildren<Image> (true);
				for (int j = 0; j < imgs.Length; j++) {
					var oldMat = imgs [j].material;
					var newMat = UnityEngine.Object.Instantiate (oldMat);
					imgs [j].material = newMat;
					seq.Join (newMat.DOFade (0.5f, 0.3f).SetEase (Ease.InCubic));
				}
				seq.AppendCallback (delegate {
					_progerssAnimator.CrossFade ("ActorMercenaryUpgradeProgressBar", 0);
					UnityEngine.Object.Destroy (tmpTran1.gameObject);
				});
				index--;
			}
			i--;

			delay += 0.1f;
		}
		// Only when the loop ends with index at 0 is the close button rewired to base.Close and
		// the remaining card greyed, after the total delay. An empty layout starts index at -1 and
		// skips this step.
		if (index == 0) {
			Utils.SetTimeout (delegate {
				UIEventTrigger.Get (_closeButton).onClick = delegate(GameObject closeBtnGo) {
					base.Close (closeBtnGo);
				};
				Transform tmpTran = _cardLayout.transform.GetChild (0);
				tmpTran.gameObject.GetComponent<StaticalCard> ().Grey ();
			}, delay);
		}
		Mercenary mercenary = DataHelper.GetMercenary (bonusMercenaryId);
		ActorMercenary actorMercenary = GameData.actor.GetActorMercenary (mercenary.id);

		// The bar starts bonusAmount below the actor's current count and is then told that
		// bonusAmount was added, so it can animate the gain.
		var upgradeVO = UpgradeVO.Initialize (actorMercenary);
		upgradeVO.amount = upgradeVO.amount - bonusAmount;
		_progressbar.AmoundChanged (upgradeVO, bonusAmount);

	}

	public override void OnExitComplete ()
	{
		base.OnExitComplete ();
		// After the exit finishes, Over is called on the shared QueueAction instance.
		QueueAction.Instance.Over ();
	}
}
