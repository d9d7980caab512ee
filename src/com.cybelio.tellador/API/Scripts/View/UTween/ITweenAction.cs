using DG.Tweening;
using UnityEngine;

namespace UTween
{
    /// <summary>
    /// A tween a view plays on its object when it enters or exits (ViewParams.enterAction / exitAction).
    /// </summary>
    public interface ITweenAction
    {
        void Execute(GameObject target, TweenCallback onStart = null, TweenCallback onComplete = null,
            TweenCallback onUpdate = null);
    }
}
