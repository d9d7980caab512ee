/*
 * Sets the target's local position to startValue at once, then tweens it to endValue with the
 * action's ease and duration, passing on all three callbacks.
 */
using DG.Tweening;
using UnityEngine;

namespace UTween
{
    /// <summary>
    /// Moves the target from startValue to endValue (local position).
    /// </summary>
    public class PositionAction : TweenAction<Vector3>
    {
        public PositionAction(Vector3 startValue, Vector3 endValue, float duration) : base(startValue, endValue, duration)
        {
        }

        public override void Execute(GameObject target, TweenCallback onStart = null, TweenCallback onComplete = null,
            TweenCallback onUpdate = null)
        {
            // Setting the start first makes the move begin at startValue, not wherever the object
            // happened to be standing.
            target.transform.localPosition = startValue;
            target.transform.DOLocalMove(endValue, duration).SetEase(ease).OnStart(onStart).OnUpdate(onUpdate).OnComplete(onComplete);
        }
    }
}
