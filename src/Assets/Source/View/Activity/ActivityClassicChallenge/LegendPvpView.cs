/*
 * Shows the cards offered after a random-deck event win or loss and lets the player keep a set
 * number N of them, N coming from the event's decoded params. RefreshData picks the win or lose
 * list by status, sorts it high to low and preselects the first N slots. Each CardItem reports
 * toggles to OnCardClickCallBack, which keeps _selectCount and _selectIndex in step and enables OK
 * only at exactly N. On a successful reply the dialog saves the offered ids, copies the new deck
 * data into ActivityClassicChallengeView, closes and animates copies of the picked cards toward
 * that view's format button.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LegendPvpView : Dialog
{
    public const string                UI_RES_NAME = "LegendPvpPanel";
    private     UIButton               _okBtn;
    private     UIText                 _winText;
    private     UIText                 _loseText;
    private     UIText                 _tipText;
    private     UIText                 _okBtnText;
    private     GameObject             _winObj;
    private     GameObject             _loseObj;
    private     Image                  _heroImg;
    private     Image                  _frameImg;
    private     Image                  _attackImg;
    private     Image                  _yesImg;
    private     List<CardItem>         _cardItems;
    private     List<GameObject>       _cards;
    private     bool                   _bWin;
    private     int                    _selectCount;
    private     ActorPvpEventVO        _actorPvpEventVO;
    private     int[]                  _rewardCards;
    private     List<int>              _selectIndex;

    /// <summary>
    /// Decodes the event params again on every read; together with LoseRewards it gives N for a win
    /// or a loss.
    /// </summary>
    private int WinRewards
    {
        get
        {
            return JSON.Decode<ModeLegend>(_actorPvpEventVO.pvpEvent.@params).winRewards;
        }
    }

    private int LoseRewards
    {
        get
        {
            return JSON.Decode<ModeLegend>(_actorPvpEventVO.pvpEvent.@params).loseRewards;
        }
    }

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_DIALOG_FULL;
        viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;
        InitComments();
    }

    private void InitComments()
    {
        // Slots are fixed by position: button 0 is OK, texts 0 to 3 are win, lose, tip and button
        // label, objs 0 and 1 the banners, objs 2 to 4 the three card slots.
        _okBtn = uiComponents.buttons[0] as UIButton;
        _winText = uiComponents.texts[0] as UIText;
        _loseText = uiComponents.texts[1] as UIText;
        _tipText = uiComponents.texts[2] as UIText;
        _okBtnText = uiComponents.texts[3] as UIText;
        _okBtnText.text = APIGame.LOC_TEXT("BUTTON_010");
        _winObj = uiComponents.objs[0];
        _winText.text = APIGame.LOC_TEXT("COMBAT_REPORT_002");
        _loseObj = uiComponents.objs[1];
        _loseText.text = APIGame.LOC_TEXT("COMBAT_REPORT_001");
        _cards = new List<GameObject>();
        _cards.Add(uiComponents.objs[2]);
        _cards.Add(uiComponents.objs[3]);
        _cards.Add(uiComponents.objs[4]);
        _cardItems = new List<CardItem>();
        // Each CardItem knows its list index, so callbacks and _selectIndex refer to positions
        // shared by _cardItems and _rewardCards.
        for (int i = 0; i < _cards.Count; i++)
        {
            CardItem item = _cards[i].AddComponent<CardItem>();
            item.Init(i, OnCardClickCallBack);
            _cardItems.Add(item);
        }

        _selectIndex = new List<int>();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_okBtn).onClick = OnOkClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_okBtn).onClick = null;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _actorPvpEventVO = data as ActorPvpEventVO;
        // Status decides both which reward list is offered and whether WinRewards or LoseRewards
        // limits the selection.
        if (_actorPvpEventVO.randomDeckModeData.status == ActorEventRandomDeckStatus.WAITING_FOR_PICK_WIN_REWARDS)
        {
            _rewardCards = _actorPvpEventVO.randomDeckModeData.rewardsForNextWin;
            _bWin = true;
        }
        else if (_actorPvpEventVO.randomDeckModeData.status ==
                 ActorEventRandomDeckStatus.WAITING_FOR_PICK_LOSE_REWARDS)
        {
            _rewardCards = _actorPvpEventVO.randomDeckModeData.rewardsForNextLose;
            _bWin = false;
        }

        // Sorted high to low, so [3, 7, 5] becomes [7, 5, 3]; slot i then shows _rewardCards[i].
        List<int> rewordCardIds = _rewardCards.ToList();
        rewordCardIds.Sort((x, y) => -x.CompareTo(y));
        _rewardCards = rewordCardIds.ToArray();
        // Reset before InitUI because its preselection calls back into OnCardClickCallBack and
        // counts up from zero.
        _selectCount = 0;
        InitUI();
    }

    private void InitUI()
    {
        _winObj.SetActive(_bWin);
        _loseObj.SetActive(!_bWin);
        if (_bWin)
        {
            _tipText.text = APIGame.LOC_TEXT("LEGEND_PVP_01", WinRewards);
            SetCardItemUI();
        }
        else
        {
            _tipText.text = APIGame.LOC_TEXT("LEGEND_PVP_01", LoseRewards);
            SetCardItemUI();
        }
    }

    /// <summary>
    /// Clears old picks and, for each slot, hides it, drops its tick and makes it clickable; the
    /// inner loop refills and shows every slot that has a reward card on each outer pass.
    /// </summary>
    private void SetCardItemUI()
    {
        _selectIndex.Clear();
        for (int i = 0; i < _cardItems.Count; i++)
        {
            _cardItems[i].gameObject.SetActive(false);
            _cardItems[i].SetYesImgShow(false);
            _cardItems[i].SetBtnStatus(true);
            for (int j = 0; j < _rewardCards.Length; j++)
            {
                _cardItems[j].SetUI(_rewardCards[j]);
                _cardItems[j].gameObject.SetActive(true);
            }

            // Preselection goes through ChangeSelectStatus, which fires the callback; with N = 2
            // the count ends at 2 and _selectIndex at [0, 1], so OK starts enabled.
            if (_bWin)
            {
                if (i < WinRewards)
                {
                    _cardItems[i].ChangeSelectStatus(true);
                }
            }
            else
            {
                if (i < LoseRewards)
                {
                    _cardItems[i].ChangeSelectStatus(true);
                }
            }
        }
    }

    /// <summary>
    /// Empty override without a base call, so the back key takes no action while this dialog is
    /// open.
    /// </summary>
    public override void OnBackKeyHandler()
    {
    }

    /// <summary>
    /// Called after a slot's flag has changed; bSelect is its new state and selectIndex its slot.
    /// </summary>
    private void OnCardClickCallBack(bool bSelect, int selectIndex)
    {
        _selectCount = bSelect ? _selectCount + 1 : _selectCount - 1;
        // OK stays disabled whenever the count is above or below N.
        if (_bWin && _selectCount == WinRewards)
        {
            UIUtils.SetButtonDisable(_okBtn, false);
        }
        else if (!_bWin && _selectCount == LoseRewards)
        {
            UIUtils.SetButtonDisable(_okBtn, false);
        }
        else
        {
            UIUtils.SetButtonDisable(_okBtn, true);
        }

        // Going over N drops the highest earlier pick; the new index is not in _selectIndex yet,
        // so the clicked card is never the one dropped. Deselecting re-enters this method,
        // lowering the count. With N = 1, card 0 held and card 2 clicked: count 2, card 0 dropped,
        // count 1, then 2 is added.
        int maxSelectCount = _bWin ? WinRewards : LoseRewards;
        if (_selectCount > maxSelectCount)
        {
            _selectIndex.Sort((x, y) => x.CompareTo(y));
            int lastIndex = _selectIndex.Last();
            _cardItems[lastIndex].ChangeSelectStatus(false);
        }

        if (bSelect && !_selectIndex.Contains(selectIndex))
        {
            _selectIndex.Add(selectIndex);
        }

        if (!bSelect)
        {
            _selectIndex.Remove(selectIndex);
        }
    }

    /// <summary>
    /// Collects ids of selected slots in slot order and records per slot whether it was picked,
    /// which later decides which cloned cards stay visible.
    /// </summary>
    private void OnOkClick(GameObject go)
    {
        List<int> cardIdList = new List<int>();
        Dictionary<int, bool> indexDict = new Dictionary<int, bool>();
        for (int i = 0; i < _cardItems.Count; i++)
        {
            if (_cardItems[i].GetSelectStatus())
            {
                if ((_rewardCards.Length > i))
                {
                    cardIdList.Add(_rewardCards[i]);
                    indexDict.Add(i, true);
                }
            }
            else
            {
                indexDict.Add(i, false);
            }

            // Also clears each slot's selected flag and hides its tick and particle.
            _cardItems[i].SetYesImgShow(false);
        }

        // On reply the server's random-deck data replaces the copy held by
        // ActivityClassicChallengeView.
        APIGame.viewModelManager.activityChallengeViewModel.ChoosePvpRandomDeckRewards(
            _actorPvpEventVO,
            cardIdList.ToArray(),
            (ActorPvpEventVO actorEvent) =>
            {
                SaveNewCardId();
                APIGame.viewManager.GetView<ActivityClassicChallengeView>().ActorPvpEventVO.randomDeckModeData =
                    actorEvent.randomDeckModeData;
                Close();

                // Subtracts the row's local y so children, moved in the clone's local space, end
                // at the format button's height.
                Vector3 targetLocalPos = APIGame.viewManager.GetView<ActivityClassicChallengeView>().GetFormatBtnPos();
                targetLocalPos.y -= _cards[0].transform.parent.gameObject.transform.localPosition.y;
                GameObject cloneObj = GameObject.Instantiate(_cards[0].transform.parent.gameObject,
                    APIGame.viewManager.GetView<ActivityClassicChallengeView>().gameObject.transform);
                // Children match indexDict by position, so the row's children must be the slots in
                // _cardItems order; picked cards shrink to 0.2 scale while moving for 0.4 s.
                for (int i = 0; i < cloneObj.transform.childCount; i++)
                {
                    GameObject cardObj = cloneObj.transform.GetChild(i).gameObject;
                    cardObj.SetActive(indexDict[i]);
                    Sequence seq = DOTween.Sequence();
                    seq.Join(cardObj.gameObject.transform.DOLocalMove(targetLocalPos, 0.4f));
                    seq.Join(cardObj.gameObject.transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.4f));
                    // Each child's sequence destroys the whole clone when it ends.
                    seq.OnComplete(() => { Object.Destroy(cloneObj); });
                }

                APIGame.audioManager.PlaySoundFx("audio_legend_pvp_move_card", "audio_legend_pvp_move_card", false,
                    0f);
            });
    }

    /// <summary>
    /// Joins all offered ids, not only the picked ones, with colons: [7, 5, 3] gives "7:5:3" and an
    /// empty list gives an empty string.
    /// </summary>
    private void SaveNewCardId()
    {
        string cardIds = string.Empty;
        for (int i = 0; i < _rewardCards.Length; i++)
        {
            cardIds += _rewardCards[i];
            if (i != (_rewardCards.Length - 1))
            {
                cardIds += ":";
            }
        }

        // The key appends event id and actor id to the prefix, giving each actor and event its own
        // entry.
        PlayerPrefs.SetString("PREFS_KEY_LEGEND_PVP_NEW_CARD" + _actorPvpEventVO.eventId + GameData.actor.id, cardIds);
        PlayerPrefs.Save();
    }

    public override void OnExit()
    {
        base.OnExit();
        ResetData();
    }

    /// <summary>
    /// Hides every slot on exit; SetCardItemUI shows the needed ones on the next refresh.
    /// </summary>
    private void ResetData()
    {
        foreach (var item in _cardItems)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// One card slot holding its index, a selected flag that drives tick and particle, and a click
    /// gate; each toggle reports to the dialog's callback.
    /// </summary>
    private class CardItem : MonoBehaviour
    {
        private Image             _heroImg;
        private Image             _frameImg;
        private Image             _attackImg;
        private Image             _yesImg;
        private bool              _bSelect;
        private bool              _bInteractable;
        private System.Action<bool, int> _callBack;
        private int               _index;
        private GameObject        _particleSystemObj;

        public void Init(int index, System.Action<bool, int> callBack)
        {
            _index = index;
            UIComponents uiComponents = GetComponent<UIComponents>();
            _heroImg = uiComponents.images[0];
            _frameImg = uiComponents.images[1];
            _attackImg = uiComponents.images[2];
            _yesImg = uiComponents.images[3];
            _particleSystemObj = uiComponents.objs[0];
            _callBack = callBack;
            UIEventTrigger.Get(_frameImg).onClick = OnCardClick;
        }

        /// <summary>
        /// The flag is set first, so the callback gets the new state, whether the toggle came from
        /// a click or from code.
        /// </summary>
        public void ChangeSelectStatus(bool bSelect)
        {
            SetYesImgShow(bSelect);
            if (_callBack != null)
            {
                _callBack(_bSelect, _index);
            }
        }

        /// <summary>
        /// The icon comes from the mercenary's resource and the border from its rarity, so rarity 3
        /// gives "hero_card_border_3".
        /// </summary>
        public void SetUI(int targeId)
        {
            Mercenary mercenary = DataHelper.GetMercenary(targeId);
            UIUtils.SetSprite(_heroImg, mercenary.resource.icon);
            UIUtils.SetSprite(_frameImg, "hero_card_border_" + mercenary.rarity);
        }

        public bool GetSelectStatus()
        {
            return _bSelect;
        }

        public void SetYesImgShow(bool bShow)
        {
            _bSelect = bShow;
            _yesImg.gameObject.SetActive(bShow);
            _particleSystemObj.gameObject.SetActive(bShow);
        }

        public void SetBtnStatus(bool bInteractable)
        {
            _bInteractable = bInteractable;
        }

        /// <summary>
        /// A click only toggles while SetBtnStatus has left the slot interactable.
        /// </summary>
        private void OnCardClick(GameObject go)
        {
            if (_bInteractable)
            {
                ChangeSelectStatus(!_bSelect);
            }
        }
    }
}
