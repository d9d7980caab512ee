/*
 * Shows a daily top-up hero-card reward and plays its claim animation. RefreshData picks the hero
 * id and count from the reward data. OnEnter fills the texts, the progress bar and a hidden
 * template card, then a coroutine fills the card row with up to five copies of that template. The
 * buy button claims the reward through the shop view model; after the server replies and
 * CheckNewHero calls back, PlayBuyEndAnimation flies cards from the row into the progress bar and
 * then reassigns the close button. RefreshData must run before OnEnter, because both the id and
 * the card row depend on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


using game.views.customComponent;

/// <summary>
/// 每日登录季奖英雄卡界面
/// </summary>
public class DailyWelfareCard : MiddleDialog
{
    public const string UI_RES_NAME = "ShopDailyDealHeroDetailPanel";

    //UI
    public UIButton _closeButton;

    public UIButton _buyButton;

    //prefab
    public GameObject _card;

    public GameObject _cardLayout;

    public GameObject _cardLayout2;

    public UIText _titleName;
    public UIText _rarityText;
    public UIText _name;
    public UIText _purchasedText;
    public UIText _amountText;
    public IconText _costText;

    // component
    private StaticalCard _staticalCard;
    private HeroUpgradeProgressbar _progressbar;

    //data
    private ShopViewModel _viewModel;
    private Animation _progerssAnimator;
    private ActorDailyTopupRewardDetailVO _topupRewardDetailVO;
    private int bonusMercenaryId;
    private int bonusAmount;

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.shopViewModel;
        InitCompnent();
    }

    private void InitCompnent()
    {
        // The fields below are read from the UIComponents on the card object at objs[0], so the
        // index order of its buttons, texts and objs must match the prefab.
        _card = uiComponents.objs[0];

        var cardUIComponent = _card.GetComponent<UIComponents>();

        _closeButton = cardUIComponent.buttons[0] as UIButton;
        _buyButton = cardUIComponent.buttons[1] as UIButton;

        _name = cardUIComponent.texts[0] as UIText;
        _rarityText = cardUIComponent.texts[1] as UIText;
        _titleName = cardUIComponent.texts[2] as UIText;
        _purchasedText = cardUIComponent.texts[3] as UIText;

        _costText = cardUIComponent.texts[4] as IconText;
        _costText.SetStyle( UITextStyleType.BUTTON_8);
        _costText.text = APIGame.LOC_TEXT("BUTTON_015");
        _amountText = cardUIComponent.texts[5] as UIText;

        // condition award
        _staticalCard = cardUIComponent.objs[1].AddComponent<StaticalCard>();
        _staticalCard.Initialize();
        _staticalCard.gameObject.SetActive(false);

        _progressbar = cardUIComponent.objs[0].AddComponent<HeroUpgradeProgressbar>();
        _progressbar.Initialize();
        // The progress bar's Animation is kept so it can be switched off on refresh and
        // cross-faded as each card lands.
        _progerssAnimator = cardUIComponent.objs[0].GetComponent<Animation>();

        _cardLayout = uiComponents.objs[1];

        _cardLayout2 = uiComponents.objs[2];
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _topupRewardDetailVO = data as ActorDailyTopupRewardDetailVO;
        // Disabled so the progress bar does not animate before a claim; PlayBuyEndAnimation
        // enables it again.
        _progerssAnimator.enabled = false;

        // For an "award" reward only the first award counts, and only when it is a mercenary; for
        // "random_card" the first server reward is used. In any other case bonusMercenaryId and
        // bonusAmount keep their values from the previous refresh.
        if (_topupRewardDetailVO.config.reward.rewardType == "award")
        {
            var awards = _topupRewardDetailVO.config.reward.awards.awards.Values.ToList();
            if (awards[0].targetType == AcquisitionType.MERCENARY)
            {
                bonusMercenaryId = (int)awards[0].targetId;
                bonusAmount = (int)awards[0].amount;
            }
        }
        else if (_topupRewardDetailVO.config.reward.rewardType == "random_card")
        {
            var awards = _topupRewardDetailVO.rewards[0];
            bonusMercenaryId = (int)awards.targetId;
            bonusAmount = (int)awards.amount;
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        UpdateDetail();
    }

    IEnumerator SetHeroCard()
    {
        // Waits one frame before building the row, so the copies are made after UpdateDetail has
        // updated the template card.
        yield return null;
        TransFormUtil.DestroyChildren(_cardLayout.transform);
        // Clones at most five cards: bonusAmount 3 gives three and bonusAmount 12 gives five.
        // PlayBuyEndAnimation counts these children to tell real cards from extra fliers.
        for (var i = 0; i < bonusAmount && i < 5; i++)
        {
            var tempCard = GameObject.Instantiate(_staticalCard.gameObject, _cardLayout.transform);
            tempCard.SetActive(true);
        }
    }

    //----------------------------------
    // METHODS
    //----------------------------------
    private void UpdateDetail()
    {
        // For bonusAmount 12 this shows "x12", even though the row holds only five cards.
        this._amountText.text = "x" + this.bonusAmount;
        _buyButton.gameObject.SetActive(true);
        _purchasedText.gameObject.SetActive(false);
        Mercenary mercenary = DataHelper.GetMercenary(bonusMercenaryId);

        // update card
        StaticalCardVO cardVO = StaticalCardVO.Initialize(mercenary);
        _staticalCard.UpdatePrafab(cardVO); // 英雄卡資訊
        _staticalCard.UnGrey();

        StartCoroutine(SetHeroCard());

        // update the progress of chest
        ActorMercenary actorMe = GameData.actor.GetActorMercenary(mercenary.id);
        // Uses the player's owned copy of the hero when there is one, so the bar shows current
        // progress; otherwise it starts from the base hero data.
        var progressVO = actorMe != null ? UpgradeVO.Initialize(actorMe) : UpgradeVO.Initialize(mercenary);
        _progressbar.UpdatePrafab(progressVO); // 進度條

        // text content
        _titleName.text = mercenary.name;

        _name.text = mercenary.name;
        // Rarities 1 to 4 each pick their own style and label; any other value leaves the rarity
        // text unchanged.
        if (mercenary.rarity == 1)
        {
            _rarityText.StyleType = UITextStyleType.WINDOW_COMMON1;
            _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_004");
        }
        else if (mercenary.rarity == 2)
        {
            _rarityText.StyleType = UITextStyleType.WINDOW_COMMON2;
            _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_005");
        }
        else if (mercenary.rarity == 3)
        {
            _rarityText.StyleType = UITextStyleType.WINDOW_COMMON7;
            _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_006");
        }
        else if (mercenary.rarity == 4)
        {
            _rarityText.StyleType = UITextStyleType.WINDOW_COMMON5;
            _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_007");
        }
    }

    private void Update()
    {

    }

    //----------------------------------
    // LISTNER ACTION
    //----------------------------------
    public override void AddListener()
    {
        base.AddListener();
        // Handlers are added with +=, but RemoveListener clears them by assigning null, which also
        // drops the handler that PlayBuyEndAnimation assigns.
        UIEventTrigger.Get(_closeButton).onClick += this.Close;
        UIEventTrigger.Get(_buyButton).onClick += this.OnBuyButtonClick;

    }
    /// <summary>
    /// Empty override, so the close button wired in AddListener does nothing until
    /// PlayBuyEndAnimation reassigns it to base.Close.
    /// </summary>
    public override void Close(GameObject closeBtnGo = null)
    {

    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_buyButton).onClick = null;

    }

    private void OnBuyButtonClick(GameObject obj)
    {
        // Claims by the config's sn; the view changes only inside the callback, after the server
        // answers.
        _viewModel.ClaimDailytopupReward(_topupRewardDetailVO.config.sn, (ActorDailyTopupRewardRecordVO result, ActorChanges changes)=>
        {
            _buyButton.gameObject.SetActive(false);
            _purchasedText.gameObject.SetActive(false);
            // The fly animation starts only when the reply carries acquisitions, and only after
            // CheckNewHero calls back, so any new-hero display comes first.
            if(changes != null && changes.acquisitions != null)
            {
                _viewModel.CheckNewHero(changes.acquisitions, 0, ()=>
                {
                    this.PlayBuyEndAnimation();
                });
            }
        });
    }

    //----------------------------------
    //  E V E N T S
    //----------------------------------

    private void BuyDailyDealEnd()// 这个方法没用到
    {
        // 判断英雄是不是新人英雄
        if (GameUtil.CheckHeroIsNew(bonusMercenaryId, bonusAmount) == true)// 暂时羁绊一样表示没获得
        {
            // When the hero counts as new, the animation is deferred: a one-time eventClose
            // listener plays it after the SummonHeroView shown below closes. Otherwise it plays at
            // once.
            void _eventOpernCallBack(int _tmpIndex)
            {
                // 开始动画
                this.PlayBuyEndAnimation();
            };
            // ---------
            // 加上外部移除事件
            superFunction.SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, "eventClose"
                        , (superFunction.SuperFunction.SuperFunctionCallBack0)_eventOpernCallBack);

            APIGame.viewManager.ShowView<SummonHeroView>(StaticalCardVO.Initialize(DataHelper.GetMercenary(bonusMercenaryId)));
        }
        else
        {
            this.PlayBuyEndAnimation();
        }
    }

    //----------------------------------
    //  M E T H O D S
    //----------------------------------
    private void PlayBuyEndAnimation()
    {
        // Caps the flying cards at 20; the loop below runs maxAmount + 1 times, from maxAmount
        // down to 0.
        var maxAmount = bonusAmount;
        if(maxAmount > 20)
        {
            maxAmount = 20;
        }
        var childCount = _cardLayout.transform.childCount;
        _progerssAnimator.enabled = true;
        Transform progressTransform = _progressbar.gameObject.transform;

        float _delay = 0.1f;
        // index walks the real cards in the row from the last child down. It moves only when a
        // real card flies, and child 0 is never flown.
        int index = childCount - 1;
        for (var i = maxAmount; i >= 0 && index >= 0; i--)
        {
            Transform trasFormC = _cardLayout.transform.GetChild(index);
            // Values of i at or above the row's child count have no real card, so a temporary
            // clone flies from beside the card at index. Example: bonusAmount 7 with five cards
            // gives clones for i = 7, 6 and 5. Real cards 4 to 1 fly for i = 4 to 1 as index falls
            // to 0, and i = 0 does nothing. Each pass adds 0.1 s, so _delay ends at 0.9.
            if (i >= childCount)
            {
                var gameObj = GameObject.Instantiate(_staticalCard.gameObject, _cardLayout2.transform);
                Vector2 c = UnityEngine.Random.insideUnitCircle * 10;
                // d has a length between 10 and 20 in the direction of c, and only its x is used,
                // so the clone is shifted sideways by at most 20 units.
                Vector2 d = c.normalized * (10 + c.magnitude);
                var v3d = new Vector3(d.x, 0, 0);
                gameObj.transform.localPosition = trasFormC.localPosition + v3d;
                // Sibling index 0 places the flying clone first among _cardLayout2's children.
                gameObj.transform.SetSiblingIndex(0);

                Sequence sequence = DOTween.Sequence();
                sequence.AppendInterval(_delay);
                sequence.AppendCallback(() =>
                {
                    gameObj.SetActive(true);
                });
                // Shrinks to scale 0.1 over 0.2 s while moving to the progress bar over 0.3 s;
                // Join starts the move and the fades together with the shrink.
                sequence.Append(gameObj.transform.DOScale(0.1f, 0.2F).SetEase(Ease.InBack));
                sequence.Join(gameObj.transform.DOMove(progressTransform.position, 0.3f));

                var images = gameObj.transform.GetComponentsInChildren<Image>(true);
                for (var j = 0; j < images.Length; j++)
                {
                    var material = images[j].material;
                    // Each image gets its own material copy, so fading it does not fade other
                    // images that share the original material.
                    var mt = UnityEngine.Object.Instantiate(material);
                    images[j].material = mt;
                    sequence.Join(mt.DOFade(0.5f, 0.3F).SetEase(Ease.OutCirc));
                }


                sequence.AppendCallback(() =>
                {
                    // As each card lands, the progress bar cross-fades to its clip with zero fade
                    // time and the flown object is destroyed.
                    _progerssAnimator.CrossFade("ActorMercenaryUpgradeProgressBar", 0);
                    UnityEngine.Object.Destroy(gameObj);
                });
            }
            else
            {
                // The card at index 0 stays in the row; it is greyed once the total delay has
                // passed.
                if (index == 0)
                {
                    // do nothing 确保最后一个飞的时间为最大时间
                }
                else
                {
                    Sequence sequence = DOTween.Sequence();
                    sequence.InsertCallback(_delay, () =>
                    {
                        // Reparenting waits for this card's own delay, so cards leave the row one
                        // at a time.
                        trasFormC.SetParent(_cardLayout2.transform);
                        trasFormC.SetSiblingIndex(0);
                    });
                    sequence.Append(trasFormC.DOScale(0.1f, 0.2F).SetEase(Ease.InBack));
                    sequence.Join(trasFormC.DOMove(progressTransform.position, 0.3f));
                    var images = trasFormC.GetComponentsInChildren<Image>(true);
                    for (var j = 0; j < images.Length; j++)
                    {
                        var material = images[j].material;
                        var mt = UnityEngine.Object.Instantiate(material);
                        images[j].material = mt;
                        sequence.Join(mt.DOFade(0.5f, 0.3F).SetEase(Ease.OutCirc));
                    }
                    sequence.AppendCallback(() =>
                    {
                        _progerssAnimator.CrossFade("ActorMercenaryUpgradeProgressBar", 0);
                        UnityEngine.Object.Destroy(trasFormC.gameObject);
                    });
                    index--;
                }
            }
            _delay += 0.1f;
        }
        // When every real card but the first has flown, after the total delay the close button
        // switches to base.Close and the card left in the row is greyed.
        if (index == 0)
        {
            Utils.SetTimeout(() => {
                UIEventTrigger.Get(_closeButton).onClick = (GameObject closeBtnGo)=> base.Close(closeBtnGo);
                var lastChild = _cardLayout.transform.GetChild(0);
                lastChild.gameObject.GetComponent<StaticalCard>().Grey();
            }, _delay);
        }

        Mercenary mercenary = DataHelper.GetMercenary(bonusMercenaryId);
        ActorMercenary newActorMe = GameData.actor.GetActorMercenary(mercenary.id);
        UpgradeVO newVo = UpgradeVO.Initialize(newActorMe);
        // The actor data already includes the claim, so subtracting bonusAmount gives the earlier
        // count: owning 15 after claiming 5 starts the bar at 10 and adds 5.
        newVo.amount = newVo.amount - bonusAmount;
        _progressbar.AmoundChanged(newVo, bonusAmount);
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
        // QueueAction is told this step is over only after the exit has finished.
        QueueAction.Instance.Over();
    }
}
