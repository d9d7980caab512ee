/*
 * Label item for one emotion phrase: UpdatePrefabe stores the phrase and shows its text. A click
 * on the item passes that stored phrase to the OnClick callback, or null if no phrase was set yet.
 */
using System;
using UnityEngine;

public class EmotionPhraseItem : CustormComponent
{
    private UIText _text;

    private EmotionPhrase emotionPhrase;

    public Action<EmotionPhrase> OnClick;

    public EmotionPhraseItem()
    {
    }

    protected override void InitComponent()
    {
        _text = uiComponents.texts[0] as UIText;
        UIEventTrigger.Get(this).onClick = delegate (GameObject go)
        {
            if (OnClick != null)
            {
                OnClick(emotionPhrase);
            }
        };
    }

    public void UpdatePrefabe(EmotionPhrase ePhrase)
    {
        this.emotionPhrase = ePhrase;
        _text.text = ePhrase.text;
    }
}
