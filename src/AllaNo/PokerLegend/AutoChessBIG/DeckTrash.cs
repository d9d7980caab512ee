using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The trash of the auto-chess hand: the belt beside the hand where cards over the hand limit are dropped.
/// Its width follows the cards it holds; DeckBar resizes the hand when it changes.
/// </summary>
public class DeckTrash : CustormComponent
{
    private const float CARD_WIDTH = 150f;
    private const float PADDING = 20f;

    public readonly List<DeckItem> cardItems = new List<DeckItem>();

    // The panel of the belt, resized to the cards.
    public GameObject trashParent { get; private set; }

    // Where the dropped cards stand.
    public GameObject abandonedCardsContainer { get; private set; }

    // True while a dragged hand card is over the trash.
    public bool abandonable { get; private set; }

    public Action onSizeChangedAction;

    private GameObject _beltEffect;
    private GameObject _smashEffect;
    private float _width = -1f;

    protected override void InitComponent()
    {
        trashParent = uiComponents.objs[0];
        abandonedCardsContainer = uiComponents.objs[1];
        _beltEffect = uiComponents.objs[2];
        _smashEffect = uiComponents.objs[3];
        _beltEffect.SetActive(false);
        _smashEffect.SetActive(false);
    }

    public bool IsEmpty
    {
        get { return cardItems.Count == 0; }
    }

    // The width the belt needs for its cards, with one free place more when a card may be dropped.
    public float GetTrashWidth(bool withFreePlace)
    {
        var places = cardItems.Count + (withFreePlace ? 1 : 0);
        return places == 0 ? 0f : PADDING * 2 + places * CARD_WIDTH * DeckBar.cardScale.x;
    }

    // Checks whether the dragged card is over the belt.
    public void CheckAbandon(DeckItem item)
    {
        var rect = trashParent.transform as RectTransform;
        Vector2 pos;
        abandonable = RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, Input.mousePosition, APIGame.viewManager.FrontUICamera, out pos)
            && rect.rect.Contains(pos);
    }

    // Puts a card (already in cardItems) onto the belt.
    public void AbandonCard(DeckItem item, bool animate)
    {
        abandonable = false;
        item.transform.SetParent(abandonedCardsContainer.transform, true);
        item.transform.localScale = DeckBar.cardScale;
        var target = GetCardPosition(cardItems.IndexOf(item));
        if (animate)
        {
            item.transform.DORotate(Vector3.zero, DeckBar.ANIMATION_DURATION, RotateMode.Fast);
            item.transform.DOLocalMove(target, DeckBar.ANIMATION_DURATION);
        }
        else
        {
            item.transform.rotation = Quaternion.identity;
            item.transform.localPosition = target;
        }
    }

    // Lays the cards out on the belt and sizes it (one free place more when the hand holds too many cards).
    public void UpdateAbandonCards(bool animate, bool overMaxHandCards)
    {
        for (var i = 0; i < cardItems.Count; i++)
        {
            var item = cardItems[i];
            var target = GetCardPosition(i);
            if (item.Selected)
            {
                target += new Vector3(0, DeckBar.SELECT_CARD_DIST);
            }
            if (animate)
            {
                item.transform.DOLocalMove(target, DeckBar.ANIMATION_DURATION);
            }
            else
            {
                item.transform.localPosition = target;
            }
        }
        var width = GetTrashWidth(overMaxHandCards);
        trashParent.SetActive(width > 0);
        (trashParent.transform as RectTransform).SetWidth(width);
        if (width != _width)
        {
            _width = width;
            if (onSizeChangedAction != null)
            {
                onSizeChangedAction();
            }
        }
    }

    // Lights the belt while a card may be dropped on it.
    public void AnimateBelt(bool on)
    {
        _beltEffect.SetActive(on);
    }

    // The effect of the dropped cards being destroyed when the player gets ready.
    public void PlaySmashAnimation()
    {
        _smashEffect.SetActive(false);
        _smashEffect.SetActive(true);
        Utils.SetTimeout(() => _smashEffect.SetActive(false), 1f, true);
    }

    private Vector3 GetCardPosition(int index)
    {
        var cardWidth = CARD_WIDTH * DeckBar.cardScale.x;
        return new Vector3(PADDING + cardWidth * (index + 0.5f), 0);
    }
}
