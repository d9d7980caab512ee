/*
 * Fades the alpha of the target's Image with DOTween. Execute sets the alpha to startValue at
 * once, then tweens it to endValue over duration with the configured ease and callbacks.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UTween
{
    public class FadeAction : TweenAction<float>
    {
        public FadeAction(float startValue, float endValue, float duration) : base(startValue, endValue, duration)
        {
        }

        public override void Execute(GameObject target, TweenCallback onStart = null, TweenCallback onComplete = null,
            TweenCallback onUpdate = null)
        {
            // Looks only at the target itself, not its children, and throws ArgumentException when
            // there is no Image.
            var image = target.GetComponent<Image>();
            if (image == null)
            {
                throw new ArgumentException("Can't found Image component in target.");
            }

            var c = image.color;
            c.a = startValue;
            image.color = c;

            image.DOFade(endValue, duration).SetEase(ease).OnStart(onStart).OnUpdate(onUpdate).OnComplete(onComplete);
        }
    }
}
