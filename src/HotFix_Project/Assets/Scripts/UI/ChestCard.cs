/*
 * Extends the chest card with a highlighted hero view and pointer callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OneOfTwoChestCard: ChestCard {
    
	public GameObject _uiChestCard;
	public GameObject _uiChestCardHero;
	public GameObject _orangePartical;

	public Action<ChestCardVO> CallbaAction;
	public Action<ChestCardVO> CallbaDownAction;
	public Action<ChestCardVO> CallbaUpAction;

	protected override void InitComponent(){
        base.InitComponent();
		_uiChestCardHero = uiComponents.objs[1];
		_uiChestCard = uiComponents.objs[2];
		_orangePartical =  uiComponents.objs[3];
        // Click, press and release each reach their callback only when one is set, a card is
        // assigned and that card is not a currency, so currency cards never respond.
        UIEventTrigger.Get(this).onClick = delegate(GameObject go) {
            if (CallbaAction != null && chestCardVO!=null && chestCardVO.cardType != (int)eCARD_TYPE.TYPE_CURRENCY) {
                CallbaAction(chestCardVO);
            }
        };
        UIEventTrigger.Get(this).onDown = delegate(GameObject go) {
            if (CallbaDownAction != null && chestCardVO!=null && chestCardVO.cardType != (int)eCARD_TYPE.TYPE_CURRENCY) {
                CallbaDownAction(chestCardVO);
            }
        };
        UIEventTrigger.Get(this).onUp = delegate(GameObject go) {
            if (CallbaUpAction != null && chestCardVO!=null && chestCardVO.cardType != (int)eCARD_TYPE.TYPE_CURRENCY) {
                CallbaUpAction(chestCardVO);
            }
        };
	}

	/// <summary>
	/// Swaps between the hero view with its particle effect and the plain card view; the two are
	/// never shown together.
	/// </summary>
	public void ShowOrange(bool show){
		_uiChestCardHero.SetActive (show);
		_orangePartical.SetActive (show);
		_uiChestCard.SetActive (!show);
	}

    public void ShowCardEffectPos(bool show){
        cardEffectPos.gameObject.SetActive(show);
    }

    /// <summary>
    /// Turning raycastTarget off on both images stops these two images receiving pointer hits,
    /// which silences the three callbacks.
    /// </summary>
    public void CallbaActionEnable(bool enable){
        frameImage.raycastTarget = enable;
        heroImage.raycastTarget = enable;
    }
}
