/*
 * Runs a full-screen chest-opening dialog in which cards are revealed one per click and then shown
 * together in a summary list. RefreshData takes a ChestVO and sorts its cards; OnEnter then loads
 * the chest model and a shadow copy, and starts the first OpenChest by itself. Each OpenChest
 * moves the next card into the ChestAnimationController and sets its state; RefreshCard,
 * subscribed to the controller's RefreshCardCallbcak, shows that card. The card object's
 * "card_move_end" event runs CardMoveEnd, which fills in the detail panel and points the click
 * image back at OpenChest. Once _clickCount reaches _awardCount, SelectCardEnd builds the summary
 * and the next click closes the view.
 */
using UnityEngine;
using superTween;
using superFunction;
using gameObjectFactory;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class OpenChestView : Dialog
{
    public const string UI_RES_NAME = "OpenCHestPanel";
    /// <summary>
    /// Dispatched on APIGame's game object at the end of OnExit, after the view model has been told
    /// the chest closed.
    /// </summary>
    public const string OPEN_CHEST_CLOSE_EVENT = "openChestCloseEvent";

    //奖励物品名字
    private UIText _prizeName;
    //奖励类型？英雄/狮币/包子...
    private UIText _cardType;
    //你现有的英雄
    private UIText _yourText;
    //物品数量
    private UIText _amountText;
    //剩余次数
    private UIText _awardCountText;
    //你现有的xx资源
    private GameObject _ownedResource;
    //卡片信息
    private GameObject _cardDetail;
    //升级进度条
    private HeroUpgradeProgressbar _progressBar;
    //资源图片
    private Image _resourceImage;
    //点击开宝箱图片
    private Image _clickImage;
    //宝箱RT
    private RawImage _chestRawImage;
    //开宝箱动画控制器
    private ChestAnimationController _chestAC;
    //宝箱阴影的管理
    private ChestAnimationController _chestShadowAC;
    /// <summary>
    /// Taken from the ChestCard object and played as either "card" or "card_hero_1" in RefreshCard.
    /// </summary>
    private Animation _cardAnimation;
    //选牌
    private ChestCard _chestCard;
    //次数
    private int _awardCount;
    //点击次数
    private int _clickCount;
    //剩余次数
    private int _remindCount;
    //宝箱类数据
    private ChestVO _chestVO;
    //宝箱详情
    private List<ChestCardVO> _chestData;
    private OpenChestViewModel _viewModel;
    private GameObject _chestPos;
    //定制相机
    private Camera _rtCamera;
    //阴影材质
    private Material _shadowMaterial;
    //遮挡阴影 橙卡背景UI
    private GameObject orangeParticle;
    //抽出橙卡的背景UI
    private GameObject orangeCardParticle;
    /// <summary>
    /// Set in both OpenChest and RefreshCard: true only for a hero card (cardType 1) whose id is
    /// not a key of _chestVO.mercenaries.
    /// </summary>
    private Boolean _isNewCard;
    //新卡片UI
    private GameObject _uiChestCard;
    private GameObject _uiChestCardHero;
    /// <summary>
    /// Summary panel; its X scale is held at 0 while hidden so SelectCardEnd can tween it open to
    /// 1.
    /// </summary>
    private GameObject _gotList;
    /// <summary>
    /// Template for one summary entry, hidden and cloned once per card in SelectCardEnd.
    /// </summary>
    private GameObject _gainCard;
    private GameObject _cardList;
    private UIText _youGotText;
    private GameObject _legendaryEffect;
    private GameObject _luckyEffect;
    /// <summary>
    /// Written by RefreshCard and read later by CardMoveEnd, so it always holds the card most
    /// recently revealed.
    /// </summary>
    private ChestCardVO _currentChestCardVo;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_DIALOG_FULL;
        // Component lookups must come first, because the lines below use _cardDetail, _chestCard,
        // _gotList and _rtCamera.
        InitComponent();
        _cardDetail.SetActive(false);
        _chestCard.Initialize();
        _viewModel = APIGame.viewModelManager.openChestViewModel;

        _gotList.GetComponent<RectTransform>().localScale = new Vector3(0,1,1);
        // Builds a bit mask holding only the "FontUI" layer; for example, layer index 8 gives 2^8
        // = 256. The chest and shadow models are moved onto this layer when they load, so this
        // camera renders them.
        _rtCamera.cullingMask = (int)Math.Pow(2, LayerMask.NameToLayer("FontUI"));
    }

    #region 组件获取，对updateUI进行初始化
    /// <summary>
    /// 获取组件
    /// </summary>
    private void InitComponent()
    {
        // The indexes into uiComponents follow the order in which the prefab lists its images,
        // texts and objects; reordering the prefab shifts every reference below.
        _clickImage = uiComponents.images[0];
        _prizeName = uiComponents.texts[0] as UIText;
        _cardType = uiComponents.texts[1] as UIText;

        _yourText = uiComponents.texts[2] as UIText;
        _awardCountText = uiComponents.texts[3] as UIText;
        _youGotText = uiComponents.texts[4] as UIText;
        _youGotText.text = APIGame.LOC_TEXT("SHOP_TEXT_85");

        _ownedResource = uiComponents.objs[0];
        _progressBar = uiComponents.objs[1].AddComponent<HeroUpgradeProgressbar>();

        _amountText = _ownedResource.GetComponent<UIComponents>().texts[0] as UIText;
        _resourceImage = _ownedResource.GetComponent<UIComponents>().images[0];

        _chestCard = uiComponents.objs[2].AddComponent<ChestCard>();
        _cardAnimation = _chestCard.GetComponent<Animation>();
        
        _cardDetail = uiComponents.objs[3];
        _chestPos = uiComponents.objs[6];
        _rtCamera = uiComponents.objs[7].GetComponent<Camera>();
        _chestRawImage = uiComponents.objs[4].GetComponent<RawImage>();
        orangeParticle = uiComponents.objs[5];
        orangeCardParticle = uiComponents.objs[8];

        _uiChestCardHero = uiComponents.objs[9];
        _uiChestCard = uiComponents.objs[10];
        _gotList = uiComponents.objs[11];
        _gainCard = uiComponents.objs[12];
        // Parented to this view, the template stays outside _cardList, so
        // _cardList.transform.DestroyChildren in SelectCardEnd does not remove it.
        _gainCard.transform.SetParent(this.transform);
        _gainCard.SetActive(false);

        _cardList = uiComponents.objs[13];
        _luckyEffect = uiComponents.objs[14];
        _legendaryEffect = uiComponents.objs[15];

        _luckyEffect.gameObject.SetActive(false);
        _legendaryEffect.gameObject.SetActive(false);

        // The card object raises "card_move_end" when its move animation finishes, and that event
        // is what re-enables clicking through CardMoveEnd.
        SuperFunction.Instance.AddEventListener(uiComponents.objs[2], "card_move_end", new SuperFunction.SuperFunctionCallBack0(CardMoveEnd));
    }

    #endregion

    #region 宝箱动作
    public override void OnEnter()
    {
        base.OnEnter();
        _chestCard.gameObject.SetActive(false);

        // Resets the reveal index, so every entry into the view starts from the first card of
        // _chestData.
        _clickCount = 0;

        // Runs once the chest model has loaded. Every nested callback first checks activeSelf,
        // because the view may have been closed while loading or waiting.
        Action cb = () => {
            if (!this.gameObject.activeSelf)
            {
                // close in the middle
                return;
            }

            _chestAC.animator = _chestAC.GetComponent<Animator>();
            _chestShadowAC.animator = _chestShadowAC.GetComponent<Animator>();
            _chestShadowAC.IsShadow = true;
            // The first card opens without a click: with _clickCount at 0, OpenChest puts both
            // controllers in the open state.
            OpenChest();
            // Plays the open sound 0.3 s later, then the reveal sound another 1 s later (1.3 s in
            // all). The first card's sound is played here because OpenChest plays sounds only when
            // _clickCount is not 0.
            Action cb1 = () => {
                if (!this.gameObject.activeSelf)
                {
                    // close in the middle
                    return;
                }

                APIGame.audioManager.PlaySoundFx("chest_open", "chest_open");

                Action cb2 = () => {
                    if (!this.gameObject.activeSelf)
                    {
                        // close in the middle
                        return;
                    }

                    string soundName = "chest_gold_get";
                    // Sound choice: gold by default, the common card sound for a hero card
                    // (cardType 1), and the epic sound when that hero's rarity is 4.
                    if (!_chestData.IsEmpty())
                    {
                        ChestCardVO chestCard = _chestData[0];
                        if (chestCard.cardType == 1)
                        {
                            soundName = "chest_common_card_get";
                            Mercenary mercenary = DataHelper.GetMercenary(chestCard.id);
                            if (mercenary != null)
                            {
                                if (mercenary.rarity == 4)
                                {
                                    soundName = "chest_epic_card_get";
                                }
                            }
                        }
                    }
                    
                    APIGame.audioManager.PlaySoundFx(soundName, soundName);
                };
                SuperTween.Instance.DelayCall(1f, cb2);
            };
            SuperTween.Instance.DelayCall(0.3f, cb1);
        };
        // An empty source falls back to the "chest" prefab name, and the same name is used again
        // for the shadow copy.
        CreateChest(_chestVO.source == string.Empty ? "chest" :  _chestVO.source, cb);

        // Background music drops to 0.05 while the chest is open; OnExit sets it back to 1.
        APIGame.audioManager.SetBGMVolume(0.05f, false);
    }

    /// <summary>
    /// 覆盖刷新数据方法，把对UI所需的数据刷新
    /// </summary>
    /// <param name="data"></param>
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _chestVO = data as ChestVO;
        // Every index used later (_clickCount, the next-card rarity check, the summary order)
        // refers to this sorted list, not to the order stored in the ChestVO.
        _chestData = _chestVO.SortCardVos();
        _awardCount = _chestData.Count;
        // Remaining count starts at the full card count; OpenChest decrements it, and RefreshCard
        // shows the new value.
        _remindCount = _chestData.Count;
        _awardCountText.text = _remindCount.ToString();

        if (!_chestData.IsEmpty())
        {
            // Looks for the entry with cardType 4 and id 91 and, if found, reports its amount,
            // cast to int, as money acquired from this chest code.
            ChestCardVO cardDetail = _chestData.Find((entry) => {
                return entry.cardType == 4 && entry.id == 91;
            });

            if (cardDetail != null)
            {
                GameUtil.SendMoneyAcquiredEvent((int) cardDetail.amount, "acquire_from_chest", _chestVO.chestCode);
            }
        }
    }


    /// <summary>
    /// 点击宝箱事件
    /// </summary>
    /// <param name="go"></param>
    private void OnClickChest(GameObject go)
    {
        // Assigned to the click image only by CardMoveEnd and cleared again by OpenChest, so each
        // revealed card allows exactly one advancing click.
        OpenChest();
    }

    /// <summary>
    /// 创建宝箱模型
    /// </summary>
    private void CreateChest(string chestName, Action _cb)
    {
        Action<GameObject> cb = delegate (GameObject obj) {
            // If the view closed while the model was loading, the loaded object is destroyed so it
            // does not stay under _chestPos.
            if (!this.gameObject.activeSelf)
            {
                // close in the middle
                GameObject.Destroy(obj);
                return;
            }

            obj.transform.SetParent(_chestPos.transform, false);
            //创建宝箱之后就创建宝箱阴影
            CreateChestShadow(chestName);
            TransfromUtils.SetTransforLayer(obj, "FontUI");
            _chestAC = obj.AddComponent<ChestAnimationController>();
            // The controller calls back into RefreshCard through this subscription; this is the
            // only wiring from chest animation to card display.
            _chestAC.RefreshCardCallbcak += RefreshCard;
            _cb();
        };
        GameObjectFactory.Instance.GetGameObject(chestName, cb);
    }

    /// <summary>
    /// 创建宝箱阴影模型
    /// </summary>
    private void CreateChestShadow(string chestName)
    {
        Action<GameObject> cb = delegate (GameObject obj) {
            obj.transform.SetParent(_chestPos.transform, false);
            obj.name = "chestShadow";
            TransfromUtils.SetTransforLayer(obj, "FontUI");

            // Turns the shadow copy 90 degrees about Y and 180 degrees about Z, which flips it
            // upside down.
            obj.transform.rotation = Quaternion.Euler(0, 90, 180);

            _chestShadowAC = obj.AddComponent<ChestAnimationController>();
            if (_chestShadowAC.chestSkinnedMeshRenderers.Length > 0)
            {
                _shadowMaterial = _chestShadowAC.chestSkinnedMeshRenderers[0].material;
            }
             
            // Grey at alpha 61 of 255, about 24% opacity, applied to the first skinned mesh
            // renderer's material.
            _shadowMaterial.color = new Color32(104, 104, 104, 61);
            
        };
        GameObjectFactory.Instance.GetGameObject(chestName, cb);
    }


    /// <summary>
    /// 开宝箱
    /// </summary>
    private void OpenChest()
    {
        //未达到选卡次数
        if (_clickCount < _awardCount)
        {
            // _clickCount indexes the card for this step. With 3 cards: step 0 opens, step 1 pops,
            // step 2 pops with IsLast set, and the next call (count 3) goes to SelectCardEnd.
            _chestAC.chestCardVo = _chestData[_clickCount];
            //非首次点击
            if (_clickCount != 0)
            {
                string soundname = "chest_gold_get";
                if (_chestAC.chestCardVo.cardType == 1)
                {
                    soundname = "chest_common_card_get";
                    Mercenary mercenary = DataHelper.GetMercenary(_chestAC.chestCardVo.id);
                    if (mercenary != null)
                    {
                        if (mercenary.rarity == 4)
                        {
                            soundname = "chest_epic_card_get";
                        }                        
                    }
                }

                if (_chestAC.chestCardVo.cardType == 1 && !_chestVO.mercenaries.ContainsKey(_chestAC.chestCardVo.id))
                {
                    _isNewCard = true;
                }
                else
                {
                    _isNewCard = false;
                }

                // New hero cards get no sound here; RefreshCard opens SummonHeroView for them
                // instead.
                if (!_isNewCard)
                {
                    SuperTween.Instance.DelayCall(0.3f, () => {
                        APIGame.audioManager.PlaySoundFx(soundname, soundname);
                    });    
                }
            }
        }
        else
        {
            // 如果到达开启次数上限，则整合物品包裹列表弹出
            SelectCardEnd();
            return;
        }

        // Looks one card ahead: the orange background turns on only when the next card exists and
        // has rarity 4, and it is off on the last card.
        if (_clickCount < _awardCount - 1)
        {
            if (_chestData[_clickCount + 1].GetRarity() == 4)
            {
                orangeParticle.SetActive(true);
            }
            else
            {
                orangeParticle.SetActive(false);
            }
        }
        else
        {
            orangeParticle.SetActive(false);
        }

        _remindCount--;

        //根据点击次数来改变宝箱状态
        if (_clickCount == 0)
        {
            _chestAC.ChestState = ChestState.open;
            _chestShadowAC.ChestState = ChestState.open;
        }
        else if (_clickCount > 0 && _clickCount < _awardCount - 1)
        {
            _chestAC.ChestState = ChestState.pop;
            _chestShadowAC.ChestState = ChestState.pop;
        }
        else
        {
            _chestAC.IsLast = true;
            _chestShadowAC.IsLast = true;
            _chestAC.ChestState = ChestState.pop;
            _chestShadowAC.ChestState = ChestState.pop;
            
        }

        // Clears the click handler so no further click can advance until CardMoveEnd assigns
        // OnClickChest again.
        UIEventTrigger.Get(_clickImage).onClick = null;
        _clickCount++;
    }

    #endregion


    public override void RemoveListener()
    {
        base.RemoveListener();
    }

    public override void OnExit()
    {
        base.OnExit();
        // Empties the card list, so a later entry depends on RefreshData supplying a new ChestVO.
        _chestData.Clear();
        _chestCard.gameObject.SetActive(false);
        _cardDetail.gameObject.SetActive(false);
        if (_chestAC != null)
        {
            // IsLast and the idle state are reset before the models are destroyed below.
            _chestAC.IsLast = false;
        }
        if (_chestShadowAC != null)
        {
            _chestShadowAC.IsLast = false;
        }
        if (_chestAC != null)
        {
            _chestAC.ChestState = ChestState.idle;
            _chestAC.ChestState = ChestState.idle;
        }
        _luckyEffect.gameObject.SetActive(false);
        _legendaryEffect.gameObject.SetActive(false);
        _gotList.SetActive(false);

        // Collapses the summary panel back to X scale 0 so the next SelectCardEnd can tween it
        // open again.
        _gotList.GetComponent<RectTransform>().localScale = new Vector3(0,1,1);
        if (_chestAC != null)
        {
            GameObject.Destroy(_chestAC.gameObject);
        }

        if (_chestShadowAC != null)
        {
            GameObject.Destroy(_chestShadowAC.gameObject);
        }

        APIGame.audioManager.SetBGMVolume(1, true);
        // The view model is notified first, then OPEN_CHEST_CLOSE_EVENT is broadcast for other
        // listeners.
        _viewModel.SendChestClose();
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, OPEN_CHEST_CLOSE_EVENT);
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
        // Checks the promotion box 0.1 s after the exit transition finishes.
        Utils.SetTimeout(GameUtil.CheckPromotionBox, 0.1f, true);
    }

    private void RefreshCard(ChestCardVO chestCardVo)
    {
        _currentChestCardVo = chestCardVo;
        
        _cardDetail.SetActive(false);
        _awardCountText.text = _remindCount.ToString();
        // A hero card gets only its background at this point; CardMoveEnd fills in the full card
        // after the move ends.
        if (chestCardVo.cardType == 1)
        {
            _chestCard.UpdateChestCardBg(chestCardVo);
        }
        else
        {
            _chestCard.UpdateChestCard(chestCardVo);
        }
        
        _chestCard.gameObject.SetActive(true);
        _luckyEffect.SetActive(false);
        // The lucky effect shows only for lucky-type chests when the view model marks this card id
        // as a lucky card.
        if (_chestVO.chestType == GameConstant.CHEST_TYPE_LUCKY && _viewModel.ContainsLuckyCard(chestCardVo.id))
        {
            _luckyEffect.SetActive(true);
        }

        if (chestCardVo.GetRarity() == 4)
        {
            // Turning the effect off and then on again restarts it even if it was still active
            // from the previous card.
            _legendaryEffect.gameObject.SetActive(false);
            _legendaryEffect.gameObject.SetActive(true);
            // Rewinding before Play makes the clip start from its first frame on every reveal.
            UIUtils.ResetAnimationTime(_cardAnimation, "card_hero_1");
            _cardAnimation.Play("card_hero_1");

            orangeCardParticle.SetActive(true);
            _uiChestCard.SetActive(false);
            _uiChestCardHero.SetActive(true);
        }
        else
        {
            UIUtils.ResetAnimationTime(_cardAnimation, "card");
            _cardAnimation.Play("card");
            orangeCardParticle.SetActive(false);
            _uiChestCard.SetActive(true);
            _uiChestCardHero.SetActive(false);
        }

        RefreshCardDetail(chestCardVo);

        if (chestCardVo.cardType == 1 && !_chestVO.mercenaries.ContainsKey(chestCardVo.id))
        {
            _isNewCard = true;
        }
        else
        {
            _isNewCard = false;
        }

        if (_isNewCard)
        {
            // A hero the player did not own before opens SummonHeroView with this card.
            APIGame.viewManager.ShowView<SummonHeroView>(chestCardVo);
        }
    }

    private void RefreshCardDetail(ChestCardVO chestCardVo)
    {
        var delayTime = 0.5f;
        if (chestCardVo.rarity == 4)
        {
            delayTime = 3f;
        }

        Sequence sequence = DOTween.Sequence ();
        // After 0.05 s the card's effect object is switched off and on again, restarting it for
        // the new card.
        sequence.InsertCallback(0.05f, () => {
            _chestCard.cardEffectPos.gameObject.SetActive(false);
            _chestCard.cardEffectPos.gameObject.SetActive(true);
        });
    }

    
    /// <summary>
    /// 卡牌移动结束事件
    /// </summary>
    private void CardMoveEnd(int _index)
    {
        // Completes the hero card whose background RefreshCard set earlier.
        if (_currentChestCardVo.cardType == 1)
        {
            _chestCard.UpdateChestCard(_currentChestCardVo);
        }
        
        // Both resource and progress displays are hidden first, then only the one that matches the
        // card type is shown again.
        _cardDetail.SetActive(true);
        _ownedResource.SetActive(false);
        _progressBar.gameObject.SetActive(false);

        if (_currentChestCardVo.cardType == 1)
        {
            _progressBar.gameObject.SetActive(true);

            ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(_currentChestCardVo.id);
            if (actorMercenary == null)
            {
                return;
            }
            _progressBar.Initialize();
            int amount = (int)_currentChestCardVo.amount;
            UpgradeVO upgradeVo = UpgradeVO.Initialize(actorMercenary);
            // The owned count is taken to already include this reward, so the bar starts below it.
            // For example, owning 30 after a reward of 10 starts the bar at 20 and adds 10 over 1
            // s.
            upgradeVo.amount = upgradeVo.amount - amount;
            _progressBar.AmoundChanged(upgradeVo, amount, 1);
            _yourText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + _currentChestCardVo.level;
            // Rarity 1 to 4 selects the common, uncommon, rare or epic label and style; any other
            // value uses the auxiliary style.
            switch (_currentChestCardVo.rarity)
            {
                case 1:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_002");
                    _cardType.SetStyle(UITextStyleType.highlight_common);
                    break;
                case 2:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_003");
                    _cardType.SetStyle(UITextStyleType.highlight_uncommon);
                    break;
                case 3:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_004");
                    _cardType.SetStyle(UITextStyleType.highlight_rare);
                    break;
                case 4:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_005");
                    _cardType.SetStyle(UITextStyleType.highlight_epic);
                    break;
                default:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_001");
                    _cardType.SetStyle(UITextStyleType.highlight_auxiliary);
                    break;
            }
            
        }
        else
        {

            _ownedResource.SetActive(true);
            // The reward is subtracted from the current balance so the counter can count up to it:
            // a balance of 500 with a reward of 100 shows 400, then MoneyChanged counts to 500
            // over 1 s.
            long money = GameData.actor.GetMoney(_currentChestCardVo.id).amount - _currentChestCardVo.amount;
            //金币
            _amountText.text = money.ToString();
            MoneyChanged(money, _currentChestCardVo.amount, 1);
            UIUtils.SetSprite(_resourceImage, _currentChestCardVo.resource.tinyIcon);
            //你现有的狮币、包子...
            _yourText.text = APIGame.LOC_TEXT("OPEN_CHEST_006") + " " + _currentChestCardVo.name;
            _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_001");
            _cardType.SetStyle(UITextStyleType.highlight_auxiliary);
        }
        // Clicking is re-armed only here, once the card detail is on screen, so the next click
        // moves on to the next card.
        UIEventTrigger.Get(_clickImage).onClick = OnClickChest;
        _prizeName.text = _currentChestCardVo.name;
    }


    /// <summary>
    /// VFX数字变化
    /// </summary>
    private void MoneyChanged(long currentNum, long addNum, float time)
    {
        // Tweens a local copy of currentNum to currentNum + addNum over time seconds, writing each
        // value into _amountText as it goes.
        DOTween.To(() => currentNum, (x) =>
       {
           currentNum = x;
           _amountText.text = currentNum.ToString();
       }, (currentNum + addNum), time);
    }

    /// <summary>
    /// 抽卡结束事件
    /// </summary>
    private void SelectCardEnd()
    {
        APIGame.audioManager.PlaySoundFx("chest_exchange_end", "chest_exchange_end");
        if (_chestData != null)
        {
            // Clears entries left from an earlier summary before cloning one entry per card in
            // sorted order.
            _cardList.transform.DestroyChildren();


            for (int i = 0; i < _chestData.Count; i++)
            {
                ChestCardVO chestCardVo = _chestData[i];
                GameObject ui = Instantiate(_gainCard, _cardList.transform);
                ui.SetActive(true);
                UIComponents uiComponents = ui.GetComponent<UIComponents>();
                // Each entry shows the amount with an "x" prefix, plus the card's header and
                // border sprites.
                uiComponents.texts[0].text = "x" + chestCardVo.amount;
                UIUtils.SetSprite(uiComponents.images[0], chestCardVo.headerImage);
                UIUtils.SetSprite(uiComponents.images[1], chestCardVo.borderImage);
            }
        }

        _chestCard.gameObject.SetActive(false);
        _cardDetail.gameObject.SetActive(false);
        _gotList.SetActive(true);

        Sequence sequence = DOTween.Sequence();
        // The callback is appended after the 0.3 s scale tween, so the click closes the view only
        // once the summary is fully open.
        sequence.Join(_gotList.GetComponent<RectTransform>().DOScaleX(1, 0.3f));
        sequence.AppendCallback(()=> {
            UIEventTrigger.Get(_clickImage).onClick = Close;
        });
    }
}
