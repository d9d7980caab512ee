/*
 * A single card tile in a deck view, built from the component's prewired image, text and object
 * lists. InitComponent binds those lists by index, Refresh fills them from a BattleCardVO, and
 * every click or drag phase is dispatched as an event from the tile's own GameObject with the tile
 * as payload. Selection, dimming and the card-back view are set by separate calls that share the
 * two highlight effects, and ResetStatus clears dimming and selection. InitComponent must run
 * before Refresh, the effect players or the display methods, since they all use the fields it
 * assigns.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeckItem : CustormComponent
{
    public const string CARD_ITEM_CLICK = "CARD_ITEM_CLICK";
    public const string CARD_ITEM_BEGIN_DRAG = "CARD_ITEM_BEGIN_DRAG";
    public const string CARD_ITEM_END_DRAG = "CARD_ITEM_END_DRAG";
    public const string CARD_ITEM_DRAGGING = "CARD_ITEM_DRAGGING";

    private Image _headImage;
    private Image _frameImage;
    private Image _starImage;
    private GameObject _blueEffect;
    private GameObject _greenEffect;
    private UIText _numberText;

    private bool _selected;

    public GameObject cardGameObject { get; private set; }
    public GameObject enterEffect { get; private set; }
    public GameObject disappearEffect { get; private set; }
    public int seat { get; private set; }
    public BattleCardVO cardData { get; private set; }

    protected override void InitComponent()
    {
        // The list order is fixed: images 0 to 2 are head, frame and star, and objs 0 to 4 are
        // blue effect, green effect, card, enter effect and disappear effect; reordering them in
        // the prefab swaps roles silently.
        _headImage = uiComponents.images[0];
        _frameImage = uiComponents.images[1];
        _starImage = uiComponents.images[2];
        _numberText = uiComponents.texts[0] as UIText;
        _blueEffect = uiComponents.objs[0];
        _greenEffect = uiComponents.objs[1];
        cardGameObject = uiComponents.objs[2];
        enterEffect = uiComponents.objs[3];
        disappearEffect = uiComponents.objs[4];
        enterEffect.SetActive(false);
        disappearEffect.SetActive(false);
    }
    public void PlayEnterEffect()
    {
        // Turning the effect off before on restarts it even when it is already showing; the
        // timeout hides it again after 1 second.
        enterEffect.SetActive(false);
        enterEffect.SetActive(true);
        Utils.SetTimeout(() =>
        {
            enterEffect.SetActive(false);
        }, 1f, true);
    }

    public void PlayDisappearEffect(Action callback = null)
    {
        disappearEffect.SetActive(false);
        disappearEffect.SetActive(true);
        // The callback fires 0.2 seconds in, and the effect is hidden 0.3 seconds after that, so
        // it shows for about 0.5 seconds in all; a null callback is skipped.
        Utils.SetTimeout(() =>
        {
            if (callback != null)
            {
                callback();
            }
            Utils.SetTimeout(() =>
            {
                disappearEffect.SetActive(false);
            }, 0.3f, true);
        }, 0.2f, true);
    }

    private void OnEnable()
    {
        // Handlers are assigned here and cleared in OnDisable, so a disabled tile dispatches
        // nothing; plain assignment replaces any earlier handler, so repeated enabling never
        // stacks them.
        UIEventTrigger.Get(this).onClick = OnItemClicked;
        UIEventTrigger.Get(this).onBeginDrag = OnItemBeginDrag;
        UIEventTrigger.Get(this).onEndDrag = OnItemEndDrag;
        UIEventTrigger.Get(this).onDrag = OnItemDrag;
        // These checks allow for enabling before InitComponent has assigned the fields; otherwise
        // the scale and both effects are reset each time the tile is shown again.
        if (cardGameObject)
        {
            cardGameObject.transform.localScale = Vector3.one;
        }
        if (enterEffect != null)
        {
            enterEffect.SetActive(false);
        }
        if (disappearEffect != null)
        {
            disappearEffect.SetActive(false);
        }
    }

    private void OnDisable()
    {
        UIEventTrigger.Get(this).onClick = null;
        UIEventTrigger.Get(this).onBeginDrag = null;
        UIEventTrigger.Get(this).onEndDrag = null;
        UIEventTrigger.Get(this).onDrag = null;
    }

    private void OnItemClicked(GameObject go)
    {
        APIGame.audioManager.PlaySoundFx("autochess_dianji", "autochess_dianji", false, 0f);
        // Listeners are keyed on this tile's GameObject and receive the DeckItem itself, from
        // which they read cardData and seat.
        superFunction.SuperFunction.Instance.DispatchEvent(gameObject, CARD_ITEM_CLICK, this);
    }

    private void OnItemBeginDrag(GameObject go, PointerEventData eventData)
    {
        superFunction.SuperFunction.Instance.DispatchEvent(gameObject, CARD_ITEM_BEGIN_DRAG, this);
    }

    private void OnItemEndDrag(GameObject go, PointerEventData eventData)
    {
        superFunction.SuperFunction.Instance.DispatchEvent(gameObject, CARD_ITEM_END_DRAG, this);
    }

    private void OnItemDrag(GameObject go, PointerEventData eventData)
    {
        superFunction.SuperFunction.Instance.DispatchEvent(gameObject, CARD_ITEM_DRAGGING, this);
    }

    public Image frameImage
    {
        get { return _frameImage; }
    }

    /// <summary>
    /// seat defaults to 0 when not given, and the object name is refreshed before the visuals
    /// change.
    /// </summary>
    public void Refresh(BattleCardVO card, int seat = 0)
    {
        cardData = card;
        this.seat = seat;

        RefreshGameObjectName();
        // A joker shows only the frame, which takes headImg as its sprite.
        if (cardData.isJoker)
        {
            _numberText.gameObject.SetActive(false);
            _headImage.gameObject.SetActive(false);
            _starImage.gameObject.SetActive(false);
            UIUtils.SetSprite(_frameImage, cardData.headImg);
        }
        else
        {
            _numberText.gameObject.SetActive(true);
            _headImage.gameObject.SetActive(true);
            _starImage.gameObject.SetActive(true);
            UIUtils.SetSprite(_headImage, cardData.headImg);
            UIUtils.SetSprite(_frameImage, cardData.cardFrameImg);
            // The star count is padded to two digits, so star 3 selects "auto_level_03".
            UIUtils.SetSprite(_starImage, string.Format("auto_level_{0:D2}", cardData.star));
            _numberText.text = cardData.pokeNumber;
        }
        SetEffectVisible(true);
    }

    /// <summary>
    /// cardData is left unchanged, so a later Refresh restores the face from the same card.
    /// </summary>
    public void ShowBackground()
    {
        _numberText.gameObject.SetActive(false);
        _headImage.gameObject.SetActive(false);
        _starImage.gameObject.SetActive(false);
        SetEffectVisible(false);
        UIUtils.SetSprite(_frameImage, "auto_card_bg");
    }

    public void SetEffectVisible(bool val)
    {
        if (val && cardData != null)
        {
            // Status 1 lights green only, status 2 lights blue only, and 0 or any other value
            // turns both off, so at most one highlight is ever on.
            switch (cardData.proposalStatus)
            {
                case 0:
                    _blueEffect.SetActive(false);
                    _greenEffect.SetActive(false);
                    break;
                case 1:
                    _blueEffect.SetActive(false);
                    _greenEffect.SetActive(true);
                    break;
                case 2:
                    _blueEffect.SetActive(true);
                    _greenEffect.SetActive(false);
                    break;
                default:
                    _blueEffect.SetActive(false);
                    _greenEffect.SetActive(false);
                    break;
            }
        }
        else
        {
            _blueEffect.SetActive(false);
            _greenEffect.SetActive(false);
        }
    }

    private void RefreshGameObjectName()
    {
        if (cardData != null)
        {
            // For example, star 2 and pokeNumber "7" give "DeckItem_2_7", or
            // "DeckItem_2_7_selected" while selected.
            var name = string.Format("DeckItem_{0}_{1}", cardData.star, cardData.pokeNumber);
            gameObject.name = Selected ? name + "_selected" : name;
        }
        else
        {
            gameObject.name = "DeckItem_null";
        }
    }

    public void SetObscure(bool val)
    {
        if (val)
        {
            // Dimming halves the text alpha and swaps the images to the shared dark material;
            // undimming restores alpha 1 and a null material, which returns each image to its
            // default.
            var color = _numberText.color;
            color.a = 0.5f;
            _numberText.color = color;
            _headImage.material = APIGame.uiDefaultDarkMaterial;
            _frameImage.material = APIGame.uiDefaultDarkMaterial;
            _starImage.material = APIGame.uiDefaultDarkMaterial;
        }
        else
        {
            var color = _numberText.color;
            color.a = 1;
            _numberText.color = color;
            _headImage.material = null;
            _frameImage.material = null;
            _starImage.material = null;
        }
    }

    public bool Selected
    {
        get
        {
            return _selected;
        }
        set
        {
            _selected = value;
            // Selecting hides both highlights, while deselecting reapplies them from
            // proposalStatus; the name is then rebuilt to add or drop the suffix.
            SetEffectVisible(!_selected);
            RefreshGameObjectName();
        }
    }

    public void ResetStatus()
    {
        // Dimming is cleared first, then deselection reapplies the highlights and renames the
        // object.
        SetObscure(false);
        Selected = false;
    }
}
