/*
 * Tags a board slot with its hex grid position and exposes its Image, effect anchor child and
 * world position, each looked up on every access. AddCardDropEffect fetches an effect from the
 * object factory by callback and parents it hidden at the slot's origin. CardDrop does nothing
 * until the effect exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HexCellSlot : MonoBehaviour {
	public bool enabled { get ; set ; }
	public Vector2 hexPos;
	public Image slotImage {
		get {
			return GetComponent<Image> ();
		}
	}

	public Transform HexCellEffectPos{
		get {
			return transform.Find ("HexCellEffectPos");
		}
	}

	public Vector2 WorldPosition{
		get {
			return transform.position;
		}
	}

	public SelectHeroIcon selectHeroIcon;
	public SelectHeroIconAutoChess selectHeroIconAutoChess;
	private GameObject dropEffect;
	public void AddCardDropEffect(){
		Action<GameObject> instantiatedHandler = delegate (GameObject instance) {
			dropEffect = instance;
			dropEffect.SetActive (false);
			dropEffect.transform.SetParent (this.gameObject.transform);
			dropEffect.transform.localPosition = Vector3.zero;
			dropEffect.transform.localScale = Vector3.one;
		};
		gameObjectFactory.GameObjectFactory.Instance.GetGameObject ("ui_hexcell_huanka", instantiatedHandler);
	}

	public void CardDrop(){
		if (dropEffect != null) {
			// Turning it off then on restarts the effect even if it is still playing.
			dropEffect.SetActive (false);
			dropEffect.SetActive (true);
		}
	}
}
