using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A wave effect that a tween carries along a path of board points (RoleBase.MoveWaveByPath): it keeps
/// facing the next point it has not passed yet.
/// </summary>
public class MoveWave : MonoBehaviour
{
    private List<Vector3> _path;
    private Vector3 _segmentStart;
    private int _next;

    public void StartMove(List<Vector3> path)
    {
        // The path is copied, so later changes to the caller's list have no effect.
        _path = new List<Vector3>(path);
        _segmentStart = transform.position;
        _next = 0;
        FaceNext();
    }

    private void Update()
    {
        if (_path != null)
        {
            FaceNext();
        }
    }

    // A point is passed once the wave is level with it or beyond, seen from the start of its segment.
    private void FaceNext()
    {
        Vector3 position = transform.position;
        // A dot of 0 or below means the wave is past the point. For example, on a segment from 0
        // to 10, a wave at 12 gives (10−12)×(10−0) = −20.
        while (_next < _path.Count && Vector3.Dot(_path[_next] - position, _path[_next] - _segmentStart) <= 0f)
        {
            _segmentStart = _path[_next];
            _next++;
        }
        if (_next >= _path.Count)
        {
            // Once every point is passed, the wave stops turning.
            _path = null;
            return;
        }
        Vector3 target = _path[_next];
        // The target is levelled, so the wave turns only about the vertical axis.
        target.y = position.y;
        // Looking at its own position would give no direction, so that case is skipped.
        if (target != position)
        {
            transform.LookAt(target);
        }
    }
}
