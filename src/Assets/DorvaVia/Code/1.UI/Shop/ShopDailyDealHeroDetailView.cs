/*
 * Shows a daily-deal hero offer. UpdateDetail fills a template card, the price, the rarity, the
 * progress bar and up to five card copies in the first layout. A completed purchase hides the buy
 * button and removes the close handler. The view model's BuyDailyDealEnd event, subscribed in
 * AddListener, runs the reward sequence, which may first wait for a summon view to close. The
 * sequence flies cards into the progress bar one by one and restores closing once every layout
 * card but the first has flown. Close is overridden with an empty body, so the dialog closes
 * through base.Close.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using gameObjectFactory;
using superFunction;

public class ShopDailyDealHeroDetailView : MiddleDialog
{
	public const string UI_RES_NAME = "ShopDailyDealHeroDetailPanel";

    /// <summary>
    /// These public fields are overwritten in InitCompnent from the card's UIComponents, so values
    /// set elsewhere do not survive Init.
    /// </summary>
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

    /// <summary>
    /// The template that UpdateDetail fills and that every card copy in this file is cloned from.
    /// </summary>
    private StaticalCard _staticalCard;
    private HeroUpgradeProgressbar _progressbar;
    
    private ShopViewModel _viewModel;
    /// <summary>
    /// Animation on the progress bar object. It is disabled on each refresh and enabled when the
    /// reward sequence starts.
    /// </summary>
    private Animation _progerssAnimator;
    private ActorGoodsDetailVO _actorGoodsDetailVo;



    public override void Init() {
        base.Init();

        _viewModel = APIGame.viewModelManager.shopViewModel;

        InitCompnent();

        InitStaticalLabel();
    }

    public override void RefreshData(object data) {
        base.RefreshData(data);

        _actorGoodsDetailVo = data as ActorGoodsDetailVO;
        _progerssAnimator.enabled = false;

        UpdateDetail();
    }

    private void InitStaticalLabel() {
        _purchasedText.text = APIGame.LOC_TEXT("SHOP_TEXT_51");
    }

	private void InitCompnent() {
		_card = uiComponents.objs[0];
		// Buttons and texts come from the card's own UIComponents, while both card layouts come
		// from the dialog's list. The indices must match the prefab order.
		var components = _card.GetComponent<UIComponents>();
		_closeButton = components.buttons[0] as UIButton;
        _buyButton = components.buttons[1] as UIButton;
        
        _name = components.texts[0] as UIText;
        _rarityText = components.texts[1] as UIText;
        _titleName = components.texts[2] as UIText;
        _purchasedText = components.texts[3] as UIText;
		_costText = components.texts[4] as IconText;
        _costText.SetStyle(UITextStyleType.UI_STYLE_94);
        _amountText = components.texts[5] as UIText;


		_staticalCard = components.objs[1].AddComponent<StaticalCard>();
		_staticalCard.Initialize();
		// Kept inactive so it serves only as a clone source. Clones of an inactive object start
		// inactive and are activated explicitly.
		_staticalCard.gameObject.SetActive(false);

        _progressbar = components.objs[0].AddComponent<HeroUpgradeProgressbar>();
        _progressbar.Initialize();
        _progerssAnimator = components.objs[0].GetComponent<Animation>();

        _cardLayout = uiComponents.objs[1];
        _cardLayout2 = uiComponents.objs[2];
    }

    private void UpdateDetail()
    {
        if (_actorGoodsDetailVo.config.price.value == 0) {
            _costText.text = APIGame.LOC_TEXT("SHOP_TEXT_52");
        } else {
            _costText.text = StringUtils.fmt("$<1><img src=$<2> scale=1/>", _actorGoodsDetailVo.config.price.value, _actorGoodsDetailVo.config.currency.resource.tinyIcon);
        }

        // For example, an amount of 3 shows x3.
        _amountText.text = "x" + _actorGoodsDetailVo.reward.amount;

        Mercenary m = DataHelper.GetMercenary(_actorGoodsDetailVo.reward.targetId);
        StaticalCardVO sCardVO = StaticalCardVO.Initialize(m);
        _staticalCard.UpdatePrafab(sCardVO);

        //已经购买
        if (_actorGoodsDetailVo.status == 1) {
            _buyButton.gameObject.SetActive(false);
            _purchasedText.gameObject.SetActive(true);
            _staticalCard.Grey();
        } else {
            _buyButton.gameObject.SetActive(true);
            _purchasedText.gameObject.SetActive(false);
            _staticalCard.UnGrey();
        }

        // Rebuilds the layout with one active copy per unit of reward, capped at five, so an
        // amount of 8 gives five copies. The copies are made after the template was filled and
        // greyed or ungreyed.
        TransFormUtil.DestroyChildren(_cardLayout.transform);
        for (int i = 0; i < _actorGoodsDetailVo.reward.amount && i < 5; i++) {
            GameObject cardObj = GameObject.Instantiate(_staticalCard.gameObject, _cardLayout.transform);
            cardObj.SetActive(true);
        }
        ActorMercenary am = GameData.actor.GetActorMercenary(m.id);
        // If the actor does not own this hero, the bar is built from the hero definition instead.
        UpgradeVO uVO = am != null ? UpgradeVO.Initialize(am) : UpgradeVO.Initialize(m);
        _progressbar.UpdatePrafab(uVO);
        _titleName.text = m.name;
        _name.text = m.name;
        // Rarities 1 to 4 each set a style and a localized label. Any other value leaves the text
        // and style from the previous refresh.
        if (m.rarity == 1)
        {    
            _rarityText.StyleType = UITextStyleType.UI_STYLE_133;
            _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_004");
        }
        if (m.rarity == 2)
        {
            _rarityText.StyleType = UITextStyleType.UI_STYLE_20;
            _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_005");
        }
        if (m.rarity == 3)
        {
            _rarityText.StyleType = UITextStyleType.UI_STYLE_129;
            _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_006");
        }
        if (m.rarity == 4)
        {
            _rarityText.StyleType = UITextStyleType.UI_STYLE_127;
            _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_007");
        }
    }

	private static System.Action dgg;
	public override void AddListener() {
		base.AddListener();
        // A delegate made from base.Close binds to MiddleDialog's Close and bypasses the empty
        // override below.
        UIEventTrigger.Get(_closeButton).onClick = base.Close;
        UIEventTrigger.Get(_buyButton).onClick = OnBuyButtonClick;
		// This event, not the BuyGoods callback, starts the reward sequence. RemoveListener
		// unsubscribes it.
		_viewModel.BuyDailyDealEnd += BuyDailyDealEnd;
	}

	/// <summary>
	/// Empty, so a Close() call dispatched to this type leaves the dialog open. This file closes
	/// through base.Close instead.
	/// </summary>
	public override void Close(GameObject closeBtnGo = null)
	{
	}

	public override void RemoveListener() {
		base.RemoveListener();
		UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_buyButton).onClick = null;
		_viewModel.BuyDailyDealEnd -= BuyDailyDealEnd;
	}

	void OnBuyButtonClick(GameObject obj) {
		if (_actorGoodsDetailVo.config.currency.id == 91) {
            bool enough = GameData.actor.CheckGold(_actorGoodsDetailVo.config.price.value);
            if (!enough) {
                // On an insufficient balance the dialog closes before the tip window opens, and no
                // purchase is requested.
                base.Close();
                UIUtils.ShowGoldNotEnoughTipWindow();
                return;
            }
            _viewModel.BuyGoods(_actorGoodsDetailVo, () => {
				// The close handler is removed once the purchase completes. PlayBuyEndAnimation
				// can assign a new one after the card sequence.
				UIEventTrigger.Get(_closeButton).onClick = null;
				_buyButton.gameObject.SetActive(false);
				_purchasedText.gameObject.SetActive(true);
            });

        } else if (_actorGoodsDetailVo.config.currency.id == 92) {
            bool enough = GameData.actor.CheckCrystal(_actorGoodsDetailVo.config.price.value);
            if (!enough) {
                base.Close();
                UIUtils.ShowCrystalNotEnoughTipWindow(_actorGoodsDetailVo.config.price.value);
                return;
            }

            _viewModel.BuyGoods(_actorGoodsDetailVo, () => {
				UIEventTrigger.Get(_closeButton).onClick = null;
				_buyButton.gameObject.SetActive(false);
				_purchasedText.gameObject.SetActive(true);
            });
        }
	}

	private void BuyDailyDealEnd() {
		// A new hero first shows SummonHeroView, and the sequence plays only when the one-shot
		// eventClose listener on APIGame's object fires. Otherwise it plays at once.
		if (GameUtil.CheckHeroIsNew(_actorGoodsDetailVo.reward.targetId, _actorGoodsDetailVo.reward.amount)) {
            SuperFunction.SuperFunctionCallBack0 SummonHeroViewCloseCallBack = (int _tmpIndex) => {
                PlayBuyEndAnimation();
            };
            SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, "eventClose", SummonHeroViewCloseCallBack);
            APIGame.viewManager.ShowView<SummonHeroView>(StaticalCardVO.Initialize(DataHelper.GetMercenary(_actorGoodsDetailVo.reward.targetId)));
        }else{
			PlayBuyEndAnimation();
		}
	}

	private void PlayBuyEndAnimation() {
		// At most 20 passes produce flights, whatever the purchased amount.
		int amount = (int)_actorGoodsDetailVo.reward.amount;
		if (amount > 20) {
			amount = 20;
		}
		int n = _cardLayout.transform.childCount;
		_progerssAnimator.enabled = true;
		var showAnimTarget = _progressbar.gameObject.transform;
		float delta = 0.1f;
        // Layout children are taken from the last index down. Child 0 is never moved and stays as
        // the remaining card.
        float numChildRemaining = n - 1;
        // Each pass handles one unit, from amount down to 0, and is staggered by 0.1s. While i is
        // at least the child count, a fresh clone flies from near the last unmoved child; below
        // that, the children themselves fly. For example, amount 3 with 3 children: i=3 clones,
        // i=2 and i=1 move children 2 and 1, i=0 only advances delta, ending at 0.5.
        for (int i = amount; i >= 0 && numChildRemaining >=0; i--) {
			var transFormC = _cardLayout.transform.GetChild((int)numChildRemaining);
            if (i >= n) {
				//创建一个新的用来转动
                GameObject gameObj = GameObject.Instantiate(_staticalCard.gameObject, _cardLayout2.transform);
                // dt is shorter than 10, so target's length is between 10 and 20. Only its x is
                // used, giving a horizontal jitter under 20 units either side.
                var dt = Random.insideUnitCircle * 10;
                var target = dt.normalized * (10 + dt.magnitude);
                var localSCale = new Vector3(target.x, 0, 0);
                gameObj.transform.localPosition = transFormC.localPosition + localSCale;
                gameObj.transform.SetSiblingIndex(0);
                var sequence2 = DOTween.Sequence();
                sequence2.AppendInterval(delta);
				sequence2.AppendCallback(() => {
                    gameObj.SetActive(true);
                });
                sequence2.Append(gameObj.transform.DOScale(0.1f, 0.2f).SetEase(Ease.OutSine));
                sequence2.Join(gameObj.transform.DOMove(showAnimTarget.position, 0.3f));
                var imgs = gameObj.transform.GetComponentsInChildren<Image>(true);
                for (int j = 0; j < imgs.Length; j++)
                {
                    // Each image gets its own material copy, so fading it does not change other
                    // images that share the original material.
                    var mt = imgs[j].material;
                    var mt2 = GameObject.Instantiate(mt);
                    imgs[j].material = mt2;
                    sequence2.Join(mt2.DOFade(0.5f, 0.3f).SetEase(Ease.InOutSine));
                }
                sequence2.AppendCallback(() => {
                    APIGame.audioManager.PlaySoundFx("", "buy_mercenary_count", false, 0);
                    // Each arrival plays the count sound and switches the progress bar animation
                    // with a zero-length fade.
                    _progerssAnimator.CrossFade("ActorMercenaryUpgradeProgressBar", 0);
                    Destroy(gameObj);
                });
            } else {
                // Child 0 is skipped, so once child 1 has moved, later passes only advance delta.
                if (numChildRemaining != 0) 
				{
					var sequence2 = DOTween.Sequence();
					// The reparent waits for this card's delay, so cards leave the layout in turn.
					// Sibling index 0 puts it first among _cardLayout2's children.
					sequence2.InsertCallback(delta, () => {
						transFormC.SetParent(_cardLayout2.transform);
                		transFormC.SetSiblingIndex(0);
                    });
                    
                    sequence2.Append(transFormC.DOScale(0.1f, 0.2f).SetEase(Ease.OutSine));
                    sequence2.Join(transFormC.DOMove(showAnimTarget.position, 0.3f));
                    var imgs = transFormC.GetComponentsInChildren<Image>(true);
                    for (int j = 0; j < imgs.Length; j++) {
                        var mt = imgs[j].material;
                        var mt2 = GameObject.Instantiate(mt);
                        imgs[j].material = mt2;
                        sequence2.Join(mt2.DOFade(0.5f, 0.3f).SetEase(Ease.InOutSine));
                    }
                    sequence2.AppendCallback(() => {
						APIGame.audioManager.PlaySoundFx("", "buy_mercenary_count", false, 0);
						_progerssAnimator.CrossFade("ActorMercenaryUpgradeProgressBar", 0);
                        Destroy(transFormC.gameObject);
                    });

                    numChildRemaining--;
                }
            }
            delta += 0.1f;
        }
        // After the last delay the close button gets a handler again, child 0 is greyed, and the
        // end sound plays 0.2s later.
        if (numChildRemaining == 0) {
            Utils.SetTimeout(() => {
				UIEventTrigger.Get(_closeButton).onClick = (closeBtnGo) => {
					base.Close(closeBtnGo);
				}  ;

				var card = _cardLayout.transform.GetChild(0);
				card.gameObject.GetComponent<StaticalCard>().Grey();
				Utils.SetTimeout(()=>{
					APIGame.audioManager.PlaySoundFx("", "buy_mercenary_count_end", false, 0);
				}, 0.2f, true);
            }, delta, true);
        }

        Mercenary m = DataHelper.GetMercenary(_actorGoodsDetailVo.reward.targetId);
        ActorMercenary am = GameData.actor.GetActorMercenary(m.id);
        UpgradeVO uVO = UpgradeVO.Initialize(am);
        // The bar starts from uVO.amount minus the reward amount, so 12 becomes 9 when 3 were
        // bought, and AmoundChanged then receives the 3.
        uVO.amount = uVO.amount - (int)_actorGoodsDetailVo.reward.amount;
        _progressbar.AmoundChanged(uVO, (int)_actorGoodsDetailVo.reward.amount, 1f);
	}
}
