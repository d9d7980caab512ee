/*
 * Runs a chest-opening dialog that reveals a chest's cards one at a time and then lets the player
 * replace some mercenary cards before accepting the reward. RefreshData loads and sorts the cards
 * and must run before OnEnter, which reads _chestVO. OnEnter spawns a 3D chest and a tinted shadow
 * copy. The camera set up in Init renders only the FontUI layer, and both instances are placed on
 * it. Each OpenChest call moves both animation controllers to open or pop. The controller calls
 * RefreshCard, and animation events from the card object call CardMoveEnd, PopReelectUpEnd and
 * PopReelectMoveEnd, which re-arm clicks. Once every card is shown, the dialog either accepts at
 * once or slides in the replace panel; accepting goes through the view model and ends in
 * ReplaceCardEnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using game;
using gameObjectFactory;
using superFunction;
using superTween;
using UnityEngine.EventSystems;

public class OpenReelectChestView : Dialog
{
    public const string UI_RES_NAME = "OpenReelectChestPanel";
    public const string OPEN_CHEST_CLOSE_EVENT = "openChestCloseEvent";

    private UIText _prizeName;
    private UIText _cardType;
    private UIText _yourText;

    private UIText _amountText;
    private UIText _awardCountText;

    private GameObject _ownedResource;
    private GameObject _cardDetail;
    private HeroUpgradeProgressbar _progressBar;

    private Image _resourceImage;
    private Image _clickImage;
    private RawImage _chestRawImage;

    private ChestAnimationController _chestAC;
    private ChestAnimationController _chestShadowAC;
    private UnityEngine.Animation _cardAnimation;
    private ChestCard _chestCard;
    /// <summary>
    /// Number of cards in the chest, fixed when RefreshData runs; OpenChest compares _clickCount
    /// against it to know when the reveal is over.
    /// </summary>
    private int _awardCount;
    /// <summary>
    /// Index of the next card OpenChest will reveal; it is 0 on entry and reaches _awardCount after
    /// the last card.
    /// </summary>
    private int _clickCount;

    /// <summary>
    /// Cards not yet revealed, shown in _awardCountText; OpenChest decrements it and RefreshCard
    /// writes it out.
    /// </summary>
    private int _remindCount;
    private ChestVO _chestVO;

    /// <summary>
    /// Cards in reveal order; OnReelectCardClick replaces it with the server's new list after each
    /// replacement.
    /// </summary>
    private List<ChestCardVO> _chestData;
    private OpenChestViewModel _viewModel;
    private GameObject _chestPos;
    private Camera _rtCamera;
    private Material _shadowMaterial;
    private bool _isNewCard;

    private GameObject orangeParticle;
    private GameObject orangeCardParticle;
    private GameObject _uiChestCard;
    private GameObject _uiChestCardHero;

    private UIButton _infoButton;
    private UIButton _infoButton2;
    private UIButton _skikButton;
    
    private Image _chestCardImage;

    /// <summary>
    /// False while a replaced card is animating back to its slot; OnAcceptButtonClick ignores
    /// clicks until PopReelectMoveEnd sets it true again.
    /// </summary>
    private bool _popReelectMoveEnd = true;
    private GameObject _reelectBg;
    private GameObject _rewardCardShow;

    private GameObject _chestCard1;
    private GameObject _chestCard2;
    private GameObject _chestCard3;

    private GameObject _gotList;
    private GameObject _gainCard;
    private GameObject _cardList;

    private UIText _reelectText;
    private UIText _reeelectText2;
    private UIText _skipText;
    private UIText _chooseText;
    private UIText _youGotText;
    private ReelectCard _reelectCard1;
    private ReelectCard _reelectCard2;
    private ReelectCard _reelectCard3;

    private bool _cardChooseEnd;
    ActorStatefulChestVO _actorStatefulChestVO;
    private List<ReelectCard> _cardReelectCards;
    private GameObject _legendaryEffect;
    private GameObject _thunderEffect;

    /// <summary>
    /// The card last passed to RefreshCard; CardMoveEnd reads it later to fill in the detail panel.
    /// </summary>
    private ChestCardVO _currentChestCardVo;

    /// <summary>
    /// Changes returned by the accept request; ReplaceCardEnd builds the acquired-items list from
    /// them.
    /// </summary>
    private ActorChanges _acceptChestActorChanges;

    public override void Init()
    {
        base.Init();
        
        viewParams.viewType = ViewType.MODAL_DIALOG_MIDDLE;
        InitComponent();
        _cardDetail.SetActive(false);
        _chestCard.Initialize();
        _viewModel = APIGame.viewModelManager.openChestViewModel;
        // Builds a one-bit culling mask for the FontUI layer, so the camera draws only the chest
        // objects; for example, layer 8 gives 2^8 = 256.
        _rtCamera.cullingMask = (int) Math.Pow(2, LayerMask.NameToLayer("FontUI"));

        // The got list starts collapsed to zero width so ReplaceCardEnd can grow it with DOScaleX.
        // The replace panel likewise starts at zero X scale, and OpenChest tweens it open. OnExit
        // and ReplaceCardEnd restore these same values.
        _gotList.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);
        _rewardCardShow.GetComponent<RectTransform>().localScale = new Vector3(0,0.8f,0.8f);
        _rewardCardShow.GetComponent<RectTransform>().localPosition = new Vector2(495,5);

    }

    /// <summary>
    /// Binds every widget by index into the prefab's uiComponents arrays, so reordering slots in
    /// the prefab silently rebinds fields.
    /// </summary>
    private void InitComponent()
    {
        _clickImage = uiComponents.images[0];
        _chestCardImage = uiComponents.images[1];
        _prizeName = uiComponents.texts[0] as UIText;
        _cardType = uiComponents.texts[1] as UIText;
        _yourText = uiComponents.texts[2] as UIText;

        _awardCountText = uiComponents.texts[3] as UIText;
        _reelectText = uiComponents.texts[4] as UIText;
        
        _ownedResource = uiComponents.objs[0];
        _progressBar = uiComponents.objs[1].AddComponent<HeroUpgradeProgressbar>();
        _amountText = _ownedResource.GetComponent<UIComponents>().texts[0] as UIText;
        _resourceImage = _ownedResource.GetComponent<UIComponents>().images[0];

        // ChestCard is added at runtime to the object that also raises the animation events
        // registered at the end of this method.
        _chestCard = uiComponents.objs[2].AddComponent<ChestCard>();
        _cardAnimation = _chestCard.GetComponent<UnityEngine.Animation>();
        _cardDetail = uiComponents.objs[3];

        _chestPos = uiComponents.objs[6];
        _rtCamera = uiComponents.objs[7].GetComponent<Camera>();
        _chestRawImage = uiComponents.objs[4].GetComponent<RawImage>();

        orangeParticle = uiComponents.objs[5];
        orangeCardParticle = uiComponents.objs[8];
        _uiChestCardHero = uiComponents.objs[9];
        _uiChestCard = uiComponents.objs[10];
        _reelectBg = uiComponents.objs[11];
        _reelectBg.SetActive(true);

        _rewardCardShow = uiComponents.objs[12];

        _infoButton2 = _rewardCardShow.GetComponent<UIComponents>().buttons[0] as UIButton;
        

        _skikButton = _rewardCardShow.GetComponent<UIComponents>().buttons[1] as UIButton;
        _reeelectText2 = _rewardCardShow.GetComponent<UIComponents>().texts[0] as UIText;
        _skipText = _rewardCardShow.GetComponent<UIComponents>().texts[1] as UIText;
        _skipText.text = APIGame.LOC_TEXT("INFO_SKIP");
        _chooseText = _rewardCardShow.GetComponent<UIComponents>().texts[2] as UIText;
        _chooseText.text = APIGame.LOC_TEXT("SHOP_TEXT_80");


        // Each of the three replace slots gets a ReelectCard whose callback is OnReelectCardClick;
        // RewardCardClickEnable later swaps these callbacks on and off.
        _chestCard1 = _rewardCardShow.GetComponent<UIComponents>().objs[0];
        _reelectCard1 = _chestCard1.AddComponent<ReelectCard>();
        _reelectCard1.Initialize();
        _reelectCard1.callback = OnReelectCardClick;

        _chestCard2 = _rewardCardShow.GetComponent<UIComponents>().objs[1];
        _reelectCard2 = _chestCard2.AddComponent<ReelectCard>();
        _reelectCard2.Initialize();
        _reelectCard2.callback = OnReelectCardClick;

        _chestCard3 = _rewardCardShow.GetComponent<UIComponents>().objs[2];
        _reelectCard3 = _chestCard3.AddComponent<ReelectCard>();
        _reelectCard3.Initialize();
        _reelectCard3.callback = OnReelectCardClick;
        // List order defines slot positions 0 to 2, which UpdateReelectCard passes to UpdatePrafab
        // as the index.
        _cardReelectCards = new List<ReelectCard>()
        {
            _reelectCard1,
            _reelectCard2,
            _reelectCard3
        };

        _infoButton = uiComponents.buttons[0] as UIButton;
        _youGotText = uiComponents.texts[5] as UIText;
        _youGotText.text = APIGame.LOC_TEXT("SHOP_TEXT_85");
        _gotList = uiComponents.objs[13];
        _gainCard = uiComponents.objs[14];
        // The gain card is moved under the view and hidden so it serves as a template for
        // ReplaceCardEnd. Outside _cardList, DestroyChildren on that list cannot remove it.
        _gainCard.transform.SetParent(transform);
        _gainCard.SetActive(false);
        
        _cardList = uiComponents.objs[15];
        _thunderEffect = uiComponents.objs[16];
        _thunderEffect.SetActive(false);
        _legendaryEffect = uiComponents.objs[17];

        // Animation events on the card object drive the flow. "card_move_end" finishes a normal
        // reveal, while "pop_reelect_up_end" and "move_end" mark stages of a replaced card's
        // animation.
        SuperFunction.Instance.AddEventListener(uiComponents.objs[2], "pop_reelect_up_end", PopReelectUpEnd);
        SuperFunction.Instance.AddEventListener(uiComponents.objs[2], "move_end", PopReelectMoveEnd);
        SuperFunction.Instance.AddEventListener(uiComponents.objs[2], "card_move_end", CardMoveEnd);
    }


    public override void OnEnter()
    {
        base.OnEnter();
        _chestCard.gameObject.SetActive(false);
        _cardChooseEnd = false;
        _clickCount = 0;
        // An empty source falls back to the "chest" prefab name.
        string chestName = _chestVO.source != string.Empty ? _chestVO.source : "chest";
        // Every nested callback checks activeSelf, so a dialog closed during the asynchronous load
        // or a delay plays no animation or sound.
        CreateChest(chestName, () =>
        {
            if (!gameObject.activeSelf)
                return;

            _chestAC.animator = _chestAC.GetComponent<Animator>();
            _chestShadowAC.animator = _chestShadowAC.GetComponent<Animator>();
            _chestShadowAC.IsShadow = true;
            // This first call reveals card 0 with the open state. OpenChest plays no sound for
            // index 0, so the first card's sound is scheduled here after 0.3 plus 1 second.
            OpenChest();
            SuperTween.Instance.DelayCall(0.3f, () =>
            {
                if (!gameObject.activeSelf)
                    return;

                APIGame.audioManager.PlaySoundFx("chest_open", "chest_open", false);
                SuperTween.Instance.DelayCall(1f, () =>
                {
                    if (!gameObject.activeSelf)
                        return;

                    // The gold sound is the default. cardType 1 switches to the common card sound,
                    // and a mercenary with rarity 4 switches to the epic sound; OpenChest and
                    // OpenReelectChest use the same rule.
                    string soundName = "chest_gold_get";
                    if (!Utils.IsEmpty(_chestData))
                    {
                        ChestCardVO firstCard = _chestData[0];
                        if (firstCard.cardType == 1)
                        {
                            soundName = "chest_common_card_get";
                            var mercenary = DataHelper.GetMercenary(firstCard.id);
                            if (mercenary != null && mercenary.rarity == 4)
                            {
                                soundName = "chest_epic_card_get";
                            }
                        }
                    }
                    APIGame.audioManager.PlaySoundFx(soundName, soundName, false);
                });
            });
        });
        // Background music is turned down while the chest plays, and OnExit restores it to full
        // volume.
        APIGame.audioManager.SetBGMVolume(0.05f, false);
    }

    /// <summary>
    /// Empty override, so pressing back does nothing while this dialog is open.
    /// </summary>
    public override void OnBackKeyHandler()
    {
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // The payload must be a ChestVO; its stateful part carries the replacement steps that
        // LastStep reads.
        _chestVO = data as ChestVO;
        _actorStatefulChestVO = _chestVO.statefulChestVO;
        _chestData = _chestVO.SortCardVos();
        // Counter and total both start at the card count; for example, 5 cards show "5", and the
        // counter drops by one on each reveal.
        _awardCount = _chestData.Count;
        
        _remindCount = _chestData.Count;
        _awardCountText.text = _remindCount.ToString();
        if (!Utils.IsEmpty(_chestData))
        {
            // The cardType 4 card with id 91 is reported as a money acquisition as soon as the
            // data arrives, before any card is revealed.
            ChestCardVO _moneyCard = _chestData.Find(entry => entry.cardType == 4 && entry.id == 91);
            if (_moneyCard != null)
            {
                GameUtil.SendMoneyAcquiredEvent((int)_moneyCard.amount, "acquire_from_chest", _chestVO.chestCode);
            }
        }
        UpdateReelectCard();
    }

    /// <summary>
    /// Refreshes the remaining-replacements text and fills the three slots with the cardType 1
    /// cards in list order.
    /// </summary>
    private void UpdateReelectCard()
    {
        if (_actorStatefulChestVO == null)
        {
            return;
        }
        int totalCount = _actorStatefulChestVO.steps!=null? _actorStatefulChestVO.steps.Count: 0;
        // The first argument is params minus steps taken; for example, params 3 with 1 step gives
        // arguments 2 and 3.
        _reelectText.text = APIGame.LOC_TEXT("SHOP_TEXT_81",_actorStatefulChestVO.chest.@params-totalCount,_actorStatefulChestVO.chest.@params);
        _reeelectText2.text = APIGame.LOC_TEXT("SHOP_TEXT_81",_actorStatefulChestVO.chest.@params-totalCount,_actorStatefulChestVO.chest.@params);
        int i = 0;
        for (int j = 0; j < _chestData.Count; j++)
        {
            ChestCardVO it = _chestData[j];
            // Non-mercenary cards are skipped, and at most three mercenary cards are placed
            // because i stops at the slot count.
            if (it.cardType == 1 && i < _cardReelectCards.Count)
            {
                _cardReelectCards[i].UpdatePrafab(it,i);
                ++i;
            }
        }
    }
    public override void AddListener()
    {
        base.AddListener();
        // The button held in _skikButton accepts the current cards rather than closing.
        UIEventTrigger.Get(_skikButton).onClick = OnAcceptButtonClick;
        UIEventTrigger.Get(_infoButton).onClick = OnInfoButtonClick;
        UIEventTrigger.Get(_infoButton2).onClick = OnInfoButtonClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_skikButton).onClick = null;
        UIEventTrigger.Get(_infoButton).onClick = null;
        UIEventTrigger.Get(_infoButton2).onClick = null;
    }


    /// <summary>
    /// CardMoveEnd installs this handler on the click image after each reveal, so one click opens
    /// the next card.
    /// </summary>
    void OnClickChest(GameObject go)
    {
        OpenChest();
    }


    void CreateChest(string chestName, Action _cb)
    {
        // Loading is asynchronous; if the dialog was deactivated meanwhile, the instance is
        // destroyed instead of being parented.
        GameObjectFactory.Instance.GetGameObject(chestName, (obj) =>
        {
            if (!gameObject.activeSelf)
            {
                Destroy(obj);
                return;
            }

            obj.transform.SetParent(_chestPos.transform, false);
            CreateChestShadow(chestName);
            TransfromUtils.SetTransforLayer(obj, "FontUI", true);
            _chestAC = obj.AddComponent<ChestAnimationController>();
            // The controller calls RefreshCard with each card it pops, which starts the card UI
            // for that reveal.
            _chestAC.RefreshCardCallbcak += RefreshCard;
            _cb();
        });
    }

    /// <summary>
    /// Spawns a second copy of the chest, rotated by (0, 90, 180) and tinted translucent grey, to
    /// act as its shadow. OpenChest and OpenReelectChest drive its state together with the main
    /// chest.
    /// </summary>
    void CreateChestShadow(string chestName)
    {
        GameObjectFactory.Instance.GetGameObject(chestName, (obj) =>
        {
            obj.transform.SetParent(_chestPos.transform, false);
            obj.name = "chestShadow";
            TransfromUtils.SetTransforLayer(obj, "FontUI", true);
            obj.transform.rotation = Quaternion.Euler(0, 90, 180);
            _chestShadowAC = obj.AddComponent<ChestAnimationController>();
            if (_chestShadowAC.chestSkinnedMeshRenderers.Length > 0)
            {
                _shadowMaterial = _chestShadowAC.chestSkinnedMeshRenderers[0].material;
            }

            _shadowMaterial.color = new Color32(104, 104, 104, 61);
        });
    }

    /// <summary>
    /// Each call reveals _chestData[_clickCount]. With 3 cards, the call from OnEnter shows card 0,
    /// clicks show cards 1 and 2, and the fourth call takes the finish branch because 3 &lt; 3
    /// fails.
    /// </summary>
    void OpenChest()
    {
        if (_clickCount < _awardCount)
        {
            _chestAC.chestCardVo = _chestData[_clickCount];
            
            // Sounds for later cards start 0.3 seconds after the click; card 0's sound is handled
            // in OnEnter.
            if (_clickCount != 0)
            {
                string soundName = "chest_gold_get";
                if (_chestAC.chestCardVo.cardType == 1)
                {
                    soundName = "chest_common_card_get";
                    var mercenary = DataHelper.GetMercenary(_chestAC.chestCardVo.id);
                    if(mercenary != null && mercenary.rarity == 4)
                    {
                        soundName = "chest_epic_card_get";
                    }
                }
                SuperTween.Instance.DelayCall(0.3f, () => APIGame.audioManager.PlaySoundFx(soundName, soundName, false));
            }
           
        }
        else
        {
            // Every card has been shown, so the card UI is hidden and the click image stops
            // reacting.
            _chestCard.gameObject.SetActive(false);
            _cardDetail.gameObject.SetActive(false);
            _chestCardImage.gameObject.SetActive(false);
            _reelectBg.SetActive(false);
            _cardDetail.GetComponent<RectTransform>().localPosition = new Vector3(-334f, 236, 0);
            UIEventTrigger.Get(_clickImage).onClick = null;
         
            // If the newest step number already equals the chest's params, no replacements remain
            // and the cards are accepted at once. Otherwise, over 0.5 seconds the replace panel
            // opens to 0.8 scale at x 488 while the chest image shrinks to 0.75 and moves aside.
            if (LastStep() != null && LastStep().stepSn == _actorStatefulChestVO.chest.@params)
            {
                OnAcceptButtonClick(null);
            }
            else
            {
                var sequence = DOTween.Sequence();
                sequence.Join(_rewardCardShow.GetComponent<RectTransform>().DOScaleX(0.8f, 0.5f));
                sequence.Join(_rewardCardShow.GetComponent<RectTransform>().DOAnchorPosX(488,0.5f));
                sequence.Join(_chestRawImage.GetComponent<RectTransform>().DOScale(0.75f,0.5f));
                sequence.Join(_chestRawImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-285f, -189), 0.5f));
            }
           
            return;
        }

        // Lights the orange particle when the card after this one has rarity 4; for example, at
        // _clickCount 1 it checks _chestData[2]. It stays off for the last card.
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
       
        // The first reveal plays the open state on both chests, and later reveals play pop.
        if(_clickCount == 0)
        {
            _chestAC.ChestState = ChestState.open;
            _chestShadowAC.ChestState = ChestState.open;
        }
        else if(_clickCount < _awardCount)
        {            
            _chestAC.ChestState = ChestState.pop;
            _chestShadowAC.ChestState = ChestState.pop;
        }       
        // Clicks are ignored until CardMoveEnd re-arms the handler, so a card cannot be skipped
        // mid-animation.
        UIEventTrigger.Get(_clickImage).onClick = null;
        _clickCount++;
    }

    /// <summary>
    /// Restores the layout that Init set up, resets the replacement flags and destroys both chest
    /// instances, so the next OnEnter starts fresh; it then tells the view model the chest closed.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        _chestData.Clear();
        _chestCard.gameObject.SetActive(false);
        _cardDetail.gameObject.SetActive(false);
        _thunderEffect.SetActive(false);

        _cardDetail.GetComponent<RectTransform>().position = Vector3.zero;
        _rewardCardShow.GetComponent<RectTransform>().localScale = new Vector3(0,0.8f,0.8f);
        _rewardCardShow.GetComponent<RectTransform>().localPosition = new Vector2(495,5);
        _chestRawImage.GetComponent<RectTransform>().localScale = Vector3.one;
        _chestRawImage.GetComponent<RectTransform>().localPosition = new Vector3(-231,-94);

        _reelectBg.SetActive(true);
        _chestCardImage.gameObject.SetActive(true);

        onReelecting = false;
        _popReelectMoveEnd = true;
        
        _gotList.SetActive(false);
        _gotList.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);
        
        if (_chestAC != null)
            _chestAC.IsLast = false;
        if (_chestShadowAC != null)
            _chestShadowAC.IsLast = false;

        if (_chestAC != null)
        {
            _chestAC.ChestState = ChestState.idle;
            _chestAC.ChestState = ChestState.idle;
        }
       
        if (_chestAC != null)
            Destroy(_chestAC.gameObject);
        if (_chestShadowAC != null)
            Destroy(_chestShadowAC.gameObject);
        
            
        APIGame.audioManager.SetBGMVolume(1f, true);    
        _viewModel.SendChestClose();
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
        // Checks the promotion box 0.1 seconds after the exit transition completes.
        Utils.SetTimeout(() =>
        {
            GameUtil.CheckPromotionBox();
        }, 0.1f, true);
    }


    /// <summary>
    /// Called by the chest controller when a card pops. Mercenary cards show only their background
    /// here; CardMoveEnd fills in the full card after it moves.
    /// </summary>
    void RefreshCard(ChestCardVO chestCardVo)
    {
        _currentChestCardVo = chestCardVo;
        _cardDetail.SetActive(false);
        _awardCountText.text = _remindCount.ToString();
        if (chestCardVo.cardType == 1)
        {
            _chestCard.UpdateChestCardBg(chestCardVo);
        }
        else
        {
            _chestCard.UpdateChestCard(chestCardVo);
        }
        _chestCard.gameObject.SetActive(true);

        // Once any replacement has started, every card plays the replace clip. Otherwise rarity 4
        // plays the hero clip and other cards play "card", each rewound first so it replays from
        // the start.
        if (onReelecting)
        {
            _cardAnimation.Play("OpenReelect_card_1");
        }
        else if (chestCardVo.GetRarity() == 4)
        {
            UIUtils.ResetAnimationTime(_cardAnimation, "card_hero_1");
            _cardAnimation.Play("card_hero_1");
        }
        else
        {
            UIUtils.ResetAnimationTime(_cardAnimation, "card");
            _cardAnimation.Play("card");
        }

        // Rarity 4 swaps in the hero card frame and its orange particle; every other rarity uses
        // the plain frame.
        if (chestCardVo.GetRarity() == 4)
        {
            orangeCardParticle.SetActive(true);
            _uiChestCard.SetActive(false);
            _uiChestCardHero.SetActive(true);
        }
        else
        {
            orangeCardParticle.SetActive(false);
            _uiChestCard.SetActive(true);
            _uiChestCardHero.SetActive(false);
        }
        RefreshCardDetail(chestCardVo);
    }

    private void RefreshCardDetail(ChestCardVO chestCardVo)
    {
        
        float showTime = 0.5f;
        if (chestCardVo.rarity == 4)
        {
            showTime = 3.0f;
        }

        // At 0.05 seconds the card effect object is switched off and on to restart its effects,
        // and at 0.2 seconds the detail panel appears.
        Sequence _showSequence = DOTween.Sequence();
        _showSequence.InsertCallback(0.05f, delegate
        {
            _chestCard.cardEffectPos.gameObject.SetActive(false);
            _chestCard.cardEffectPos.gameObject.SetActive(true);
        });
        _showSequence.InsertCallback(0.2f, delegate { _cardDetail.SetActive(true); });
    }

    /// <summary>
    /// Counts the displayed amount up by tweening a captured local copy; for example, 100 plus 50
    /// over 1 second shows values rising from 100 to 150.
    /// </summary>
    void MoneyChanged(long currentNum, long addNum, float time)
    {
        DOTween.To(() => currentNum, x => {currentNum = x;  _amountText.text = currentNum.ToString();}, currentNum + addNum, time);
    }

    void OnAcceptButtonClick(GameObject obj)
    {
        // Ignored while a replaced card is still moving, so accept cannot overlap a replacement in
        // progress.
        if(!_popReelectMoveEnd)
            return;
        
        // The server result replaces the stateful chest, and its changes feed the got list that
        // ReplaceCardEnd builds.
        _viewModel.AcceptChestCards(_actorStatefulChestVO, (result,changes) =>
        {

            var list = ChestCardVO.TransformActorChest(result);
            _actorStatefulChestVO = result;
            _acceptChestActorChanges = changes;
            ReplaceCardEnd();
        });
    }
    void OnInfoButtonClick(GameObject obj)
    {
        UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT_N("RULES_REPLACE_CHEST"));
    }
    
    
    /// <summary>
    /// Turns true on the first replacement and stays true until OnExit. It picks the replace clip
    /// in RefreshCard and stops CardMoveEnd from re-arming the chest click.
    /// </summary>
    private bool onReelecting = false;
    private ReelectCard currentReelectCard;
    /// <summary>
    /// Sends the replacement request. Its callback disables all slot clicks and stops their
    /// shaking, then rebuilds _chestData and pops the newly gained mercenary from the chest.
    /// </summary>
    void OnReelectCardClick(ReelectCard reelectCard,ChestCardVO cardVO)
    {
        Log.Debug("ssdfasdfasdfasdf",cardVO.id);
        currentReelectCard = reelectCard;
        onReelecting = true;
        _viewModel.ReplaceChestCards(cardVO.id, result => {
            _popReelectMoveEnd = false;
            RewardCardClickEnable(false);
            foreach(var it in _cardReelectCards)
            {
                it.StartShake(false);
            }
            reelectCard.PlayThunder();

            APIGame.audioManager.PlaySoundFx("chest_exchange_lighting", "chest_exchange_lighting", false);

            _chestData = ChestCardVO.TransformActorChest(result);
            
            // Puts cardType 4 cards first, then the others by ascending rarity; for example,
            // [type1 r3, type4, type1 r1] becomes [type4, r1, r3].
            _chestData.Sort((x, y) =>{ return x.cardType != 4 ? (y.cardType != 4 ? x.rarity - y.rarity : 1) : (y.cardType != 4 ? -1 : 0); });
            _actorStatefulChestVO = result;
            ActorStatefulChestStepVO lastStep = LastStep();
            // The new mercenary is the one present in the last step's final list but not in its
            // initial list.
            IdValue<int,int> newMercenary = CompareToMercenaries(lastStep.initialMercenaries, lastStep.finalMercenaries);
            ChestCardVO chestCardVo = ChestCardVO.TransformAcquisition(newMercenary.id,newMercenary.value);
            OpenReelectChest(chestCardVo);

        });
    }
    
    /// <summary>
    /// Pops a single replacement card from both chests with the usual sound rule, leaving
    /// _clickCount untouched.
    /// </summary>
    void OpenReelectChest(ChestCardVO cardVo)
    {
        _chestAC.chestCardVo = cardVo;
        string soundName = "chest_gold_get";
        if (_chestAC.chestCardVo.cardType == 1)
        {
            soundName = "chest_common_card_get";
            var mercenary = DataHelper.GetMercenary(_chestAC.chestCardVo.id);
            if(mercenary != null && mercenary.rarity == 4)
            {
                soundName = "chest_epic_card_get";
            }
        }
        SuperTween.Instance.DelayCall(0.3f, () => APIGame.audioManager.PlaySoundFx(soundName, soundName, false));
        if (cardVo.GetRarity() == 4)
        {
            orangeParticle.SetActive(true);
        }
        else
        {
            orangeParticle.SetActive(false);
        }

        _chestAC.ChestState = ChestState.pop;
        _chestShadowAC.ChestState = ChestState.pop;
    }
    /// <summary>
    /// Runs when a revealed card finishes moving and fills the detail panel. Mercenary cards get a
    /// progress bar and a rarity label; other cards show the owned amount counting up.
    /// </summary>
    void CardMoveEnd(int _index)
    {
        if(_currentChestCardVo.cardType == 1){
            _chestCard.UpdateChestCard(_currentChestCardVo);
        }
        _cardDetail.SetActive(true);
        _ownedResource.SetActive(false);
        _progressBar.gameObject.SetActive(false);
        if (_currentChestCardVo.cardType == 1)
        {
            _progressBar.gameObject.SetActive(true);
            _progressBar.Initialize();
            var actorMercenary = GameData.actor.GetActorMercenary(_currentChestCardVo.id);
            var mercenary = DataHelper.GetMercenary(_currentChestCardVo.id);
            int m = (int) _currentChestCardVo.amount;
            UpgradeVO upgrade;
            // Upgrade progress comes from the player's own mercenary when owned, and otherwise
            // from its base data.
            if (actorMercenary != null)
            {
                upgrade = UpgradeVO.Initialize(actorMercenary);
            }
            else
            {
                upgrade = UpgradeVO.Initialize(mercenary);
            }
            _progressBar.AmoundChanged(upgrade, m, 1);
            _yourText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + _currentChestCardVo.level;
            // Rarities 1 to 4 each get their own label and style; any other value falls back to
            // the generic label.
            switch ((int)_currentChestCardVo.rarity)
            {
                case 1:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_002");
                    _cardType.SetStyle(UITextStyleType.OpenChestStoneCommonStyle);
                    break;
                case 2:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_003");
                    _cardType.SetStyle(UITextStyleType.BlackYellowNormalStyle);
                    break;
                case 3:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_004");
                    _cardType.SetStyle(UITextStyleType.OpenChestStoneEpicStyle);
                    break;
                case 4:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_005");
                    _cardType.SetStyle(UITextStyleType.IconMultiplierTextStyle);
                    break;
                default:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_001");
                    _cardType.SetStyle(UITextStyleType.OpenChestStoneNormalStyle);
                    break;
            }
        }
        else
        {
            _ownedResource.SetActive(true);
            // Starts from the currently owned amount and counts up by the card's amount over 1
            // second.
            long num = GameData.actor.GetMoney(_currentChestCardVo.id).amount;
            _amountText.text = num.ToString();
            MoneyChanged(num, _currentChestCardVo.amount, 1f);
            
            UIUtils.SetSprite(_resourceImage, _currentChestCardVo.resource.tinyIcon);
            _yourText.text = APIGame.LOC_TEXT("OPEN_CHEST_006") + " " + _currentChestCardVo.name;
            _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_001");
            _cardType.SetStyle(UITextStyleType.OpenChestStoneNormalStyle);
        }
        // During replacement the chest click stays off, because slot clicks and PopReelectMoveEnd
        // drive the flow instead.
        if (!onReelecting)
        {
            UIEventTrigger.Get(_clickImage).onClick = OnClickChest;
        }
        _prizeName.text = _currentChestCardVo.name;

    }
    
    /// <summary>
    /// Shows the detail panel for 1 second, then plays the clip for the chosen slot: index 0 plays
    /// clip 3, index 1 plays clip 4 and index 2 plays clip 2.
    /// </summary>
    void PopReelectUpEnd(int _index)
    {
        _cardDetail.SetActive(true);
        Sequence _showSequence = DOTween.Sequence();
        _showSequence.InsertCallback(1f, delegate
        {
            _cardDetail.SetActive(false);
            if (currentReelectCard.index == 0)
            {
                _cardAnimation.Play("OpenReelect_card_3");
            }
            else if (currentReelectCard.index == 1)
            {
                _cardAnimation.Play("OpenReelect_card_4");
            }
            else if (currentReelectCard.index == 2)
            {
                _cardAnimation.Play("OpenReelect_card_2");
            }
        });
    }
    /// <summary>
    /// Ends a replacement. It unblocks accept, refreshes the slots from the new data, reveals the
    /// chosen slot, hides the large card and re-enables slot clicks. If that step used the last
    /// allowed replacement, it accepts automatically.
    /// </summary>
    void PopReelectMoveEnd(int _index)
    {
        _popReelectMoveEnd = true;
        UpdateReelectCard();
        currentReelectCard.ShowCard(true);
        _chestCard.gameObject.SetActive(false);
        RewardCardClickEnable(true);

        if (LastStep() != null && LastStep().stepSn == _actorStatefulChestVO.chest.@params)
        {
            OnAcceptButtonClick(null);
        }
    }
    

    /// <summary>
    /// Returns the first final entry whose id is absent from the initial list, or null when every
    /// id was already present.
    /// </summary>
    IdValue<int,int> CompareToMercenaries(List<IdValue<int,int>>initialMercenaries, List<IdValue<int,int>>finalMercenaries)
    {
        foreach(var mercenary in finalMercenaries)
        {
            bool contain = false;
            foreach(var mercenary2 in initialMercenaries)
            {
                if(mercenary.id == mercenary2.id)
                {
                    contain = true;
                    break;
                }
            }
            if(!contain)
            {
                return mercenary;
            }
        }
        return null;
    }

    /// <summary>
    /// Steps are keyed by number, so the newest one is the highest key; for example, keys {2, 0, 1}
    /// pick 2. Returns null when there are no steps.
    /// </summary>
    ActorStatefulChestStepVO LastStep()
    {
        if(_actorStatefulChestVO.steps == null || _actorStatefulChestVO.steps.Count == 0)
            return null;

        List<int> ints = _actorStatefulChestVO.steps.Keys.ToList();
        ints.Sort((x, y) => x.CompareTo(y));
        int key = ints.Last();
        ActorStatefulChestStepVO step;
        _actorStatefulChestVO.steps.TryGetValue(key, out step);
        return step;
    }

    /// <summary>
    /// Toggles slot clicks by attaching or clearing each slot's callback.
    /// </summary>
    void RewardCardClickEnable(bool enable)
    {
        
        if (enable)
        {
            _reelectCard1.callback = OnReelectCardClick;
            _reelectCard2.callback = OnReelectCardClick;
            _reelectCard3.callback = OnReelectCardClick;
        }
        else
        {
            _reelectCard1.callback = null;
            _reelectCard2.callback = null;
            _reelectCard3.callback = null;
        }
    }

    void ReplaceCardEnd()
    {
        APIGame.audioManager.PlaySoundFx("chest_exchange_end", "chest_exchange_end", false);

        // Hides the replace panel again by collapsing it to zero X scale at its starting position.
        _rewardCardShow.GetComponent<RectTransform>().localScale = new Vector3(0,0.8f,0.8f);
        _rewardCardShow.GetComponent<RectTransform>().localPosition = new Vector2(495,5);

        if (_acceptChestActorChanges != null)
        {
            // Rebuilds the got list from the accepted acquisitions sorted by targetId, cloning the
            // hidden _gainCard template for each one.
            TransFormUtil.DestroyChildren(_cardList.transform);
            List<Acquisition> acquisitions = _acceptChestActorChanges.acquisitions;
            acquisitions.Sort(delegate(Acquisition x, Acquisition y) { return x.targetId.CompareTo(y.targetId); });
            for (int i=0; i < acquisitions.Count; i++)
            {
                var it = acquisitions[i];
                var card = Instantiate(_gainCard,_cardList.transform);
                card.SetActive(true);
                var comp = card.GetComponent<UIComponents>();
                comp.texts[0].text = "x"+it.amount;
                UIUtils.SetSprite(comp.images[0],it.resource.icon);
                UIUtils.SetSprite(comp.images[1],it.border);
                comp.images[2].gameObject.SetActive(false);
            }
            
        }
        
        _chestCard.gameObject.SetActive(false);
        var sequence = DOTween.Sequence();
        
        // The list grows from zero width over 0.3 seconds. After the new-hero check completes,
        // clicking anywhere closes the dialog.
        _gotList.SetActive(true);
        sequence.Join(_gotList.GetComponent<RectTransform>().DOScaleX(1, 0.3f));
        APIGame.viewModelManager.shopViewModel.CheckNewHero(_acceptChestActorChanges, 0, ()=>
        {
            UIEventTrigger.Get(_clickImage).onClick = Close;

        });

    }
}
