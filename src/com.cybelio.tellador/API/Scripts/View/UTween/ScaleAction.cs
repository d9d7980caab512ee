/*
 * Sets the target's local scale to startValue at once, then tweens it to endValue with the
 * action's ease and duration, passing on all three callbacks.
 */
using DG.Tweening;
using UnityEngine;

namespace UTween
{
    /// <summary>
    /// Scales the target from startValue to endValue (local scale).
    /// </summary>
    public class ScaleAction : TweenAction<Vector3>
    {
        public ScaleAction(Vector3 startValue, Vector3 endValue, float duration) : base(startValue, endValue, duration)
        {
        }

        public override void Execute(GameObject target, TweenCallback onStart = null, TweenCallback onComplete = null,
            TweenCallback onUpdate = null)
        {
            // Setting the start first makes the scaling begin at startValue, not at the object's
            // current scale.
            target.transform.localScale = startValue;
            target.transform.DOScale(endValue, duration).SetEase(ease).OnStart(onStart).OnUpdate(onUpdate).OnComplete(onComplete);
        }
    }
}
