using DG.Tweening;
using UnityEngine;

namespace UTween
{
    /// <summary>
    /// A tween of one value from startValue to endValue over duration seconds, with an ease.
    /// </summary>
    public abstract class TweenAction<T> : ITweenAction
    {
        public T startValue;
        public T endValue;
        public float duration;
        public Ease ease = Ease.Linear;

        protected TweenAction(T startValue, T endValue, float duration)
        {
            this.startValue = startValue;
            this.endValue = endValue;
            this.duration = duration;
        }

        public abstract void Execute(GameObject target, TweenCallback onStart = null, TweenCallback onComplete = null,
            TweenCallback onUpdate = null);
    }
}
