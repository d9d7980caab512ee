/*
 * Shows the result of a raid: an animated title, the dropped cards flying in one by one, the gold
 * gained, and buttons to close or raid again. RefreshData stores the raid data, and
 * AddEffectToView calls RefreshView. RefreshView hides everything, prepares the card items and
 * gold text, and loads the title effect. The rest of the sequence in Play is timed from when that
 * effect is ready. Raiding again sends a request through the story view model, whose OnRaidEnd
 * event hands back new raid data and replays the whole sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class RaidFinishedView : Dialog
{
        public const string UI_RES_NAME = "RaidFinishedPanel";

        StoryViewModel _viewModel;

        UIText _titleText;
        UIText _gotText;
        UIText _nothingText;
        UIText _goldAmountText;
        UIText _raidBtnText;

        Button _raidBtn;
        Button _closeBtn;

        GameObject _droppingGroup;
        GameObject _titleEffect;
        GameObject _lootItem;

        RaidVO _raidVo;

        /// <summary>
        /// These are the card item size and spacing used to place dropped cards. Each new row moves
        /// down by CARDHIGHT plus GAP.
        /// </summary>
        const float CARDWIDTH = 100f;
        const float CARDHIGHT = 128f;
        const float GAP = 10f;

        public override void Init()
        {
                base.Init();
                _viewModel = APIGame.viewModelManager.storyViewModel;
                InitCompnent();
                InitStaticalLabels();
        }

        void InitCompnent()
        {
                _raidBtnText = (UIText)uiComponents.texts[0];
                _goldAmountText = (IconText)uiComponents.texts[1];
                _gotText = (UIText)uiComponents.texts[2];
                _nothingText = (UIText)uiComponents.texts[3];
                _raidBtn = uiComponents.buttons[0];
                _closeBtn = uiComponents.buttons[1];

                _titleEffect = uiComponents.objs[0];
                _droppingGroup = uiComponents.objs[1];
                _lootItem = uiComponents.objs[2];
                // Everything that Play later reveals on timers starts out hidden.
                Hide();
        }

        // 初始化所有的文案
        void InitStaticalLabels()
        {
                _gotText.text = APIGame.LOC_TEXT("RAID_TEXT_02");
                _raidBtnText.text = APIGame.LOC_TEXT("BUTTON_014");
                _nothingText.text = APIGame.LOC_TEXT_N("RAID_TEXT_03");
                _goldAmountText.SetStyle(UITextStyleType.GOLD_TEXT);
        }

        public override void RefreshData(object data)
        {
                base.RefreshData(data);
                _raidVo = data as RaidVO;
                if (_raidVo == null)
                {
                        return;
                }
        }

        public override void AddEffectToView()
        {
                RefreshView();
        }

        public void RefreshView()
        {
                // Clean runs first, so a replay after another raid starts from a hidden state
                // without the previous title effect.
                Clean();
                // Play is passed as the effect callback, so its timers start only once the title
                // effect has loaded. The card list and gold text are filled in immediately.
                PlayTitleEffect(Play);
                UpdateCardList();
                UpdateGoldText();
        }

        // 总体效果ui编排顺序
        // 标题->got文字->获取道具->金币数值
        private void Play()
        {
                // All delays are in seconds from the title appearing. With cards, the got label
                // shows at 1.2, dropping starts at 1.3, the gold shows at 1.6, and the buttons
                // show at count × 0.4 + 0.2. For example, 3 cards give 1.4 and 5 cards give 2.2.
                float gTextDelay = 0f;
                float goldDelay = 1.2f;
                float goldDelay2 = 1.3f;
                float raidBtnDelay = 1.6f;

                float btnShowDelay = 0f;
                if (_raidVo.cards.Count > 0)
                {
                        btnShowDelay = _raidVo.cards.Count * 0.4f + 0.2f;
                        Utils.SetTimeout(() => { _gotText.gameObject.SetActive(true); }, goldDelay);
                        // 显示获取道具effect
                        Utils.SetTimeout(() =>
                        {
                                _droppingGroup.gameObject.SetActive(true);
                                StartCoroutine(PlayDropingCardEffect());
                        }, goldDelay2);
                }
                else
                {
                        // With no cards, the nothing label shows at 1.2, the gold at 1.3 and the
                        // buttons at 1.4.
                        raidBtnDelay = goldDelay + 0.1f;
                        btnShowDelay = raidBtnDelay + 0.1f;
                        Utils.SetTimeout(() => { _nothingText.gameObject.SetActive(true); }, goldDelay);
                }

                Utils.SetTimeout(() => { _goldAmountText.gameObject.SetActive(true); }, raidBtnDelay);

                // The raid-again button appears only when isMore is false. The close button
                // appears in every case.
                if (!_raidVo.isMore)
                {
                        Utils.SetTimeout(() => { _raidBtn.gameObject.SetActive(true); }, btnShowDelay);
                }

                Utils.SetTimeout(() => { _closeBtn.gameObject.SetActive(true); }, btnShowDelay);
        }

        private void PlayTitleEffect(Action _cb)
        {
                Action<Transform> _uiEffectHandler = (_tf) =>
                {
                        UIText _titleText = _tf.gameObject.GetComponentInChildren<UIText>();
                        _titleText.text = APIGame.LOC_TEXT("RAID_TEXT_01");
                        // The callback runs after the title text is set, so Play starts with the
                        // localized title already showing.
                        _cb();
                };
                ShowUIEffect("ui_raid_finished", "ui_raid_finished", _titleEffect.transform, "ui_effect", _uiEffectHandler);
        }

        private void UpdateGoldText()
        {
                _goldAmountText.text = APIGame.LOC_TEXT("GOLD_VALUE_01", _raidVo.gotGold);
        }

        // 更新所有card prefab
        private void UpdateCardList()
        {
                List<StaticalCardVO> _cards = _raidVo.cards;
                // With an empty card list, the children are left untouched, because Hide has
                // already hidden the whole group.
                if (_cards.Count > 0)
                {
                        int preCardsCount = _droppingGroup.transform.childCount;
                        int _index;
                        for (_index = 0; _index < _cards.Count; _index++)
                        {
                                GameObject _goItem;
                                // Children left from an earlier raid are reused by index. Extra
                                // items are cloned from the loot template only when there are more
                                // cards than children.
                                if (_index < preCardsCount)
                                {
                                        _goItem = _droppingGroup.transform.GetChild(_index).gameObject;
                                }
                                else
                                {
                                        _goItem = UnityEngine.Object.Instantiate(_lootItem, _droppingGroup.transform, false);
                                }
                                // 关闭动画，获取动画组件
                                var _animator = _goItem.GetComponentInChildren<Animator>();
                                // The animator is stopped and any particle effect left on this
                                // index is destroyed, so the item plays from the start when it
                                // drops in.
                                _animator.enabled = false;
                                DestroyUIEffect("ui_LootItem_Particle" + _index);

                                // Items stay hidden until PlayDropingCardEffect activates them one
                                // at a time.
                                _goItem.gameObject.SetActive(false);
                                DroppingCard _droppingCard = _goItem.GetComponent<DroppingCard>();
                                if (_droppingCard == null)
                                    _droppingCard = _goItem.AddComponent<DroppingCard>();
                                _droppingCard.Initialize();
                                _droppingCard.UpdatePrafab(_cards[_index]);
                        }

                        // Continues from the first unused index and hides items left over from a
                        // raid that dropped more cards.
                        for (; _index < preCardsCount; _index++)
                        {
                                var _goItem = _droppingGroup.transform.GetChild(_index).gameObject;
                                _goItem.SetActive(false);
                        }


                        // 少于7张要在一行，少于一行的要剧中布局,要修改标题的位置。
                        if (_cards.Count < 7)
                        {
                                _gotText.transform.localPosition = new Vector2(0, 27);
                                _droppingGroup.transform.localPosition = new Vector2(-325, 0);
                        }
                        else
                        {
                                _gotText.transform.localPosition = new Vector2(0, 105);
                                _droppingGroup.transform.localPosition = new Vector2(-325, 76);
                        }
                }

        }

        private void Clean()
        {
                RemoveTitleEffect();
                Hide();
        }

        private void RemoveTitleEffect()
        {
                DestroyUIEffect("ui_raid_finished");
        }

        private void Hide()
        {
                _raidBtn.gameObject.SetActive(false);
                _closeBtn.gameObject.SetActive(false);
                _goldAmountText.gameObject.SetActive(false);
                _gotText.gameObject.SetActive(false);
                _nothingText.gameObject.SetActive(false);
                _droppingGroup.gameObject.SetActive(false);
        }

        private IEnumerator PlayDropingCardEffect()
        {
                // Cards are taken from the group's children in the order UpdateCardList set them,
                // so the group must have at least as many children as there are cards.
                int _cardsCount = _raidVo.cards.Count;
                float _groupWidth = _droppingGroup.GetComponent<RectTransform>().rect.width;
                float _cardX = 0f;
                // 计算所有的card的总宽度。
                if (_cardsCount < 7)
                {
                        float _totalCardsWidth = CARDWIDTH * _cardsCount + GAP * (_cardsCount - 1);
                        _cardX = (_groupWidth - _totalCardsWidth) / 2;
                }
                float _cardY = 0f;

                int _cardIndex = 0;
                int _row = 1;
                while (_cardIndex < _cardsCount)
                {

                        GameObject lootItem = _droppingGroup.transform.GetChild(_cardIndex).gameObject;
                        RectTransform rectTransform = lootItem.GetComponent<RectTransform>();
                        // Each card starts off to the right at x 1000 and slides into its slot in
                        // 0.1 seconds.
                        rectTransform.localPosition = new Vector2(1000f, _cardY);
                        lootItem.SetActive(true);
                        // The index is copied so the callback uses this card's index and not the
                        // loop variable after it has advanced.
                        int _effectIndex = _cardIndex;
                        rectTransform.DOLocalMoveX(_cardX, 0.1f).OnComplete(
                                delegate ()
                                {
                                        // 设置动画播放
                                        var _animator = lootItem.GetComponentInChildren<Animator>();
                                        _animator.enabled = true;

                                        // 设置偏移，播放粒子效果
                                        Action<Transform> _uiEffectHandler = (_tf) =>
                                        {
                                                _tf.localPosition = new Vector3(rectTransform.GetWidth() / 2, -rectTransform.GetHeight() / 2, 0);
                                                _tf.gameObject.SetActive(true);
                                        };
                                        ShowUIEffect("ui_LootItem_Particle" + _effectIndex, "ui_LootItem_Particle", lootItem.transform, "ui_effect", _uiEffectHandler);
                                }
                        );

                        // The first row takes cards 0 to 5: card 5 fails 5 < 5, so after it x
                        // returns to 0 and y drops to −138. The second row takes cards 6 to 10 and
                        // ends at y −276, and each later row takes five cards.
                        if (_cardIndex < _row * 5)
                        {
                                _cardX += CARDWIDTH + GAP;
                        }
                        else
                        {
                                _cardX = 0f;
                                _cardY = -(_row * CARDHIGHT + _row * GAP);
                                _row++;
                        }
                        _cardIndex += 1;

                        // 不等待就会播放完接着重头开始播放~
                        yield return new WaitForSeconds(0.1f);

                }
                yield return null;
        }

        private void OnRaidBtnClick(GameObject go)
        {
                // If the selected site lacks the fitness for a raid, the dialog closes and the
                // fitness tip opens instead of a request being sent.
                if (!_viewModel.CheckSelectedSiteRaidFitnessCost())
                {
                        Close(null);
                        UIUtils.ShowFitnessNotEnoughTipWindow();
                        return;
                }
                // The result is not handled here. It arrives through OnRaidEnd, which AddListener
                // subscribes.
                _viewModel.SendRaidCombatRequest(1, false);
        }

        private void RaidCombatCallback(RaidVO raidVo)
        {
                // Replaces the stored data and replays the whole sequence in the open view.
                _raidVo = raidVo;
                RefreshView();
        }

        public override void RemoveListener()
        {
                base.RemoveListener();
                UIEventTrigger.Get(_raidBtn).onClick = null;
                UIEventTrigger.Get(_closeBtn).onClick = null;

                // Unsubscribing here, to match the subscription in AddListener, stops a closed
                // view from receiving raid results.
                _viewModel.OnRaidEnd -= RaidCombatCallback;
        }

        public override void AddListener()
        {
                base.AddListener();
                UIEventTrigger.Get(_raidBtn).onClick = OnRaidBtnClick;
                UIEventTrigger.Get(_closeBtn).onClick = OnCloseBtnClick;
                _viewModel.OnRaidEnd += RaidCombatCallback;
        }

        private void OnCloseBtnClick(GameObject go)
        {
                Close(null);
        }

        // StopEffect
        public override void OnExit()
        {
                base.OnExit();
                // Clean removes the title effect and hides the revealed parts. The per-card
                // particle effects are destroyed by UpdateCardList on the next refresh.
                Clean();
        }
}
