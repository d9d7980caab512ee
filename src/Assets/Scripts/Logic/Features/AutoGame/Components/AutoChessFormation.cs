/*
 * Keeps two maps in step: slots by grid position and hero icons by card id. They are linked both
 * ways through the slot's selectHeroIconAutoChess and the icon's oldHexCell, which PlaceIcon and
 * RemoveIcon keep consistent. InitFormationData must run before icons are put, because an icon
 * whose position has no slot gets that position but is not moved onto the board. Player moves
 * change the board at once and then send the move or swap to the view model, and all of them are
 * gated by the shared flags _forbiddenClick, _hide and Combating. AddListener needs a matching
 * RemoveListener, which also stops a replay still running and clears Combating.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using superFunction;
using UnityEngine;

/// <summary>
/// The auto-chess board: the hex slots of the battle's site map and the hero icons of the formation on them.
/// The player drops hand cards on his slots (AutoChessMoveCard), drags heroes between slots (AutoChessSwapCard),
/// clicks heroes to combine them, and watches the last combat's role statuses replayed on the board.
/// Its object's UIComponents holds the slot template (objs[0]) and the hero icon template (objs[1]).
/// </summary>
public class AutoChessFormation : MonoBehaviour
{
    /// <summary>
    /// Seconds between replayed combat actions. Each move tween takes 80% of this (0.4 s), so it
    /// ends before the next action starts.
    /// </summary>
    private const float ACTION_INTERVAL = 0.5f;
    /// <summary>
    /// Used for a slot's width or height when the template's rect gives zero or less on that axis.
    /// </summary>
    private const float DEFAULT_CELL_SIZE = 100f;

    /// <summary>
    /// Keyed by the cell's whole-number (x, y) as a Vector2, so lookups built from int positions
    /// with new Vector2(x, y) match exactly.
    /// </summary>
    private readonly Dictionary<Vector2, HexCellSlot> _slots = new Dictionary<Vector2, HexCellSlot>();
    /// <summary>
    /// Keyed by card id. Attacker and defender icons share this one map.
    /// </summary>
    private readonly Dictionary<int, SelectHeroIconAutoChess> _icons = new Dictionary<int, SelectHeroIconAutoChess>();
    private GameObject _slotTemplate;
    private GameObject _iconTemplate;
    private SiteMap _map;
    /// <summary>
    /// Set only through ForbiddenHeroClick. It blocks hero clicks, drags and hand-card drops.
    /// </summary>
    private bool _forbiddenClick;
    /// <summary>
    /// Rewritten by every RefreshGroup call and read by PutIcon and the gates.
    /// </summary>
    private bool _hide;
    /// <summary>
    /// Set only when CanOperate allowed the drag at its start. The drag and end-drag handlers do
    /// nothing while it is null.
    /// </summary>
    private SelectHeroIconAutoChess _dragIcon;
    /// <summary>
    /// Compared by reference, so a repeated FIGHTING status carrying the same list does not replay
    /// it a second time.
    /// </summary>
    private List<CombatActionAutoChessStatusVO> _playedActions;
    /// <summary>
    /// Kept so that RemoveListener can stop the replay part-way.
    /// </summary>
    private Coroutine _combatCoroutine;

    // The scale of the hero icons.
    public Vector3 mapScale = Vector3.one;

    // True while the last combat is replayed.
    public bool Combating { get; private set; }

    /// <summary>
    /// Fetched from the manager on every use rather than cached.
    /// </summary>
    private AutoChessViewModel viewModel
    {
        get { return APIGame.viewModelManager.autoChessViewModel; }
    }

    private void Awake()
    {
        var uiComponents = GetComponent<UIComponents>();
        _slotTemplate = uiComponents.objs[0];
        _iconTemplate = uiComponents.objs[1];
        // Templates stay inactive. Each clone is set active right after Instantiate.
        _slotTemplate.SetActive(false);
        _iconTemplate.SetActive(false);
    }

    /// <summary>
    /// All three handlers listen on the game's root object, and each one needs the matching
    /// RemoveListener call.
    /// </summary>
    public void AddListener()
    {
        var sf = SuperFunction.Instance;
        sf.AddEventListener<BattleCardVO>(APIGame.Instance().gameObject, DeckBar.CARD_ITEM_END_DRAG, OnHandCardDrop);
        sf.AddEventListener<int>(APIGame.Instance().gameObject, DeckBar.DEAL_CARD_FORMATION, OnDealCardToFormation);
        sf.AddEventListener<AutoChessGameStatus>(APIGame.Instance().gameObject, AutoChessFightView.AUTOCHESS_GAME_STATUS, OnGameStatusChanged);
    }

    public void RemoveListener()
    {
        var sf = SuperFunction.Instance;
        sf.RemoveEventListener<BattleCardVO>(APIGame.Instance().gameObject, DeckBar.CARD_ITEM_END_DRAG, OnHandCardDrop);
        sf.RemoveEventListener<int>(APIGame.Instance().gameObject, DeckBar.DEAL_CARD_FORMATION, OnDealCardToFormation);
        sf.RemoveEventListener<AutoChessGameStatus>(APIGame.Instance().gameObject, AutoChessFightView.AUTOCHESS_GAME_STATUS, OnGameStatusChanged);
        // Stopping the replay here skips the end of PlayCombat, so Combating is reset by hand and
        // AUTO_CHESS_COMBAT_END is not sent.
        if (_combatCoroutine != null)
        {
            StopCoroutine(_combatCoroutine);
            _combatCoroutine = null;
            Combating = false;
        }
    }

    #region map

    // Builds the slots of the site map; the player may use those of the attacker base.
    public void InitFormationData(int siteMapId)
    {
        // Icons go first, while the old slots still exist. ClearHeroCard also clears those slots'
        // links.
        ClearHeroCard();
        foreach (var slot in _slots.Values)
        {
            Destroy(slot.gameObject);
        }
        _slots.Clear();
        // With no map the slot table stays empty, so icons put afterwards get a position but no
        // place on the board.
        _map = DataHelper.GetSiteMap(siteMapId);
        if (_map == null)
        {
            Log.Error("AutoChessFormation: no site map", siteMapId);
            return;
        }
        var cellRect = (_slotTemplate.transform as RectTransform).rect;
        var cellWidth = cellRect.width > 0 ? cellRect.width : DEFAULT_CELL_SIZE;
        var cellHeight = cellRect.height > 0 ? cellRect.height : DEFAULT_CELL_SIZE;
        for (var y = 0; y < _map.height; y++)
        {
            for (var x = 0; x < _map.width; x++)
            {
                var go = Instantiate(_slotTemplate, transform, false);
                go.name = "HexCellSlot_" + x + "_" + y;
                go.SetActive(true);
                var slot = go.GetComponent<HexCellSlot>();
                if (slot == null)
                    slot = go.AddComponent<HexCellSlot>();
                slot.hexPos = new Vector2(x, y);
                // Only slots inside the attacker base are enabled, and both drop handlers refuse
                // disabled slots. A null base leaves every slot disabled.
                slot.enabled = _map.attackerBase != null && _map.attackerBase.Contains(slot.hexPos);
                // Offset rows: odd rows shifted by half a cell, rows three quarters of a cell apart, the map centred.
                var px = (x + 0.5f * (y & 1) - (_map.width - 0.5f) / 2f) * cellWidth;
                // Example on a 3×2 map with 100-unit cells: (0,0) gives px = (0 − 1.25)·100 = −125
                // and py = 0.5·75 = 37.5. (2,1) gives px = (2.5 − 1.25)·100 = 125 and py = −37.5,
                // so the shifted rows sit symmetrically about the centre.
                var py = ((_map.height - 1) / 2f - y) * cellHeight * 0.75f;
                go.transform.localPosition = new Vector3(px, py, 0);
                // The same Vector2 as hexPos, which is the key FindSlot, PlaceIcon and PlayCombat
                // look up.
                _slots[slot.hexPos] = slot;
            }
        }
    }

    /// <summary>
    /// Returns null for a position with no slot, including any position before InitFormationData
    /// has run.
    /// </summary>
    public GameObject FindSlot(int x, int y)
    {
        HexCellSlot slot;
        return _slots.TryGetValue(new Vector2(x, y), out slot) ? slot.gameObject : null;
    }

    // The slot under the pointer, or null.
    private HexCellSlot SlotUnderPointer()
    {
        // Converts the pointer into each slot's local space with the front UI camera and tests the
        // slot's rectangle, not a hex outline. The first hit in enumeration order wins.
        foreach (var slot in _slots.Values)
        {
            var rect = slot.transform as RectTransform;
            Vector2 pos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, Input.mousePosition, APIGame.viewManager.FrontUICamera, out pos)
                && rect.rect.Contains(pos))
            {
                return slot;
            }
        }
        return null;
    }

    #endregion

    #region heroes

    /// <summary>
    /// Destroys every icon, attacker and defender alike, and unlinks all slots. The slots
    /// themselves stay.
    /// </summary>
    public void ClearHeroCard()
    {
        foreach (var icon in _icons.Values)
        {
            Destroy(icon.gameObject);
        }
        _icons.Clear();
        foreach (var slot in _slots.Values)
        {
            slot.selectHeroIconAutoChess = null;
        }
    }

    /// <summary>
    /// Cards are placed at their own x and y. Ids already on the board reuse and move their icon.
    /// </summary>
    public void AddAttackerRoleToMap(List<BattleCardVO> cards)
    {
        cards.ForEach(card => PutIcon(card, false));
    }

    /// <summary>
    /// Same as for attackers, but the icons are flipped, never operable and show no combination
    /// mark.
    /// </summary>
    public void AddDefenderRoleToMap(List<BattleCardVO> cards)
    {
        cards.ForEach(card => PutIcon(card, true));
    }

    public void ForbiddenHeroClick(bool forbidden)
    {
        _forbiddenClick = forbidden;
    }

    // Shows the formation as it is now: icons of the cards gone are removed, the others set on their slots.
    // Hidden (not the preparing phase, or ready): no combination marks and no moves. Cards just dealt to the
    // formation appear when their deal animation ends (DEAL_CARD_FORMATION).
    public void RefreshGroup(List<BattleCardVO> formation, bool hide, bool possibleNewCard)
    {
        // Stored first, because PutIcon reads it for every icon below.
        _hide = hide;
        var ids = new HashSet<int>();
        formation.ForEach(card => ids.Add(card.id));
        // Ids are collected first and removed afterwards, since RemoveIcon changes _icons and the
        // dictionary cannot change while being enumerated.
        var removed = new List<int>();
        foreach (var pair in _icons)
        {
            if (!ids.Contains(pair.Key))
            {
                removed.Add(pair.Key);
            }
        }
        // This also drops any defender icon whose id is not in the formation.
        removed.ForEach(RemoveIcon);
        foreach (var card in formation)
        {
            // Checked before PutIcon, which creates the icon for an unseen id.
            var isNew = !_icons.ContainsKey(card.id);
            var icon = PutIcon(card, false);
            // Only a brand-new icon is hidden. OnDealCardToFormation shows it again by card id.
            if (isNew && possibleNewCard && viewModel.isNewFormationCards(card.id))
            {
                icon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// On the first sight of a card id this creates the icon and wires its four pointer handlers
    /// once. Later calls reuse the icon and only refresh its card, side, scale and slot.
    /// </summary>
    private SelectHeroIconAutoChess PutIcon(BattleCardVO card, bool defender)
    {
        SelectHeroIconAutoChess icon;
        if (!_icons.TryGetValue(card.id, out icon))
        {
            var go = Instantiate(_iconTemplate, transform, false);
            go.SetActive(true);
            icon = go.GetComponent<SelectHeroIconAutoChess>();
            if (icon == null)
                icon = go.AddComponent<SelectHeroIconAutoChess>();
            icon.Initialize();
            var trigger = UIEventTrigger.Get(go);
            trigger.onClick = OnIconClick;
            trigger.onBeginDrag = OnIconBeginDrag;
            trigger.onDrag = OnIconDrag;
            trigger.onEndDrag = OnIconEndDrag;
            _icons[card.id] = icon;
        }
        icon.UpdateIcon(card);
        icon.Flippable(defender);
        icon.SetScale(mapScale);
        if (_hide || defender)
        {
            // Passed when hidden or for defenders, which is the "no combination marks" case.
            // Nothing here sets the mark back otherwise.
            icon.UpdateProposalStatus(-1);
        }
        PlaceIcon(icon, card.x, card.y);
        return icon;
    }

    /// <summary>
    /// Frees the previous slot only if that slot still points at this icon, so a slot already
    /// handed to a swapped hero keeps it. If (x, y) has no slot, the icon's screen position and
    /// oldHexCell stay as they were, but hexPos still changes.
    /// </summary>
    private void PlaceIcon(SelectHeroIconAutoChess icon, int x, int y)
    {
        if (icon.oldHexCell != null && icon.oldHexCell.selectHeroIconAutoChess == icon)
        {
            icon.oldHexCell.selectHeroIconAutoChess = null;
        }
        HexCellSlot slot;
        if (_slots.TryGetValue(new Vector2(x, y), out slot))
        {
            slot.selectHeroIconAutoChess = icon;
            icon.oldHexCell = slot;
            icon.transform.localPosition = slot.transform.localPosition;
        }
        icon.hexPos = new Vector2(x, y);
        icon.UpdateIconPox(x, y);
    }

    /// <summary>
    /// Unknown ids are ignored.
    /// </summary>
    private void RemoveIcon(int cardId)
    {
        SelectHeroIconAutoChess icon;
        if (!_icons.TryGetValue(cardId, out icon))
        {
            return;
        }
        if (icon.oldHexCell != null && icon.oldHexCell.selectHeroIconAutoChess == icon)
        {
            icon.oldHexCell.selectHeroIconAutoChess = null;
        }
        _icons.Remove(cardId);
        Destroy(icon.gameObject);
    }

    /// <summary>
    /// Defender icons can never be clicked or dragged.
    /// </summary>
    private bool CanOperate(SelectHeroIconAutoChess icon)
    {
        return !_forbiddenClick && !_hide && !Combating && icon != null && !icon.defender;
    }

    private void OnIconClick(GameObject go)
    {
        var icon = go.GetComponent<SelectHeroIconAutoChess>();
        if (!CanOperate(icon) || !icon._canClick)
        {
            return;
        }
        // Sends the hero's card on the root object. This class does nothing more with the click.
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "AUTO_CHESS_HERO_CARD_CLICK", icon.heroCardVo);
    }

    private void OnIconBeginDrag(GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        var icon = go.GetComponent<SelectHeroIconAutoChess>();
        // Decided once at drag start. A refused drag stays ignored until it ends, even if the
        // flags change meanwhile.
        _dragIcon = CanOperate(icon) ? icon : null;
        if (_dragIcon != null)
        {
            // Last sibling, so it draws above the other icons and the slots while dragged.
            _dragIcon.transform.SetAsLastSibling();
        }
    }

    private void OnIconDrag(GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        if (_dragIcon == null)
        {
            return;
        }
        Vector2 pos;
        // Follows the pointer in this board's own local space rather than using the event data.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, Input.mousePosition, APIGame.viewManager.FrontUICamera, out pos))
        {
            _dragIcon.transform.localPosition = pos;
        }
    }

    // A hero dropped on another slot of the player: moved there, or swapped with the hero standing there.
    private void OnIconEndDrag(GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        var icon = _dragIcon;
        // Cleared before any return, so a later end-drag without a begin does nothing.
        _dragIcon = null;
        if (icon == null)
        {
            return;
        }
        var card = icon.heroCardVo;
        var from = icon.oldHexCell;
        var target = SlotUnderPointer();
        // Dropped off the board, on a disabled slot or back on its own slot: the icon snaps back
        // to card.x, card.y.
        if (target == null || !target.enabled || target == from)
        {
            PlaceIcon(icon, card.x, card.y);
            return;
        }
        var other = target.selectHeroIconAutoChess;
        if (other != null && other != icon)
        {
            // Order matters. Moving the other hero first clears the target slot and fills the
            // source slot. Then placing this icon leaves the source slot alone, because it no
            // longer points at this icon, and takes the target.
            PlaceIcon(other, card.x, card.y);
            PlaceIcon(icon, (int)target.hexPos.x, (int)target.hexPos.y);
            target.CardDrop();
            // The board shows the swap before the view model is told about it.
            viewModel.AutoChessSwapCard(SwapCard.Initialize(GameData.actorId, new int[] { card.id, other.heroCardVo.id }));
        }
        else
        {
            PlaceIcon(icon, (int)target.hexPos.x, (int)target.hexPos.y);
            target.CardDrop();
            viewModel.AutoChessMoveCard(MoveCard.Initialize(GameData.actorId, card.id, target.hexPos));
        }
    }

    // A hand card dropped on a slot of the player: it joins the formation there; the hero standing there goes
    // back to the hand. DeckBar is told at once (HAND_CARD_DRAG_CHANGE) while it still holds the dragged card.
    private void OnHandCardDrop(int index, BattleCardVO card)
    {
        // The same gates as CanOperate, applied to a card coming from the hand.
        if (card == null || _hide || _forbiddenClick || Combating)
        {
            return;
        }
        var target = SlotUnderPointer();
        if (target == null || !target.enabled)
        {
            return;
        }
        var other = target.selectHeroIconAutoChess;
        // The displaced hero loses its icon here. Its card, or null for an empty slot, goes to
        // DeckBar in the event below.
        var displaced = other == null ? null : other.heroCardVo;
        if (displaced != null)
        {
            RemoveIcon(displaced.id);
        }
        // The card object itself takes the slot's position, which PutIcon then places it at.
        card.x = (int)target.hexPos.x;
        card.y = (int)target.hexPos.y;
        PutIcon(card, false);
        target.CardDrop();
        SuperFunction.Instance.DispatchEvent<BattleCardVO, Vector3>(APIGame.Instance().gameObject, "HAND_CARD_DRAG_CHANGE", displaced, target.transform.position);
        viewModel.AutoChessMoveCard(MoveCard.Initialize(GameData.actorId, card.id, target.hexPos));
    }

    /// <summary>
    /// Shows the icon RefreshGroup hid for a freshly dealt card. Unknown ids are ignored.
    /// </summary>
    private void OnDealCardToFormation(int index, int cardId)
    {
        SelectHeroIconAutoChess icon;
        if (_icons.TryGetValue(cardId, out icon))
        {
            icon.gameObject.SetActive(true);
            if (icon.oldHexCell != null)
            {
                icon.oldHexCell.CardDrop();
            }
        }
    }

    #endregion

    #region combat

    private void OnGameStatusChanged(int index, AutoChessGameStatus status)
    {
        // Only the FIGHTING status starts a replay. Other statuses leave a running replay alone.
        if (status != AutoChessGameStatus.FIGHTING)
        {
            return;
        }
        var vo = viewModel.autoChessStatusVo;
        // The reference check against _playedActions stops the same combat from replaying twice.
        if (vo == null || vo.changes == null || vo.changes.lastCombatActions == null || vo.changes.lastCombatActions == _playedActions)
        {
            return;
        }
        _playedActions = vo.changes.lastCombatActions;
        if (vo.lastCombatResult != null && vo.lastCombatResult.defenderCards != null)
        {
            var defenders = new List<BattleCardVO>();
            // Each defender card goes through Rotate before it is put on the map as a flipped
            // icon.
            vo.lastCombatResult.defenderCards.ForEach(card => defenders.Add(card.Rotate()));
            AddDefenderRoleToMap(defenders);
        }
        // Set before the coroutine starts, so every gate closes at once.
        Combating = true;
        _combatCoroutine = StartCoroutine(PlayCombat(_playedActions));
    }

    // Replays the role statuses of the combat, one action at a time, then tells the combat is over.
    private IEnumerator PlayCombat(List<CombatActionAutoChessStatusVO> actions)
    {
        foreach (var action in actions)
        {
            if (action == null || action.roles == null)
            {
                continue;
            }
            foreach (var role in action.roles)
            {
                SelectHeroIconAutoChess icon;
                // Roles without an icon get no animation but are still announced below.
                if (_icons.TryGetValue(role.id, out icon))
                {
                    // A living role slides to its new slot. A position with no slot leaves the
                    // icon where it is.
                    if (role.hp > 0 && _slots.ContainsKey(new Vector2(role.x, role.y)))
                    {
                        var slot = _slots[new Vector2(role.x, role.y)];
                        icon.transform.DOLocalMove(slot.transform.localPosition, ACTION_INTERVAL * 0.8f);
                    }
                    // The disabled look is shown exactly when hp is 0. A negative hp neither moves
                    // the icon nor disables it.
                    icon.Disable(role.hp == 0);
                }
                SuperFunction.Instance.DispatchEvent(gameObject, "CHESS_ROLE_STATUS_CHANGE", role);
            }
            // Skipped null actions add no wait, so six played actions take 3 s in all.
            yield return new WaitForSeconds(ACTION_INTERVAL);
        }
        // Reached only when the replay runs to its end.
        _combatCoroutine = null;
        Combating = false;
        SuperFunction.Instance.DispatchEvent(gameObject, "AUTO_CHESS_COMBAT_END");
    }

    #endregion
}
