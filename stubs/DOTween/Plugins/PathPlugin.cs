// Stand-in for DOTween: builds path tweens that move a position along a PathOptions curve and report waypoints.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    /// <summary>
    /// Paths here always bend as Catmull-Rom curves, starting where the target is at startup;
    /// DOTween can also make linear paths.
    /// </summary>
    public static class PathPlugin
    {
        internal static Tweener Create(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] path, float duration)
        {
            PathOptions options = null;
            int lastWaypoint = -1;
            Tweener tweener = null;
            Action startup = () =>
            {
                options = new PathOptions(getter(), path);
                lastWaypoint = -1;
            };
            Action<float> apply = p =>
            {
                setter(options.Evaluate(p));
                int reached = options.WaypointReached(p);
                if (reached < lastWaypoint || !tweener.firesCallbacks)
                {
                    lastWaypoint = reached;
                    return;
                }
                while (lastWaypoint < reached && tweener.active)
                {
                    lastWaypoint++;
                    tweener.Invoke(tweener.onWaypointChange, lastWaypoint);
                }
            };
            tweener = new Tweener(target, duration, startup, apply);
            return tweener;
        }
    }
}
