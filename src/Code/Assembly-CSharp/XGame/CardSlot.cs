/*
 * Keeps a card slot's rarity, the rarity of the card in it and whether it is empty, and shows each
 * on the images of the UIComponents found in Awake. Image 0 shows the slot frame and image 1 the
 * card, which is hidden while the slot is empty.
 */
using UnityEngine;

public class CardSlot : MonoBehaviour {

	private int _cardSlotRarity;
	private int _cardRarity;
	private string _slotSpriteName;
	private string _cardSpriteName;
	private bool _isEmpty = true;
	
	UIComponents uiComponents;
	
	private void Awake() {
		uiComponents = GetComponent<UIComponents>();
	}

	public int cardSlotRarity {
		get {
			return _cardSlotRarity;
		}
		set {
			// Only rarities 1 to 4 change the sprite; other values are still stored, and the
			// sprite already shown stays.
			if (value >= 1 && value <= 4) {
				_slotSpriteName = "card_limit_bg_" + value;
				UIUtils.SetSprite(uiComponents.images[0], _slotSpriteName);
			}

			_cardSlotRarity = value;
		}
	}

	public bool isEmpty {
		get {
			return _isEmpty;
		}
		set {
			uiComponents.images[1].gameObject.SetActive(!value);
			_isEmpty = value;
		}
	}

	public int cardRarity {
		get {
			return _cardRarity;
		}
		set {
			if (value >= 1 && value <= 4) {
				_cardSpriteName = "card_limit_" + value;
				UIUtils.SetSprite(uiComponents.images[1], _cardSpriteName);
			}

			_cardRarity = value;
		}
	}

	public GameObject cardSlotBGEffect {
		get {
			return uiComponents.objs[0];
		}
	}

}
