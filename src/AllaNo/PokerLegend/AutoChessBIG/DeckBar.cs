/*
 * Drives the player's hand of cards and the discard (trash) strip in the auto-chess card UI.
 * Game-status events trigger a Refresh that compares the view model's hand and dropping card lists
 * against the current DeckItem lists by card id. Cards that are gone are returned to the pool, new
 * cards are created (dealt cards get a flip animation) and the rest are refreshed. Hand cards fan
 * out by rotating each about a shared pivot. Clicks select or unselect a card, and drags move a
 * card to the trash or recall it from there. Most paths use _trash without a null check, so
 * SetTrash must run before any status or drag event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using superFunction;

public class DeckBar : CustormComponent {
	/// <summary>
	/// Scale given to every card taken from the pool in GetCard, and restored after a card is dealt
	/// to the formation.
	/// </summary>
	public static readonly Vector3 cardScale = new Vector3(0.8f, 0.8f, 0.8f);
	[HideInInspector]
	public GameObject templatePrefab;
	/// <summary>
	/// Local position inside _handContainer where every unselected hand card rests; the fan shape
	/// comes only from each card's rotation about handCardPivot.
	/// </summary>
	public  static  readonly Vector3 handCardPosition = new Vector3(0, -1122);
	/// <summary>
	/// Overwritten in InitComponent with the template's pivot; GetCard and the pivot-change code
	/// use it so all hand cards rotate about the same point.
	/// </summary>
	public static Vector2 handCardPivot = Vector2.zero;
	/// <summary>
	/// Kept sorted by SortCards; a card's index sets both its fan angle and its sibling depth.
	/// </summary>
	private readonly List<DeckItem> _handcardItems = new List<DeckItem>();
	/// <summary>
	/// Seat values passed to DeckItem.Refresh and used as DealCard's targetSeat, where 1 and 3 are
	/// compared as literals.
	/// </summary>
	public const int CARD_SEAT_HAND = 1;
	public const int CARD_SEAT_TRASH = 2;
	public const int CARD_SEAT_FORMATION = 3;
	public const string CARD_ITEM_BEGIN_DRAG = "CARD_ITEM_BEGIN_DRAG";
	public const string CARD_ITEM_END_DRAG = "CARD_ITEM_END_DRAG";
	public const string CARD_ITEM_DRAG = "CARD_ITEM_DRAG";
	public const string CARD_ITEM_SELECT = "CARD_ITEM_SELECT";
	public const string CARD_ITEM_UNSELECT = "CARD_ITEM_UNSELECT";
	public const string HAND_CARD_CHANGED_ABANDON = "HAND_CARD_CHANGED_ABANDON";
	public const string HAND_CARD_CHANGED_RECALL = "HAND_CARD_CHANGED_RECALL";
	public const string DEAL_CARD_FORMATION = "DEAL_CARD_FORMATION";
	/// <summary>
	/// Maps each card GameObject taken from GameObjectPool to its PoolItem so removal can hand it
	/// back; entries are added in GetCard and removed only by the RemoveAll methods.
	/// </summary>
	private readonly Dictionary<GameObject, PoolItem> _itemsPool = new Dictionary<GameObject, PoolItem>();
	/// <summary>
	/// Set on begin drag and cleared on end drag; OnFormationOpEnd checks it to learn which list
	/// the dragged card came from.
	/// </summary>
	private DeckItem _currentDragItem;
	private DeckTrash _trash;
	private GameObject _dealStartGameObject;

	/// <summary>
	/// Offset of a selected card: along its rotated up direction in the hand, straight up in the
	/// trash.
	/// </summary>
	public const float SELECT_CARD_DIST = 25f;
	/// <summary>
	/// Used as tween length, as the gap between staggered deals, and in DealCard also as a scale
	/// factor of 0.3.
	/// </summary>
	public const float ANIMATION_DURATION = 0.3f;
	/// <summary>
	/// Upper limit, in degrees, on the angle between neighbouring hand cards.
	/// </summary>
	private const float CARDS_MAX_OFFSET_ANGLE = 5f;

	private UIText _numText;
	private RectTransform _handContainer;
	private Canvas _canvas;
	/// <summary>
	/// 1 after OPEN_COMBINE_UI, 2 after COMBINEEND, 3 once the delayed close handler has run.
	/// </summary>
	private int _combineStatus;
	private bool _recallable = false;
	/// <summary>
	/// Takes UI references by fixed index and makes sure the template carries a DeckItem, so every
	/// pooled copy built in GetCard has one. It then subscribes to three global events on the
	/// APIGame object.
	/// </summary>
	protected override void InitComponent () {
		_numText = uiComponents.texts[0] as UIText;
		_handContainer = uiComponents.objs[0].transform as RectTransform;
		templatePrefab = uiComponents.objs[1];
		handCardPivot = (templatePrefab.transform as RectTransform).pivot;
		if (templatePrefab.GetComponent<DeckItem>() == null) {
			templatePrefab.AddComponent<DeckItem>().Initialize();
		}
		_canvas = APIGame.viewManager.CanvasFrontContainer.GetComponent<Canvas>();

		SuperFunction.Instance.AddEventListener<AutoChessGameStatus> (APIGame.Instance().gameObject, "AUTOCHESS_GAME_STATUS", OnGameStatusChanged);
		SuperFunction.Instance.AddEventListener<BattleCardVO, Vector3> (APIGame.Instance().gameObject, "HAND_CARD_DRAG_CHANGE", OnFormationOpEnd);
		SuperFunction.Instance.AddEventListener<BattleCardVO> (APIGame.Instance().gameObject, "COMBINE_CARD_ITEM_CANCEL", OnCombineItemCancel);
	}
	/// <summary>
	/// Cards are removed first, so the layout reset re-fans an empty hand; the counter then reads
	/// "0/0".
	/// </summary>
	public void Cleanup() {
		RemoveAllCards();
		RestLayoutForPreparing();
		RefreshNumText(0, 0);
	}
	/// <summary>
	/// The trash calls UpdateHandCardContainerSize whenever its size changes, so the hand width
	/// follows it.
	/// </summary>
	public void SetTrash(DeckTrash trash) {
		_trash = trash;
		_trash.onSizeChangedAction = UpdateHandCardContainerSize;
	}

	public void SetDealStartGameObject(GameObject go){
		_dealStartGameObject = go;
	}
	/// <summary>
	/// Cards created later by GetCard get their trigger enabled whatever value was last set here.
	/// </summary>
	public void SetInteractable(bool val) {
		_handcardItems.ForEach(item => UIEventTrigger.Get(item).enabled = val);
		_trash.cardItems.ForEach(item => UIEventTrigger.Get(item).enabled = val);
	}
	private List<BattleCardVO> combineSelectedCards {
		get {
			return APIGame.viewModelManager.autoChessViewModel.CombineSelectCards;
		}
	}
	private AutoChessStatusVO autoChessStatus {
		get {
			return APIGame.viewModelManager.autoChessViewModel.autoChessStatusVo;
		}
	}

	private AutoChessChangeVO autoChessChanges {
		get {
			return autoChessStatus.changes;
		}
	}

	/// <summary>
	/// Null when the status object is null; RefreshNumText checks for this, but most other callers
	/// dereference it directly.
	/// </summary>
	private BattlePlayerVO battlePlayer {
		get {
			return APIGame.viewModelManager.autoChessViewModel.autoChessStatusVo?.mySelfBattlePlayerVo;
		}
	}

	/// <summary>
	/// Collapses the trash and forces an immediate layout rebuild so GetTrashWidth reads the new
	/// size. The bar is then sized to the canvas width minus that width, and the hand is re-fanned.
	/// </summary>
	private void RestLayoutForPreparing() {
		_trash.UpdateAbandonCards(false, false);
		LayoutRebuilder.ForceRebuildLayoutImmediate(_trash.trashParent.transform as RectTransform);
		var newW = (_canvas.transform as RectTransform).GetWidth() - _trash.GetTrashWidth(false);
		(base.gameObject.transform as RectTransform).SetWidth(newW);
		UpdateCardsPosition(true);
	}

	private void OnGameStatusChanged(int eventIndex, AutoChessGameStatus status) {
		switch (status) {
			case AutoChessGameStatus.PREPARING: {
					RestLayoutForPreparing();
					// In later rounds PREPARING only resets the layout; cards stay as they are
					// until a later status refreshes them.
					if (autoChessStatus.battle.round == 1) {
						SetInteractable(true);
						Refresh();
					}
					break;
				}
			case AutoChessGameStatus.DEAL_START:{
				SetInteractable(true);
				Refresh();
				break;
			}
			case AutoChessGameStatus.RAIDING: {
					SetInteractable(true);
					Refresh();
					break;
				}
			case AutoChessGameStatus.HANDOFF: {
					HandOffHandler(true);
					break;
				}
			case AutoChessGameStatus.FIGHTING: {
					HandOffHandler(false);
					break;
				}
			case AutoChessGameStatus.COMBINEEND: {
					_combineStatus = 2;
					CombineHandler();
					break;
				}
			case AutoChessGameStatus.OPEN_COMBINE_UI: {
				_combineStatus = 1;
				break;
			}
			case AutoChessGameStatus.CLOSE_COMBINE_UI: {
					// 关闭合成面板时也要清除卡牌高亮，可保证点击卡牌合成按钮介绍面板时不会出现卡牌的高亮
					Utils.SetTimeout(() => {
						if (_combineStatus != 2) {
							UnselectAll();
							RefreshHandCardsProposalStatus();
						}
						_combineStatus = 3;
					}, 0.1f, true);
					break;
				}
		}
	}

	/// <summary>
	/// Runs when a drag onto the board ends. The dragged item is unsubscribed and returned to the
	/// pool. If a card comes back, a fresh item for it is created in the same seat and keeps its
	/// combine selection; otherwise the hand is only re-fanned or the trash re-laid out. If no drag
	/// is in progress, neither branch matches.
	/// </summary>
	private void OnFormationOpEnd(int eventIndex, BattleCardVO battleCard, Vector3 chessPos) {
		bool selected = battleCard != null && combineSelectedCards.Exists(item => item.id == battleCard.id);
		if (_handcardItems.Contains(_currentDragItem)) {
			RemoveEventListenerCardItem(_currentDragItem);
			RemoveCardFromHand(_currentDragItem, true);
			if (battleCard != null) {
				var item = GetCard(battleCard, CARD_SEAT_HAND);
				item.Selected = selected;
				AddHandCard(item);
			} else {
				UpdateCardsPosition(false);
			}
		} else if (_trash.cardItems.Contains(_currentDragItem)) {
			RemoveEventListenerCardItem(_currentDragItem);
			RemoveCardFromTrash(_currentDragItem, true);
			if (battleCard != null) {
				var item = GetCard(battleCard, CARD_SEAT_TRASH);
				item.Selected = selected;
				AbandonHandCard(item, false, false);
			} else {
				_trash.UpdateAbandonCards(true, overMaxHandCards);
			}
		}
	}

	/// <summary>
	/// Looks in the hand first, then the trash; only a selected item is toggled, which dispatches
	/// CARD_ITEM_UNSELECT.
	/// </summary>
	private void OnCombineItemCancel(int eventIndex, BattleCardVO battleCard) {
		var item = _handcardItems.Find(it => it.cardData.id == battleCard.id);
		if (item != null) {
			if (item.Selected) {
				ToggleHandItem(item);
			}
		} else {
			item = _trash.cardItems.Find(it => it.cardData.id == battleCard.id);
			if (item != null) {
				if (item.Selected) {
					ToggleTrashItem(item);
				}
			}
		}
	}

	/// <summary>
	/// Unlike RestLayoutForPreparing, this reads the trash parent's current width instead of asking
	/// the trash for it.
	/// </summary>
	private void UpdateHandCardContainerSize() {
		var panel = base.gameObject.transform as RectTransform;
		var trashW = (_trash.trashParent.transform as RectTransform).GetWidth();
		var newW = (_canvas.transform as RectTransform).GetWidth() - trashW;
		panel.SetWidth(newW);
		UpdateCardsPosition(true);
	}

	/// <summary>
	/// Moves the pivot back to handCardPivot without moving the card on screen. The offset is pivot
	/// delta times rect size, then scaled and rotated. Example: pivot (0.5,0.5) to (0.5,0), 200
	/// high, scale 0.8, no rotation: delta (0,0.5) gives (0,100), scaled to (0,80), and
	/// localPosition drops by 80 to where the bottom edge was.
	/// </summary>
	private void ChangeItemTransformForHandCardStayPosition(DeckItem item) {
		var trans = (item.transform as RectTransform);
		var oldPivot = handCardPivot;
		var deltaPivot = trans.pivot - oldPivot;
		var deltaPosition = new Vector3(deltaPivot.x * trans.rect.width, deltaPivot.y * trans.rect.height);
		deltaPosition.Scale(trans.localScale);
        deltaPosition = trans.rotation * deltaPosition;
		trans.pivot = oldPivot;
		trans.localPosition -= deltaPosition;
	}

	/// <summary>
	/// The card leaves the trash without going back to the pool and gets the same pivot correction
	/// as above. It is then reparented to the front canvas, and AddHandCard tweens it into the hand
	/// and reparents it into the hand container when the tween completes.
	/// </summary>
	private void RecallCardFromTrash(DeckItem item) {
		RemoveCardFromTrash(item, false);
		_trash.UpdateAbandonCards(true, overMaxHandCards);
		var trans = (item.transform as RectTransform);
		var oldPivot = handCardPivot;
		var deltaPivot = trans.pivot - oldPivot;
		var deltaPosition = new Vector3(deltaPivot.x * trans.rect.width, deltaPivot.y * trans.rect.height);
		deltaPosition.Scale(trans.localScale);
        deltaPosition = trans.rotation * deltaPosition;
		trans.pivot = oldPivot;
		trans.localPosition -= deltaPosition;

		item.transform.SetParent(APIGame.viewManager.CanvasFrontContainer);

		AddHandCard(item, true);

		Log.Debug(HAND_CARD_CHANGED_RECALL);
		SuperFunction.Instance.DispatchEvent(gameObject, HAND_CARD_CHANGED_RECALL, item.cardData);
    }

	/// <summary>
	/// Returns model data, not items: each new card whose id already has an item in the matching
	/// list.
	/// </summary>
	private Tuple<List<BattleCardVO>, List<BattleCardVO>> GetUnchangedCards() {
		var newHandCards = battlePlayer.handCards;
		var newDroppingCards = battlePlayer.droppingCards;
		var oldHandCards = _handcardItems;
		var oldDroppingCards = _trash.cardItems;
		var handCards = newHandCards.FindAll(card => oldHandCards.Any(item => item.cardData.id == card.id));
		var droppingCards = newDroppingCards.FindAll(card => oldDroppingCards.Any(item => item.cardData.id == card.id));
		return Tuple.Create(handCards, droppingCards);
	}

	/// <summary>
	/// Hand is compared with hand and trash with trash, so a card that moved from hand to trash
	/// counts as removed from the hand and added to the trash, and gets a new item.
	/// </summary>
	private Tuple<List<BattleCardVO>, List<BattleCardVO>> GetAddedCards() {
		var newHandCards = battlePlayer.handCards;
		var newDroppingCards = battlePlayer.droppingCards;
		var oldHandCards = _handcardItems;
		var oldDroppingCards = _trash.cardItems;
		var handCards = newHandCards.FindAll(card => oldHandCards.All(item => item.cardData.id != card.id));
		var droppingCards = newDroppingCards.FindAll(card => oldDroppingCards.All(item => item.cardData.id != card.id));
		return Tuple.Create(handCards, droppingCards);
	}

	/// <summary>
	/// Returns the existing items whose card id is no longer in the matching model list.
	/// </summary>
	private Tuple<List<DeckItem>, List<DeckItem>> GetRemovedCards() {
		var newHandCards = battlePlayer.handCards;
		var newDroppingCards = battlePlayer.droppingCards;
		var oldHandCards = _handcardItems;
		var oldDroppingCards = _trash.cardItems;
		var handCards = oldHandCards.FindAll(item => newHandCards.All(card => card.id != item.cardData.id));
		var droppingCards = oldDroppingCards.FindAll(item => newDroppingCards.All(card => card.id != item.cardData.id));
		return Tuple.Create(handCards, droppingCards);
	}

	public void Refresh() {
		Log.Debug("DeckBar:Refresh...");
		// Removals run first; the unchanged set is computed after the adds, so it includes items
		// added directly. Dealt cards only join the hand when their timed animation ends.
		var cardsInfo = GetRemovedCards();
		cardsInfo.First.ForEach(item => {
			RemoveCardFromHand(item, true);
		});
		cardsInfo.Second.ForEach(item => {
			RemoveCardFromTrash(item, true);
		});

		var addedCards = GetAddedCards();
		var newHandCards = new List<BattleCardVO>();
		List<BattleCardVO> dealFormationCards = null;
		// 判断是否是局内手牌，战斗阶段是没有changes数据的
		if (autoChessChanges != null && autoChessChanges.newCards != null) {
			var data = autoChessChanges.newCards;
			if (!data.handCards.IsEmpty()) {
				newHandCards.AddRange(data.handCards);
			}
			if (!data.bonusCards.IsEmpty()) {
				newHandCards.AddRange(data.bonusCards);
			}
			if (!data.formationCards.IsEmpty()) {
				dealFormationCards = data.formationCards;
			}
		}

		// Only added hand cards listed in the changes' new cards are dealt with animation; the
		// rest are placed directly. Example: added {A,B}, new {B,X} deals B and places A; X is not
		// added here.
		var cards = addedCards.First.FindAll(card => newHandCards.Any(item => item.id == card.id));
		var cardsInFormation = addedCards.First.Except(cards).ToList();
		// 发手牌，有特效
		DealCards(cards, dealFormationCards);

		Utils.Each(cardsInFormation, card => {
			AddHandCard(GetCard(card, CARD_SEAT_HAND), true);
		});
		addedCards.Second.ForEach(card => {
			AbandonHandCard(GetCard(card, CARD_SEAT_TRASH), false, false);
		});

		var unchangedCards = GetUnchangedCards();
		unchangedCards.First.ForEach(card => {
			RefreshHandItem(card);
		});
		unchangedCards.Second.ForEach(card => {
			RefreshTrashItem(card);
		});
		_handcardItems.ForEach(item => {
			item.ResetStatus();
		});
		_trash.cardItems.ForEach(item => {
			item.ResetStatus();
		});

		var player = battlePlayer;
		// The over-limit flag here comes from model counts, whereas overMaxHandCards counts items.
		_trash.UpdateAbandonCards(true, player.handCards.Count > player.maxHandCards);
	}

	/// <summary>
	/// The colour turns red when the item count exceeds the maximum, whatever num was passed.
	/// </summary>
	private void RefreshNumText(int num, int max) {
		_numText.text = $"{num}/{max}";
		if (battlePlayer == null) {
			return;
		}
		_numText.SetStyle(_handcardItems.Count <= battlePlayer.maxHandCards ? UITextStyleType.Tips_12white : UITextStyleType.Tips_12red);
	}

	/// <summary>
	/// Hand cards are refreshed or created; dropping cards are only refreshed and never created
	/// here.
	/// </summary>
	private void RefreshDataWithPlayer() {
		battlePlayer.handCards.ForEach(card => {
			var itemInternal = _handcardItems.Find(item => item.cardData.id == card.id);
			if (itemInternal != null) {
				itemInternal.Refresh(card, CARD_SEAT_HAND);
			} else {
				AddHandCard(GetCard(card, CARD_SEAT_HAND));
			}
		});
		battlePlayer.droppingCards.ForEach(card => {
			var itemInternal = _trash.cardItems.Find(item => item.cardData.id == card.id);
			if (itemInternal != null) {
				itemInternal.Refresh(card, CARD_SEAT_TRASH);
			}
		});
	}

	/// <summary>
	/// Sorts in place by estimate, highest first, and returns the same list; List.Sort is not
	/// stable, so cards with equal estimates may swap places.
	/// </summary>
	private static List<DeckItem> SortCards(List<DeckItem> cardItems) {
        cardItems.Sort((a, b) => a.cardData.GetEstimation().CompareTo(b.cardData.GetEstimation()) * -1);
        return cardItems;
	}

	private void RefreshHandItem(BattleCardVO card) {
		var item = _handcardItems.Find(it => it.cardData.id == card.id);
		if (item != null) {
			item.Refresh(card, CARD_SEAT_HAND);
		}
	}

	private void RefreshTrashItem(BattleCardVO card) {
		var item = _trash.cardItems.Find(it => it.cardData.id == card.id);
		if (item != null) {
			item.Refresh(card, CARD_SEAT_TRASH);
		}
	}

	/// <summary>
	/// Does nothing if the item is not in the hand. With destroy, the item goes back to the pool,
	/// after the disappear effect if one is asked for. Its _itemsPool entry stays.
	/// </summary>
	private void RemoveCardFromHand(DeckItem item, bool destroy, bool effect = false) {
		if (!_handcardItems.Contains(item)) {
			return;
		}
		_handcardItems.Remove(item);
		if (destroy) {
			PoolItem objItem;
			if (_itemsPool.TryGetValue(item.gameObject, out objItem)) {
				if (effect) {
					item.PlayDisappearEffect(() => {
						item.ResetStatus();
						objItem.Destory();
					});
				} else {
					item.ResetStatus();
					objItem.Destory();
				}
			}
		}
	}

	private void RemoveCardFromTrash(DeckItem item, bool destroy, bool effect = false) {
		if (!_trash.cardItems.Contains(item)) {
			return;
		}
		_trash.cardItems.Remove(item);
		if (destroy) {
			PoolItem objItem;
			if (_itemsPool.TryGetValue(item.gameObject, out objItem)) {
				if (effect) {
					item.PlayDisappearEffect(() => {
						item.ResetStatus();
						objItem.Destory();
					});
				} else {
					item.ResetStatus();
					objItem.Destory();
				}
			}
		}
	}

	/// <summary>
	/// Unselecting comes before the trash is cleared, so selected trash items still dispatch
	/// CARD_ITEM_UNSELECT. The smash animation only plays when there is something to smash.
	/// </summary>
	private void HandOffHandler(bool animate) {
		SetInteractable(false);
		_handcardItems.ForEach(item => item.SetEffectVisible(false));
		if (animate && !_trash.IsEmpty) {
			_trash.PlaySmashAnimation();
		}
		UnselectAll();
		RemoveAllAbandonedCards();
		_trash.UpdateAbandonCards(animate, false);
	}

	/// <summary>
	/// Only selected removed items play the disappear effect. They stay in their lists until the
	/// delayed Refresh removes them and returns them to the pool.
	/// </summary>
	private void CombineHandler() {
		var removeCards = GetRemovedCards();
		var removeItems = new List<DeckItem>(removeCards.First);
		removeItems.AddRange(removeCards.Second);
		removeItems.ForEach(item => {
			if (item.Selected) {
				item.PlayDisappearEffect(null);
			}
		});
		Utils.SetTimeout(Refresh, ANIMATION_DURATION, true);
	}

	public void RefreshHandCardsProposalStatus() {
		var unchangedCards = GetUnchangedCards();
		unchangedCards.First.ForEach(card => {
			RefreshHandItem(card);
		});
		unchangedCards.Second.ForEach(card => {
			RefreshTrashItem(card);
		});
	}

	/// <summary>
	/// Returns null for null data. A recycled object may keep an old pivot, parent, scale and
	/// position, so all four are reset before the item is refreshed and its listeners attached.
	/// </summary>
	public DeckItem GetCard(BattleCardVO data, int forSeat) {
		if (data == null) {
			return null;
		}
		var poolItem = GameObjectPool.GetObject(templatePrefab);
		_itemsPool[poolItem.obj] = poolItem;
		poolItem.obj.SetActive(true);
		(poolItem.obj.transform as RectTransform).pivot = handCardPivot;
		poolItem.obj.transform.SetParent(_handContainer, false);
		poolItem.obj.transform.localScale = cardScale;    
        poolItem.obj.transform.localPosition = handCardPosition;
		var deckItem = poolItem.obj.GetComponent<DeckItem>();
		deckItem.Initialize();
		deckItem.Refresh(data, forSeat);
		deckItem.ResetStatus();
		deckItem.GetComponent<UIEventTrigger>().enabled = true;
		AddEventListenerCardItem(deckItem);
		return deckItem;
	}

	private void AddEventListenerCardItem(DeckItem item) {
		// Removing first keeps a recycled or re-added item from getting each handler twice.
		RemoveEventListenerCardItem(item);
		SuperFunction sf = SuperFunction.Instance;
		sf.AddEventListener<DeckItem>(item.gameObject, "CARD_ITEM_CLICK", OnCardItemClicked);
		sf.AddEventListener<DeckItem>(item.gameObject, CARD_ITEM_BEGIN_DRAG, OnCardItemBeginDrag);
		sf.AddEventListener<DeckItem>(item.gameObject, CARD_ITEM_END_DRAG, OnCardItemEndDrag);
		sf.AddEventListener<DeckItem>(item.gameObject, "CARD_ITEM_DRAGGING", OnCardItemDragging);
	}

	private void RemoveEventListenerCardItem(DeckItem item) {
		SuperFunction sf = SuperFunction.Instance;
		sf.RemoveEventListener<DeckItem>(item.gameObject, "CARD_ITEM_CLICK", OnCardItemClicked);
		sf.RemoveEventListener<DeckItem>(item.gameObject, CARD_ITEM_BEGIN_DRAG, OnCardItemBeginDrag);
		sf.RemoveEventListener<DeckItem>(item.gameObject, CARD_ITEM_END_DRAG, OnCardItemEndDrag);
		sf.RemoveEventListener<DeckItem>(item.gameObject, "CARD_ITEM_DRAGGING", OnCardItemDragging);
	}

	private void OnCardItemBeginDrag(int index, DeckItem item) {
		SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, CARD_ITEM_BEGIN_DRAG);
		_currentDragItem = item;
		// A sibling index of childCount is clamped to the last slot, which draws the dragged card
		// on top.
		_currentDragItem.transform.SetSiblingIndex(_currentDragItem.transform.parent.childCount);
		ObscureCards(_currentDragItem);
		var itemBg = _currentDragItem.frameImage;
		ArrowMesh.Instence().init(itemBg.transform.position);
		ArrowMesh.Instence().Show();
		// The belt animation plays only when the trash is empty and the hand is over its limit.
		if (_trash.IsEmpty && overMaxHandCards) {
			_trash.AnimateBelt(true);
		}
		// Hand cards are only enlarged while a card is dragged from outside the hand.
		if (!_handcardItems.Contains(_currentDragItem)) {
			ZoomInCards();
		}
	}

	/// <summary>
	/// Dimming and depth are reset even when no drag is in progress. The trash accepting the card
	/// has priority over a recall; the recall flag is set only while a non-hand card is dragged
	/// over the bar.
	/// </summary>
	private void OnCardItemEndDrag(int index, DeckItem item) {
		ObscureCards(null);
		UpdateCardsDepth();
		if (_currentDragItem == null) {
			return;
		}
		var tempDragItem = _currentDragItem;
		ArrowMesh.Instence().Hidden();
		if (_trash.abandonable) {
			CheckAbandonHandCard(tempDragItem);
		} else if (recallable) {
			RecallCardFromTrash(tempDragItem);
			recallable = false;
		}
		_trash.AnimateBelt(false);
		ZoomOutCards();

		SuperFunction.Instance.DispatchEvent<BattleCardVO>(APIGame.Instance().gameObject, CARD_ITEM_END_DRAG, tempDragItem.cardData);
		_currentDragItem = null;
	}

	private void OnCardItemDragging(int index, DeckItem item) {
		ArrowMesh.Instence().UpdatePosition();
		SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, CARD_ITEM_DRAG);
		// The recall check runs only for cards dragged from outside the hand; the abandon check
		// runs only while the hand is over its limit and the card is not already in the trash.
		if (!_handcardItems.Contains(item)) {
			CheckRecallCard(item);
		}
		if (_handcardItems.Count > battlePlayer.maxHandCards && !_trash.cardItems.Contains(item)) {
			_trash.CheckAbandon(item);
		}
	}

	private void ZoomInCards() {
		// Scales the inner card object, not the item, so fan positions are unaffected.
		_handcardItems.ForEach(item => item.cardGameObject.transform.DOScale(Vector3.one * 1.2f, 0.2f));
	}

	private void ZoomOutCards() {
		_handcardItems.ForEach(item => item.cardGameObject.transform.DOScale(Vector3.one, 0.2f));
	}

	private void ObscureCards(DeckItem draggingItem) {
		if (draggingItem != null) {
			if (_handcardItems.Contains(draggingItem)) {
				_handcardItems.ForEach(item => item.SetObscure(item != draggingItem));
			}
			if (_trash.cardItems.Contains(draggingItem)) {
				_trash.cardItems.ForEach(item => item.SetObscure(item != draggingItem));
			}
		} else {
			_handcardItems.ForEach(item => item.SetObscure(false));
			_trash.cardItems.ForEach(item => item.SetObscure(false));
		}
	}

	private void CheckRecallCard(DeckItem item) {
		var pos = new Vector2();
		var viewportRectTrans = base.gameObject.transform as RectTransform;
		// Turns the mouse position into the bar's local space using the canvas camera; recall is
		// allowed only inside the bar's rect.
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(viewportRectTrans, Input.mousePosition, _canvas.worldCamera, out pos)) {
			recallable = viewportRectTrans.rect.Contains(pos);
		} else {
			recallable = false;
		}
	}

	private bool recallable {
		set {
            if (_recallable == value) {
				return;
			}
            _recallable = value;
		}
		get { return _recallable; }
	}
	/// <summary>
	/// The card starts face down at the deal start object, turned (0,180,-90). Cards are spaced 180
	/// apart and centred: x = 180*index - 180*(count-1)/2, so for count 3 indices 0,1,2 land at
	/// -180, 0, 180.
	/// </summary>
	private void DealCard(BattleCardVO card, int index, int count, int targetSeat) {
		var chessView = APIGame.viewManager.GetView<AutoChessFightView>();
		var viewTransform = chessView.transform as RectTransform;
		var deckItem = GetCard(card, CARD_SEAT_HAND);
		var cardTransform = deckItem.gameObject.transform as RectTransform;

		deckItem.ShowBackground();

		cardTransform.SetParent(_dealStartGameObject.transform,false);
		cardTransform.pivot = new Vector2(0.5f,0.5f);
		Vector3 startPosition = new Vector3 (0,0,0);
		Vector3 startRotation = new Vector3 (0,180,-90);

		cardTransform.localPosition = startPosition;
		cardTransform.localEulerAngles = startRotation;

		float width = 180;
		float sectionWidth = width * (count - 1);
		float showX = width * index - sectionWidth/2f;

		Vector3  showPosition = new Vector3(showX,0,0);
		float duration = 0.5f;


		Sequence squence = DOTween.Sequence();
		// Slides 230 left in 0.1 s, then moves to the show position over 0.5 s while rotating for
		// 0.275, 0.1125 and 0.1125 s. At (0,90,-5) the card is edge-on, which is when Refresh
		// swaps in its face.
		squence.Append(cardTransform.DOLocalMoveX(startPosition.x - 230, 0.1f, false))
			.AppendCallback(()=> {
				cardTransform.SetParent(viewTransform,true);
				cardTransform.DOLocalMove(showPosition, duration, false);
			})
			.Append(cardTransform.DOLocalRotate(new Vector3(0,180,-10), duration * 0.55f, RotateMode.Fast))
			.Append(cardTransform.DOLocalRotate(new Vector3(0,90,-5), (duration * 0.45f)/2, RotateMode.Fast))
			.AppendCallback(()=> deckItem.Refresh(card, 0))
			.Append(cardTransform.DOLocalRotate(new Vector3(0,0,0), (duration * 0.45f)/2, RotateMode.Fast))
			.AppendInterval(ANIMATION_DURATION);
		if (targetSeat == 1) {
			squence.AppendCallback (() => {
				ChangeItemTransformForHandCardStayPosition (deckItem);
				AddHandCard (deckItem, true);
			});
		} else if (targetSeat == 3) {
			var formationSlot = chessView.FindSlot(card.x, card.y);
			// With no slot found, no landing step is appended and the card stays at its show
			// position.
			if (formationSlot == null) {
				return;
			}
			squence.AppendCallback (() => {
				// ANIMATION_DURATION is reused here as a scale, shrinking the card to 0.3 while it
				// flies to the slot.
				cardTransform.DOScale (Vector3.one * ANIMATION_DURATION, ANIMATION_DURATION);
				cardTransform.DOMove (formationSlot.transform.position, ANIMATION_DURATION)
					.OnComplete (() => {
						Log.Debug ("Deal card to formation:", card.id, card.pokeNumber, card.x, card.y);
						cardTransform.gameObject.SetActive (false);
						cardTransform.localScale = cardScale;
						SuperFunction.Instance.DispatchEvent<int> (APIGame.Instance ().gameObject, DEAL_CARD_FORMATION, card.id);
					});
			});
		}
	}

	/// <summary>
	/// Hand cards come first and formation cards after them, sharing one index for spacing and
	/// timing. Example: 2 hand and 1 formation card start at 0, 0.3 and 0.6 s, at x -180, 0, 180.
	/// </summary>
	private void DealCards(IList<BattleCardVO> dealCards, IList<BattleCardVO> newFormationCards) {
		var cards = new List<BattleCardVO>(dealCards);
		if (!newFormationCards.IsEmpty()) {
			cards.AddRange(newFormationCards);
		}
		for (var i = 0; i < cards.Count; i++) {
			var index = i;
			var targetSeat = i >= dealCards.Count ? CARD_SEAT_FORMATION : CARD_SEAT_HAND;
			Utils.SetTimeout(() => {
				DealCard(cards[index], index, cards.Count, targetSeat);
			}, ANIMATION_DURATION * index, true);
		}
	}

	private void OnCardItemClicked(int index, DeckItem item) {
		// An unselected card with proposal status 0 only shows a toast; a selected one can always
		// be unselected.
		if(item.cardData.proposalStatus == 0 && ! item.Selected){
			Toast.Show(APIGame.LOC_TEXT("AUTOCHESS_33"), 2f);
			return;
		}
		if (_handcardItems.Contains(item)) {
			ToggleHandItem(item);
		} else if (_trash.cardItems.Contains(item)) {
			ToggleTrashItem(item);
		}
	}

	private void UpdateCardsDepth() {
		for (int i = 0; i < _handcardItems.Count; i++) {
			// Indices start at 2, keeping the container's first two children below every card;
			// later cards draw over earlier ones.
			_handcardItems[i].transform.SetSiblingIndex(i + 2);
		}
	}

	private void HandCardAnimation(DeckItem cardItem, float rotation, bool animate, Action onCompleted) {
		if (animate) {
			cardItem.transform.DORotate(new Vector3(0, 0, rotation), ANIMATION_DURATION, RotateMode.Fast)
				.OnComplete(() => {
	            	if (onCompleted != null) {
	            		onCompleted();
	            	}
	            });
		} else {
			cardItem.transform.rotation = Quaternion.Euler(0, 0, rotation);
			if (onCompleted != null) {
				onCompleted();
			}
		}
	}

	/// <summary>
	/// Spacing is container width / (item count * 30), capped at 5 degrees, and the fan is centred
	/// on zero. Example: width 600 and 10 items give 2°, so index 0 gets 9° and index 9 gets -9°.
	/// With no items the float division gives infinity, which the cap turns into 5. The spacing
	/// always uses the current item count, even when count is a predicted count.
	/// </summary>
	private float GetHandCardRotation(int index, int count) {
		if (index > count) {
			Log.Error("index must less than count.");
		}
		
		float cardAngle = _handContainer.rect.width / (_handcardItems.Count * 30f);
		cardAngle = Math.Min(cardAngle, CARDS_MAX_OFFSET_ANGLE);
		float formationHeight = (count - 1) * cardAngle;
		return formationHeight / 2 - (index * cardAngle);
	}

	/// <summary>
	/// Gives an offset of 25 along the card's rotated up direction, (-sin r, cos r)*25, despite the
	/// variable names. Example: r = 10° gives (-4.34, 24.62).
	/// </summary>
	private Vector3 GetHandCardSelectedPosition(float rotation) {
		float sin = Mathf.Cos(Mathf.Deg2Rad * rotation) * SELECT_CARD_DIST;
		float cos = Mathf.Sin(Mathf.Deg2Rad * rotation) * SELECT_CARD_DIST;
		return handCardPosition + new Vector3(-cos, sin, 0);
	}

	/// <summary>
	/// The counter and onCompleted run only after the last card's rotation finishes, so with an
	/// empty hand neither runs.
	/// </summary>
	private void UpdateCardsPosition(bool animate, Action onCompleted = null) {
		int completedCount = 0;
		for (var i = 0; i < _handcardItems.Count; i++) {
			var cardItem = _handcardItems[i];
			HandCardAnimation(cardItem, GetHandCardRotation(i, _handcardItems.Count), animate, () => {
				completedCount++;
				if (completedCount == _handcardItems.Count) {
					RefreshNumText(_handcardItems.Count, battlePlayer.maxHandCards);
					if (onCompleted != null) {
						onCompleted();
					}
				}
			});
		}
	}

	/// <summary>
	/// Finds the new card's sorted index using a copy of the list. Cards before it keep their slot,
	/// and cards at or after it move one place along in a fan of count+1. Example: estimates
	/// [9,7,3] plus 5 give index 2, so the card with estimate 3 turns to slot 3 of 4.
	/// </summary>
	public void AddHandCard(DeckItem cardItem, bool animate = false, Action onCompleted = null) {
		if (cardItem == null) {
			return;
		}
		var  duration = !animate ? 0 : ANIMATION_DURATION;
		var  predictHandCards = new List<DeckItem>(_handcardItems);
		predictHandCards.Add(cardItem);
		var  predictSortCards = SortCards(predictHandCards);
		var  index = predictSortCards.IndexOf(cardItem);
		for (var i = 0; i < _handcardItems.Count; i++) {			
			if (i < index) {
				HandCardAnimation(_handcardItems[i], GetHandCardRotation(i, _handcardItems.Count + 1), animate, null);
			} else {
				HandCardAnimation(_handcardItems[i], GetHandCardRotation(i + 1, _handcardItems.Count + 1), animate, null);
			}
		}
		_handcardItems.Insert(index, cardItem);
		SortCards(_handcardItems);
		var rotation = GetHandCardRotation(index, _handcardItems.Count);
		var targetCardPosition = !cardItem.Selected ? handCardPosition : GetHandCardSelectedPosition(rotation);
		var handRect = _handContainer.transform as RectTransform;
		var targetPosition = handRect.TransformPoint(targetCardPosition);
		cardItem.transform.DORotate(new Vector3(0, 0, rotation), duration, RotateMode.Fast);
		// When the tween completes, the card is placed exactly in the container's local space,
		// then depth and the full fan are refreshed and onCompleted runs through
		// UpdateCardsPosition.
		cardItem.transform.DOMove(targetPosition, duration).OnComplete(() => {
			cardItem.transform.SetParent(_handContainer);
			cardItem.transform.localPosition = targetCardPosition;
			cardItem.PlayEnterEffect();
			RefreshNumText(_handcardItems.Count, battlePlayer.maxHandCards);
			UpdateCardsDepth();
			UpdateCardsPosition(animate, onCompleted);
		});
	}

	private void RemoveAllCards() {
		RemoveAllHandCards();
		RemoveAllAbandonedCards();
	}

	/// <summary>
	/// Only children still under the hand container are returned to the pool; an item parented
	/// elsewhere at that moment is dropped from the list but not returned.
	/// </summary>
	private void RemoveAllHandCards() {
		_handcardItems.ForEach(x => RemoveEventListenerCardItem(x));
		_handcardItems.Clear();
		foreach (Transform trans in _handContainer.transform) {
			PoolItem objItem;
            if (_itemsPool.TryGetValue(trans.gameObject, out objItem)) {
                _itemsPool.Remove(trans.gameObject);
				objItem.Destory();
            }
		}
	}

	private void RemoveAllAbandonedCards() {
		_trash.cardItems.ForEach(x => RemoveEventListenerCardItem(x));
		_trash.cardItems.Clear();
		foreach (Transform trans in _trash.abandonedCardsContainer.transform) {
			PoolItem objItem;
			if (_itemsPool.TryGetValue(trans.gameObject, out objItem)) {
				_itemsPool.Remove(trans.gameObject);
				objItem.Destory();
			}
		}
	}

	private void CheckAbandonHandCard(DeckItem item) {
		// Asks for confirmation unless the guide tag is set or the warning is turned off; the
		// toggle callback turns off later warnings.
		if (!AutoChessViewModel.GUIDE_TAG && GameUtil.IsOpenAutoChessDiscardWarning()) {
			var enterText = APIGame.LOC_TEXT_N("BUTTON_007"); 
			var exitText = APIGame.LOC_TEXT_N("BUTTON_011");
			var title = APIGame.LOC_TEXT("AUTOCHESS_18");
			var content = APIGame.LOC_TEXT("AUTOCHESS_19");
			TipContent misoperationTip = TipContent.CreateMissoperationTip(title, content, exitText, enterText);
			misoperationTip.SetTextStyle(UITextStyleType.Content_T_12Orange);
			MisoperationSmallWindowView.Show(misoperationTip, (AlertDialog type) => {
				if (type == AlertDialog.OK) {
					AbandonHandCard(item, true);
				}
			}, toggleData => {
				GameUtil.OpenAutoChessDiscardWarning(false);
			});
		} else {
			AbandonHandCard(item, true);
		}
	}

	/// <summary>
	/// The card leaves the hand without going back to the pool and joins the trash, which is
	/// re-sorted and lays the card out. Refresh and OnFormationOpEnd pass false, so only user
	/// abandons dispatch HAND_CARD_CHANGED_ABANDON.
	/// </summary>
	private void AbandonHandCard(DeckItem item, bool animate, bool isDispatchEvent = true) {
		if (item == null) {
			return;
		}
		RemoveCardFromHand(item, false);
		UpdateCardsPosition(true);
		
		_trash.cardItems.Add(item);
		SortCards(_trash.cardItems);
		_trash.AbandonCard(item, animate);
		_trash.UpdateAbandonCards(true, overMaxHandCards);
		if (isDispatchEvent) {
			Log.Debug(HAND_CARD_CHANGED_ABANDON);
			SuperFunction.Instance.DispatchEvent(gameObject, HAND_CARD_CHANGED_ABANDON, item.cardData);
		}
	}

	public bool overMaxHandCards {
		get {
			return _handcardItems.Count > battlePlayer.maxHandCards;
		}
	}

	public void UnselectAll() {
		_handcardItems.ForEach(item => UnselectHandItem(item));
		_trash.cardItems.ForEach(item => UnselectTrashItem(item));
	}

	private void ToggleHandItem(DeckItem item) {
		if (item.Selected) {
			UnselectHandItem(item);
		} else {
			SelectHandItem(item);
		}
	}

	private void SelectHandItem(DeckItem item) {
		if (item.Selected)
			return;
		item.Selected = true;
		// localEulerAngles.z lies in 0 to 360, so -5° reads as 355; sine and cosine give the same
		// offset either way.
		var rotation = item.transform.localEulerAngles.z;
		item.transform.localPosition = GetHandCardSelectedPosition(rotation);
		SuperFunction.Instance.DispatchEvent<BattleCardVO>(gameObject, CARD_ITEM_SELECT, item.cardData);
	}

	private void UnselectHandItem(DeckItem item) {
		if (!item.Selected)
			return;
		item.Selected = false;
        item.transform.localPosition = handCardPosition;
        SuperFunction.Instance.DispatchEvent<BattleCardVO>(gameObject, CARD_ITEM_UNSELECT, item.cardData);
	}

	private void ToggleTrashItem(DeckItem item) {
		if (item.Selected) {
			UnselectTrashItem(item);
		} else {
			SelectTrashItem(item);
		}
	}

	private void SelectTrashItem(DeckItem item) {
		if (item.Selected)
			return;
		item.Selected = true;
		// Moves relative to the current position, so the Selected guards must keep each select
		// paired with exactly one unselect.
		item.transform.localPosition += new Vector3(0, SELECT_CARD_DIST);
		SuperFunction.Instance.DispatchEvent<BattleCardVO>(gameObject, CARD_ITEM_SELECT, item.cardData);
    }

    private void UnselectTrashItem(DeckItem item) {
        if (!item.Selected)
            return;
        item.Selected = false;
		item.transform.localPosition -= new Vector3(0, SELECT_CARD_DIST);
		SuperFunction.Instance.DispatchEvent<BattleCardVO>(gameObject, CARD_ITEM_UNSELECT, item.cardData);
    }
}
