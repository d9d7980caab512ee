/*
 * A chest card with a portrait, frame, attack type and amount. It shakes through an Animator on
 * its parent object and can play a thunder effect that hides the card face. A click on the card
 * passes the card itself and its ChestCardVO to callback when one is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReelectCard : StaticalCard
{
    protected Image attackTypeImage;
    protected Text numText;
    protected GameObject thunder;
    protected GameObject card;
    protected GameObject parent;

    private Animator parentAnimator;

    public ChestCardVO cardVo;
    public int index;
    public Action<ReelectCard, ChestCardVO> callback;

    protected override void InitComponent()
    {
        heroImage = uiComponents.images[0];
        frameImage = uiComponents.images[1];
        attackTypeImage = uiComponents.images[2];
        numText = uiComponents.texts[0];
        thunder = uiComponents.objs[0];
        card = uiComponents.objs[1];
        parent = uiComponents.objs[2];
        parentAnimator = parent.GetComponent<Animator>();

        thunder.SetActive(false);

        // Registered once. The handler reads callback and cardVo when the click happens, so later
        // assignments to either take effect.
        UIEventTrigger.Get(this).onClick = delegate
        {
            if (callback != null)
            {
                callback(this, cardVo);
            }
        };
    }

    /// <summary>
    /// Resets the card to a visible face with thunder off, then starts the shake.
    /// </summary>
    public void UpdatePrafab(ChestCardVO _cardVo, int _index)
    {
        cardVo = _cardVo;
        index = _index;
        thunder.SetActive(false);
        ShowCard(true);
        UIUtils.SetSprite(heroImage, cardVo.headerImage);
        UIUtils.SetSprite(frameImage, cardVo.borderImage);
        UIUtils.SetSprite(attackTypeImage, cardVo.attackTypeImage);
        numText.text = "x" + cardVo.amount;
        StartShake(true);
    }

    public void StartShake(bool enable)
    {
        // Turning the Animator off leaves the parent in whatever pose it had, so the rotation is
        // reset to identity.
        parentAnimator.enabled = enable;
        if (!enable)
        {
            parent.GetComponent<RectTransform>().localRotation = Quaternion.identity;
        }
    }

    public void ShowCard(bool show)
    {
        card.SetActive(show);
    }

    public void PlayThunder()
    {
        // Switching the object off and then on makes its enable callbacks run again even when the
        // effect was already active.
        thunder.SetActive(false);
        thunder.SetActive(true);
        ShowCard(false);
    }
}
