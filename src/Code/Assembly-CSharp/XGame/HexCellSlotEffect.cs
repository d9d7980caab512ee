/*
 * Holds three effect objects for a hex cell slot. Each setter stores the object and deactivates it
 * at once, so every assigned effect starts hidden and the value must be non-null.
 */
using UnityEngine;

public class HexCellSlotEffect : HexCellSlot {

	private GameObject _dropEffect;
	private GameObject _hoverEffect;
	private GameObject _staticEffect;

	public GameObject dropEffect {
		get {
			return _dropEffect;
		}
		set {
			_dropEffect = value;
			_dropEffect.SetActive (false);
		}
	}

	public GameObject hoverEffect {
		get {
			return _hoverEffect;
		}
		set {
			_hoverEffect = value;
			_hoverEffect.SetActive (false);
		}
	}

	public GameObject staticEffect {
		get {
			return _staticEffect;
		}
		set {
			_staticEffect = value;
			_staticEffect.SetActive (false);
		}
	}

}
