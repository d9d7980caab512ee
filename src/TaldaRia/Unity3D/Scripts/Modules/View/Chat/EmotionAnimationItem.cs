/*
 * Icon item for one emotion animation: UpdatePrefabe stores the animation and sets the image
 * sprite from its resource icon. A click passes the stored animation to OnClick, or null before
 * any update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EmotionAnimationItem : CustormComponent
{
    private Image _emotion;

    private EmotionAnimation emotionAnimation;

    public Action<EmotionAnimation> OnClick;

    public EmotionAnimationItem()
    {
    }

    protected override void InitComponent()
    {
        _emotion = uiComponents.images[0];
        UIEventTrigger.Get(this).onClick = delegate (GameObject go)
        {
            if (OnClick != null)
            {
                OnClick(emotionAnimation);
            }
        };
    }

    public void UpdatePrefabe(EmotionAnimation eAnimation)
    {
        this.emotionAnimation = eAnimation;
        UIUtils.SetSprite(_emotion, eAnimation.resource.icon);
    }
}
