/*
 * Runs a modal dialog that opens a chest one card group at a time. Where a group has two cards,
 * the player picks one of them on the server. RefreshData loads the sorted groups. OnEnter
 * asynchronously spawns the chest model and its shadow, then calls OpenChest. Each OpenChest call
 * hands the next group to the chest's animation controller, which calls back into RefreshCard to
 * lay out the cards. Animation events ("open_end", "show_card", "win_end") raised on the two card
 * objects drive the rest: showing details, enabling a choice, and finally building the list of
 * gained items. _clickCount, _remindCount and the click handler on _clickImage are the shared
 * state that gates each step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OpenOneOfTwoChestView : Dialog
{
	public const string UI_RES_NAME	= "OpenOneOfTwoChestPanel";

	private UIText _awardCountText;
	private Image _resourceImage;
	private Image _clickImage;
	private RawImage _chestRawImage;
	private OneOfTwoChestAnimationController _chestAC;
	private OneOfTwoChestAnimationController _chestShadowAC;
	private ChestCardDetail _cardDetailLeft;
	private ChestCardDetail _cardDetailRight;
	private Animation _cardAnimationLeft;
	private Animation _cardAnimationRight;
	private OneOfTwoChestCard _chestCardLeft;
	private OneOfTwoChestCard _chestCardRight;
	/// <summary>
	/// Number of card groups in _chestData; OpenChest stops advancing once _clickCount reaches it.
	/// </summary>
	private int _awardCount;
	/// <summary>
	/// Number of groups already handed to the chest; it is also the index of the next group to
	/// show.
	/// </summary>
	private int _clickCount;
	/// <summary>
	/// Groups not yet shown; it is decremented in OpenChest but only written to _awardCountText in
	/// RefreshCard.
	/// </summary>
	private int _remindCount;
	private ChestVO _chestVO;
	/// <summary>
	/// Each inner list is one step of the chest: one card, or two cards for a choice, with index 0
	/// shown on the right and index 1 on the left.
	/// </summary>
	private List<List<ChestCardVO>> _chestData;
	private OpenChestViewModel _viewModel;
	private GameObject _chestPos;
	private Camera _rtCamera;
	private Material _shadowMaterial;
	private bool _isNewCard;
	private GameObject orangeParticle;

	private GameObject _gotList;
	private GameObject _gainCard;
	private GameObject _cardList;

	private UIText _youGotText;
	private UIText _chooseTest;
    private ActorStatefulChestVO _actorStatefulChestVO;
    private GameObject _legendaryEffect;
    private GameObject _chooseEffect;
    private List<ChestCardVO> currentChestCardVos;
    /// <summary>
    /// Changes returned by the server for the last chosen card; SelectCardEnd builds the
    /// gained-items list from it.
    /// </summary>
    private ActorChanges _selectChestCardChagnes;
	public OpenOneOfTwoChestView() :  base()
	{
	}

	public override void Init()
	{
		base.Init();

		viewParams.viewType = ViewType.MODAL_DIALOG_MIDDLE;

		this.InitComponent();

        _cardDetailLeft.gameObject.SetActive(false);
        _cardDetailRight.gameObject.SetActive(false);
        // X scale 0 hides the got list until SelectCardEnd tweens it back to 1.
        _gotList.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);

		_viewModel = APIGame.viewModelManager.openChestViewModel;

        // 2 to the power of the layer index is that layer's bit, so the render-texture camera
        // draws only objects on "FontUI", which CreateChest and CreateChestShadow put the chest
        // models on.
        _rtCamera.cullingMask = (int)Math.Pow(2, LayerMask.NameToLayer("FontUI"));
    }

    /// <summary>
    /// Binds fields to serialized UI slots by fixed index, so these indices must match the panel
    /// prefab's uiComponents arrays.
    /// </summary>
    private void InitComponent()
    {
        _clickImage = uiComponents.images[0];
        _awardCountText = uiComponents.texts[3] as UIText;

        _chestCardLeft = uiComponents.objs[15].AddComponent<OneOfTwoChestCard>();
		_chestCardLeft.Initialize();
		_cardAnimationLeft = _chestCardLeft.GetComponent<Animation>();
		_cardDetailLeft = uiComponents.objs[16].AddComponent<ChestCardDetail>();
		_cardDetailLeft.Initialize();

		_chestCardRight = uiComponents.objs[2].AddComponent<OneOfTwoChestCard>();
		_chestCardRight.Initialize();
		_cardAnimationRight = _chestCardRight.GetComponent<Animation>();
		_cardDetailRight = uiComponents.objs[3].AddComponent<ChestCardDetail>();
		_cardDetailRight.Initialize();

		_chestPos = uiComponents.objs[6];
		_rtCamera = uiComponents.objs[7].GetComponent<Camera>();
		_chestRawImage = uiComponents.objs[4].GetComponent<RawImage>();
        orangeParticle = uiComponents.objs[5];

        _chooseTest = uiComponents.texts[4] as UIText;
        _chooseTest.text = APIGame.LOC_TEXT("SHOP_TEXT_89");
		_chooseTest.gameObject.SetActive(false);

        _youGotText = uiComponents.texts[5] as UIText;
        _youGotText.text = APIGame.LOC_TEXT("SHOP_TEXT_85");
		_gotList = uiComponents.objs[13];
		_gainCard = uiComponents.objs[14];
		// The gain card serves as a hidden template that SelectCardEnd clones into _cardList, so
		// it is moved out of that list to survive DestroyChildren.
		_gainCard.transform.SetParent(transform);
		_gainCard.SetActive(false);
		_cardList = uiComponents.objs[17];
        _chooseEffect = uiComponents.objs[18];
        _legendaryEffect = uiComponents.objs[19];
        _chooseEffect.SetActive(false);
        _legendaryEffect.SetActive(false);

		// Both card objects raise the same events, so each handler may be reached from either
		// card.
		superFunction.SuperFunction.Instance.AddEventListener(uiComponents.objs[2], "open_end", this.PopUpOpenChestAnimEnd);
		superFunction.SuperFunction.Instance.AddEventListener(uiComponents.objs[15], "open_end", this.PopUpOpenChestAnimEnd);
		superFunction.SuperFunction.Instance.AddEventListener(uiComponents.objs[2], "show_card", this.ShowCardDetail);
		superFunction.SuperFunction.Instance.AddEventListener(uiComponents.objs[15], "show_card", this.ShowCardDetail);
		superFunction.SuperFunction.Instance.AddEventListener(uiComponents.objs[2], "win_end", this.SelectCardWinAnimEnd);
		superFunction.SuperFunction.Instance.AddEventListener(uiComponents.objs[15], "win_end", this.SelectCardWinAnimEnd);
    }

    public override void OnEnter()
    {
		base.OnEnter();
		_chestCardLeft.gameObject.SetActive(false);
		_chestCardRight.gameObject.SetActive(false);
        // Reset so the first OpenChest call plays the "open" state rather than "pop".
        _clickCount = 0;
        // Runs once the chest model is spawned. Every nested step first checks that the dialog is
        // still active, because it may have closed during the asynchronous load or the delays.
        Action cb = () => {
            if (!gameObject.activeSelf)
            {
                return;
            }
            // The callback reads _chestShadowAC, which is assigned in CreateChestShadow's own
            // factory callback.
            _chestAC.animator = _chestAC.GetComponent<Animator>();
            _chestShadowAC.animator = _chestShadowAC.GetComponent<Animator>();
            _chestShadowAC.IsShadow = true;
            OpenChest();

            Action r = () => {
                if (!gameObject.activeSelf)
                {
                    return;
                }
                APIGame.audioManager.PlaySoundFx("chest_open", "chest_open", false);
                Action action = () => {
                    if (!gameObject.activeSelf)
                    {
                        return;
                    }
                    string dd = "chest_gold_get";
                    APIGame.audioManager.PlaySoundFx(dd, dd, false);
                };
                superTween.SuperTween.Instance.DelayCall(1, action);
            };

            // The open sound comes 0.3 s after opening, and the gold sound 1 s after that.
            superTween.SuperTween.Instance.DelayCall(0.3f, r);
        };
		// An empty source falls back to the generic "chest" model.
		CreateChest(_chestVO.source == string.Empty ? "chest":_chestVO.source, cb);
		// Background music is lowered while the chest plays; OnExit restores it to 1.
		APIGame.audioManager.SetBGMVolume(0.05f, false);
    }

	public override void OnBackKeyHandler()
	{
	}

	public override void RefreshData(object data)
	{
        base.RefreshData(data);

		_chestVO = data as ChestVO;
        _actorStatefulChestVO = _chestVO.statefulChestVO;
		// SortOnOfTwoCardVos returns the groups in display order; _awardCount and _remindCount
		// both start at their count, so for 3 groups the counter first reads "3".
		_chestData = _chestVO.SortOnOfTwoCardVos();
		_awardCount = _chestData.Count;
		_remindCount = _chestData.Count;
		_awardCountText.text = _remindCount.ToString();

		if (!Utils.IsEmpty(_chestData))
		{
			// Only the first card of each group is checked, and only the first matching group is
			// reported.
			List<ChestCardVO> moneyInfo = _chestData.Find( delegate(List<ChestCardVO> entry) {
				return entry[0].cardType == (int)CardType.MONEY && entry[0].id == 91;
			});
			if (moneyInfo != null)
			{
				GameUtil.SendMoneyAcquiredEvent((int)moneyInfo[0].amount, "acquire_from_chest", _chestVO.chestCode);
			}
		}
    }

	public override void AddListener()
	{
		base.AddListener();
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
	}

	private void OnClickChest(GameObject go)
	{
		this.OpenChest();
	}

    /// <summary>
    /// If the dialog is inactive when the model arrives, the model is destroyed and _cb never runs,
    /// so nothing of the chest flow starts.
    /// </summary>
    private void CreateChest(string chestName, Action _cb)
    {
		Action<GameObject> _action = delegate(GameObject obj){
            if(!gameObject.activeSelf)
            {
                GameObject.Destroy(obj);
                return;
            }
			obj.transform.SetParent(_chestPos.transform, false);
            CreateChestShadow(chestName);
			TransfromUtils.SetTransforLayer(obj, "FontUI", true);
			_chestAC = obj.AddComponent<OneOfTwoChestAnimationController>();
			// The controller calls RefreshCard with the group assigned in OpenChest when its
			// animation reaches the card reveal.
			_chestAC.OneOfTwoRefreshCardCallbcak += this.RefreshCard;
			_cb();
        };
		gameObjectFactory.GameObjectFactory.Instance.GetGameObject(chestName, _action);
    }

    private void CreateChestShadow(string chestName)
    {
        // The shadow is a second instance of the same model, flipped by the rotation below and
        // tinted with a grey color whose alpha is 61 of 255.
        Action<GameObject> _action1 = delegate (GameObject obj1) {
			obj1.transform.SetParent(_chestPos.transform, false);
			obj1.name = "chestShadow";
			TransfromUtils.SetTransforLayer(obj1, "FontUI", true);
            obj1.transform.rotation = Quaternion.Euler(0,90,180);
            _chestShadowAC = obj1.AddComponent<OneOfTwoChestAnimationController>();

            if (_chestShadowAC.chestSkinnedMeshRenderers.Length > 0)
			{
				_shadowMaterial = _chestShadowAC.chestSkinnedMeshRenderers[0].material;
			}
			_shadowMaterial.color = (Color32)new Color32(104, 104, 104, 61);
        };
        gameObjectFactory.GameObjectFactory.Instance.GetGameObject(chestName, _action1);
    }

	/// <summary>
	/// Example with 3 groups. Call 1 gives group 0 and plays "open" with no card sound. Calls 2 and
	/// 3 give groups 1 and 2 and play "pop" with a sound. A fourth call returns at once, leaving
	/// _remindCount at 0.
	/// </summary>
	private void OpenChest()
	{
		_chestCardRight.gameObject.SetActive(false);
        _cardDetailRight.gameObject.SetActive(false);
		_chestCardLeft.gameObject.SetActive(false);
        _cardDetailLeft.gameObject.SetActive(false);

        // The first group gets no card sound, because the chest-open sounds from OnEnter already
        // cover it.
        if (_clickCount < _awardCount)
        {
			_chestAC.chestCardVos = _chestData[_clickCount];
            if (_clickCount != 0)
            {
                string soundName = "chest_gold_get";
                // The default gold sound is replaced by the common-card sound for heroes, and by
                // the epic sound for legend-rarity heroes.
                if (_chestAC.chestCardVos[0].cardType == (int)CardType.HERO)
                {
                    soundName = "chest_common_card_get";
                    Mercenary mercenary = DataHelper.GetMercenary(_chestAC.chestCardVos[0].id);
                    if (mercenary != null && mercenary.rarity == (int)OutGameConst.HeroRarityCategory.LEGEND)
                    {
                        soundName = "chest_epic_card_get";
                    }
                }
                Action action = () => { APIGame.audioManager.PlaySoundFx(soundName, soundName); };
                superTween.SuperTween.Instance.DelayCall(0.3f, action);
            }
        }
        else
        {
            return;
        }

        // The orange particle previews the following group: it is on only when a next group exists
        // and its first card has legend rarity.
        if (_clickCount < _awardCount - 1)
        {
            if (_chestData[_clickCount + 1][0].GetRarity() == (int)OutGameConst.HeroRarityCategory.LEGEND)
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

        if (_clickCount == 0)
        {
            _chestAC.ChestState = ChestState.open;
            _chestShadowAC.ChestState = ChestState.open;
        }
        else
        {
            _chestAC.ChestState = ChestState.pop;
            _chestShadowAC.ChestState = ChestState.pop;
        }

        // Chest clicks are blocked until an animation-end handler reattaches OnClickChest or
        // Close.
        UIEventTrigger.Get(this._clickImage).onClick = null;
        _clickCount++;
    }

    public override void OnExit()
    {
		base.OnExit();
		// Data is cleared and the spawned models are destroyed, so a later opening must call
		// RefreshData and OnEnter again.
		_chestData.Clear();
        _chestCardRight.gameObject.SetActive(false);
        _cardDetailRight.gameObject.SetActive(false);
        _chooseEffect.SetActive(false);
        _legendaryEffect.SetActive(false);
        _chestCardLeft.gameObject.SetActive(false);
        _cardDetailLeft.gameObject.SetActive(false);
        _gotList.SetActive(false);
        _gotList.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);

        RewardCardClickEnable(false);
        if (this._chestAC != null)
        {
            _chestAC.IsLast = false;
        }
        if (this._chestShadowAC != null)
        {
            _chestShadowAC.IsLast = false;
        }
        if (this._chestAC != null)
        {
            _chestAC.ChestState = ChestState.idle;
            _chestAC.ChestState = ChestState.idle;
        }
        if (this._chestAC != null)
        {
            GameObject.Destroy(this._chestAC.gameObject);
        }
        if (this._chestShadowAC != null)
        {
            GameObject.Destroy(this._chestShadowAC.gameObject);
        }
        APIGame.audioManager.SetBGMVolume(1, true);
        _viewModel.SendChestClose();
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
		// Checks the promotion box 0.1 s after the dialog has fully closed.
		Utils.SetTimeout(GameUtil.CheckPromotionBox, 0.1f, true);
    }

    /// <summary>
    /// Receives the group the chest controller was given. The first card always goes to the right
    /// slot and a second card, if any, to the left. Hero cards show only their background here;
    /// ShowCardDetail fills them in on "show_card".
    /// </summary>
    private void RefreshCard(List<ChestCardVO> chestCardVos)
    {
        RewardCardClickEnable(false);
		currentChestCardVos = chestCardVos;
        _cardDetailLeft.gameObject.SetActive(false);
        _cardDetailRight.gameObject.SetActive(false);
		_awardCountText.text = _remindCount.ToString();
		var card1 = chestCardVos[0];
		if (card1.cardType == (int)OutGameConst.CardType.HERO)
		{
			_chestCardRight.UpdateChestCardBg(card1);
		}
		else
		{
			_chestCardRight.UpdateChestCard(card1);
		}
		_chestCardRight.gameObject.SetActive(true);

		if (chestCardVos.Count > 1)
		{
            var card2 = chestCardVos[1];
            if (card2.cardType == (int)OutGameConst.CardType.HERO)
            {
                _chestCardLeft.UpdateChestCardBg(card2);
            }
            else
            {
                _chestCardLeft.UpdateChestCard(card2);
            }
            _chestCardLeft.gameObject.SetActive(true);
		}

        // The animation set and orange highlight are chosen by the right card's rarity alone, and
        // applied to both cards.
        if (card1.GetRarity() == (int)OutGameConst.HeroRarityCategory.LEGEND)
        {
            UIUtils.ResetAnimationTime(_cardAnimationRight, "Double_card_open_hero_R");
            if (chestCardVos.Count > 1)
            {
                UIUtils.ResetAnimationTime(_cardAnimationLeft, "Double_card_open_hero_L");
            }
            _cardAnimationRight.Play("Double_card_open_hero_R");
            if (chestCardVos.Count > 1)
            {
                _cardAnimationLeft.Play("Double_card_open_hero_L");
            }
        }
        else
        {
            UIUtils.ResetAnimationTime(_cardAnimationRight, "Double_card_open_R");
            if (chestCardVos.Count > 1)
            {
                UIUtils.ResetAnimationTime(_cardAnimationLeft, "Double_card_open_L");
            }
            _cardAnimationRight.Play("Double_card_open_R");
            if (chestCardVos.Count > 1)
            {
                _cardAnimationLeft.Play("Double_card_open_L");
            }
        }

        if (card1.GetRarity() == (int)OutGameConst.HeroRarityCategory.LEGEND)
        {
			_chestCardRight.ShowOrange(true);
            if (chestCardVos.Count > 1)
            {
				_chestCardLeft.ShowOrange(true);
            }
            // Turning the effect off then on restarts it when consecutive groups are both
            // legendary.
            _legendaryEffect.SetActive(false);
            _legendaryEffect.SetActive(true);
        }
        else
        {
            _chestCardRight.ShowOrange(false);
            if (chestCardVos.Count > 1)
            {
                _chestCardLeft.ShowOrange(false);
            }
        }
        this.RefreshCardDetail(chestCardVos);
    }

	private void RefreshCardDetail(List<ChestCardVO> chestCardVos)
	{
        // After 0.05 s each visible card's effect is toggled off and on, which restarts it for the
        // new card.
        Sequence sequence = DOTween.Sequence();
        sequence.InsertCallback(0.05f, () =>{
            _chestCardRight.ShowCardEffectPos(false);
            _chestCardRight.ShowCardEffectPos(true);
			if (chestCardVos.Count > 1)
			{
				_chestCardLeft.ShowCardEffectPos(false);
				_chestCardLeft.ShowCardEffectPos(true);
			}
        });
	}

    /// <summary>
    /// Handles the "show_card" event by filling in the full face of any hero card that RefreshCard
    /// left showing only its background.
    /// </summary>
    private void ShowCardDetail(int _index)
    {
		var card1 = currentChestCardVos[0];
		if (card1.cardType == (int)OutGameConst.CardType.HERO)
		{
			_chestCardRight.UpdateChestCard(card1);
		}
        if (currentChestCardVos.Count > 1 && currentChestCardVos[1].cardType == (int)OutGameConst.CardType.HERO)
        {
            _chestCardLeft.UpdateChestCard(currentChestCardVos[1]);
        }
    }

    /// <summary>
    /// Handles "open_end". With a single card, the chest click is restored so the player can
    /// advance. With two cards, the card details are shown and selection is enabled instead, and
    /// the chest click stays off until "win_end".
    /// </summary>
    private void PopUpOpenChestAnimEnd(int _index)
	{
        if (currentChestCardVos == null || currentChestCardVos.Count == 1)
        {
            UIEventTrigger.Get(_clickImage).onClick = this.OnClickChest;
        }
        _cardDetailRight.gameObject.SetActive(true);
        _cardDetailRight.UpdatePrafab(currentChestCardVos[0]);

        if (currentChestCardVos.Count > 1)
        {
            _cardDetailLeft.gameObject.SetActive(true);
            _cardDetailLeft.UpdatePrafab(currentChestCardVos[1]);
        }

        RewardCardClickEnable(currentChestCardVos.Count > 1);
    }

    /// <summary>
    /// When every step has been acted on, the summary is shown; otherwise the chest is clickable
    /// again for the next group.
    /// </summary>
    private void SelectCardWinAnimEnd(int _index)
    {
        if (ReachLastStep())
        {
            SelectCardEnd();
        }
        else
        {
            UIEventTrigger.Get(_clickImage).onClick = this.OnClickChest;
        }
    }

    /// <summary>
    /// Turns card selection on or off for both cards together, along with the "choose" prompt.
    /// Enabling also restarts both cards' idle animation.
    /// </summary>
    private void RewardCardClickEnable(bool enable)
    {
		_chestCardLeft.CallbaActionEnable(enable);
		_chestCardRight.CallbaActionEnable(enable);

		_chooseTest.gameObject.SetActive(enable);

		if (enable)
		{
			_cardAnimationRight.Play("Double_card_idle_1");
			_cardAnimationLeft.Play("Double_card_idle_1");

			_chestCardLeft.CallbaAction = ClickCardForSelect;
			_chestCardRight.CallbaAction = ClickCardForSelect;
			_chestCardLeft.CallbaDownAction = ClickCardDown;
			_chestCardRight.CallbaDownAction = ClickCardDown;
			_chestCardLeft.CallbaUpAction = ClickCardUp;
			_chestCardRight.CallbaUpAction = ClickCardUp;
		}
		else
		{
			_chestCardLeft.CallbaAction = null;
			_chestCardRight.CallbaAction = null;
			_chestCardLeft.CallbaDownAction = null;
			_chestCardRight.CallbaDownAction = null;
			_chestCardLeft.CallbaUpAction = null;
			_chestCardRight.CallbaUpAction = null;
		}
    }

	private void ClickCardForSelect(ChestCardVO vo)
	{
		Log.Debug("ClickCardForSelect:", vo.id);
        _chooseEffect.SetActive(false);
        _chooseEffect.SetActive(true);
		// The server reply, not the click itself, starts the win/out animations; their "win_end"
		// event then reaches SelectCardWinAnimEnd.
		_viewModel.SelectChestCard(vo.id, vo.stepSn, delegate (ActorStatefulChestVO statefulChestVO, ActorChanges actorChanges) {
			RewardCardClickEnable(false);
            _chestVO.statefulChestVO = statefulChestVO;
            _actorStatefulChestVO = statefulChestVO;
            _selectChestCardChagnes = actorChanges;
            // Index 0 is the right card, so the right card wins and the left leaves. Any other
            // result, including no match, animates the left card as the winner.
            int index = currentChestCardVos.FindIndex((ChestCardVO cvo) => {return cvo.id == vo.id;});
            if (index == 0)
			{
				_cardAnimationRight.Play("Double_card_win_R");
				_cardAnimationLeft.Play("Double_card_out_L");
			}
			else
			{
				_cardAnimationRight.Play("Double_card_out_R");
				_cardAnimationLeft.Play("Double_card_win_L");
			}
		});
	}

	/// <summary>
	/// The pressed card plays the touch animation; any index other than 0 is treated as the left
	/// card.
	/// </summary>
	private void ClickCardDown(ChestCardVO vo)
	{
        int index = currentChestCardVos.FindIndex((ChestCardVO cvo) => {return cvo.id == vo.id;});
        if (index == 0)
        {
            _cardAnimationRight.Play("Double_card_Touch");
		}
		else
		{
			_cardAnimationLeft.Play("Double_card_Touch");
		}
	}

    private void ClickCardUp(ChestCardVO vo)
    {
        // Stops the touch animation and resets the scale it may have left before returning both
        // cards to idle.
        _cardAnimationRight.Stop();
        _cardAnimationLeft.Stop();
		_chestCardLeft.transform.localScale = Vector3.one;
		_chestCardRight.transform.localScale = Vector3.one;

		_cardAnimationRight.Play("Double_card_idle_1");
		_cardAnimationLeft.Play("Double_card_idle_1");
    }

    private void OnInfoButtonClick(GameObject obj)
    {
    }

    /// <summary>
    /// A step whose actionTime is 0 or less has not been acted on, so any such step means more
    /// choices remain. Null or empty steps count as finished.
    /// </summary>
    private bool ReachLastStep()
    {
        if (_actorStatefulChestVO.steps == null)
        {
            return true;
        }
        foreach (KeyValuePair<int, ActorStatefulChestStepVO> entry in _actorStatefulChestVO.steps)
        {
            if (entry.Value.actionTime <= 0)
            {
                return false;
            }
        }
        return true;
    }

    private void SelectCardEnd()
    {
        APIGame.audioManager.PlaySoundFx("chest_exchange_end", "chest_exchange_end");
        if (_selectChestCardChagnes != null)
        {
            TransFormUtil.DestroyChildren(_cardList.transform);
            List<Acquisition> acquisitions = _selectChestCardChagnes.acquisitions;
            // Sorts the server's acquisition list in place by ascending targetId, which sets the
            // display order of the gained cards.
            acquisitions.Sort(
                    (Acquisition x, Acquisition y) => {
                        return x.targetId.CompareTo(y.targetId);
                    }
                );
            for (int i = 0; i < acquisitions.Count; i++)
            {
                Acquisition acquisition = acquisitions[i];
                var card = UnityEngine.Object.Instantiate(_gainCard, _cardList.transform);
                card.SetActive(true);
                var uiCompoents = card.GetComponent<UIComponents>();
                // A gained amount of 5 shows as "x5".
                uiCompoents.texts[0].text = "x" + acquisition.amount;
                UIUtils.SetSprite(uiCompoents.images[0], acquisition.resource.icon);
                UIUtils.SetSprite(uiCompoents.images[1], acquisition.border);
            }
        }

        _chestCardLeft.gameObject.SetActive(false);
        _chestCardRight.gameObject.SetActive(false);
        _gotList.SetActive(true);
        Sequence sequence = DOTween.Sequence();
        // Reveals the got list by scaling its width from 0 to 1 over 0.3 s.
        sequence.Join(_gotList.GetComponent<RectTransform>().DOScaleX(1, 0.3f));
        // Closing becomes possible only after the new-hero check calls back, by making the next
        // click on _clickImage close the dialog.
        APIGame.viewModelManager.shopViewModel.CheckNewHero(_selectChestCardChagnes, 0, () => {
            UIEventTrigger.Get(_clickImage).onClick = Close;
        });
	}
}
