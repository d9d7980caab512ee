using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves combat objects along paths of board points.
/// </summary>
public static class TweenManager
{
    /// <summary>
    /// Moves the target through the path at an even pace in duration seconds. onWaypoint gets the number of
    /// points reached (0 at the start, i at path[i - 1]); onComplete gets the target at the end.
    /// </summary>
    public static Tweener MoveToByPath(Transform target, Vector3[] path, float duration, Action<int> onWaypoint, Action<object> onComplete)
    {
        return MoveAlong(target, path, duration, Ease.Linear, onWaypoint, onComplete);
    }

    /// <summary>
    /// Moves the target through the path the way a skill pushes or carries it: fast at first, slowing to a stop.
    /// The callbacks are those of MoveToByPath.
    /// </summary>
    public static Tweener MoveToBySkillPath(Transform target, Vector3[] path, float duration, Action<int> onWaypoint, Action<object> onComplete)
    {
        return MoveAlong(target, path, duration, Ease.OutQuad, onWaypoint, onComplete);
    }

    private static Tweener MoveAlong(Transform target, Vector3[] path, float duration, Ease ease, Action<int> onWaypoint, Action<object> onComplete)
    {
        Tweener tweener = target.DOPath(path, duration, PathType.CatmullRom).SetEase(ease);
        tweener.OnWaypointChange(index =>
        {
            if (onWaypoint != null)
            {
                onWaypoint(index);
            }
        });
        tweener.OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete(target);
            }
        });
        return tweener;
    }
}
