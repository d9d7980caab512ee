using System;
using UnityEngine;

/// <summary>
/// Flies a missile (or a thrown role or trap) from where it is to a target in an arc: launched at speed,
/// arrowAngle degrees above the straight line, it lands on the target wherever the target has moved.
/// On landing it calls action(skillPro, target, arrowName).
/// arrowShape 1 (a missile) turns it to point where it flies; other shapes (0 a flat sprite, 2 a thrown body) keep their rotation.
/// </summary>
public class MoveObject : MonoBehaviour
{
    public string arrowName;
    public BaseProcess skillPro;
    public int arrowShape = 1;
    public Action<BaseProcess, GameObject, string> action;

    private EffectController _effectController;
    private GameObject _target;
    private Vector3 _start;
    private Vector3 _lastTargetPosition;
    private float _duration;
    private float _arcHeight;
    private float _elapsed;
    private bool _moving;

    /// <summary>
    /// Shows the missile's own effects (those bound to "hand_self").
    /// </summary>
    public void StartEffect()
    {
        if (_effectController == null)
        {
            _effectController = new EffectController(this);
        }
        _effectController.StartEffect();
    }

    public void StartMove(GameObject target, float speed, float arrowAngle)
    {
        _target = target;
        _start = transform.position;
        // With no target, the missile lands where it stands: the duration is 0, so it lands on the
        // first Update.
        _lastTargetPosition = target != null ? target.transform.position : _start;
        Vector3 line = _lastTargetPosition - _start;
        float flat = new Vector2(line.x, line.z).magnitude;
        // The angle is clamped to 85° so cos stays above 0.08 and the duration stays finite.
        float angle = Mathf.Clamp(arrowAngle, 0f, 85f) * Mathf.Deg2Rad;
        // This is the horizontal speed. For example, speed 10 at 60° gives 5 per second, so 20
        // flat units take 4 s.
        float along = speed * Mathf.Cos(angle);
        // A straight vertical flight has no flat distance, so the full length is used instead.
        float distance = flat > 0.0001f ? flat : line.magnitude;
        // A speed of 0 lands at once.
        _duration = along > 0.0001f ? distance / along : 0f;
        // The arc of a body launched at that angle: its peak is a quarter of the flat distance times tan(angle).
        _arcHeight = flat * (float)Math.Tan(angle) / 4f;
        _elapsed = 0f;
        _moving = true;
    }

    private void Update()
    {
        if (!_moving)
        {
            return;
        }
        if (_target != null)
        {
            // The target is tracked every frame. If it is destroyed, the missile lands where it
            // was last seen.
            _lastTargetPosition = _target.transform.position;
        }
        _elapsed += Time.deltaTime;
        // t comes from elapsed time, so the path does not depend on frame rate.
        float t = _duration > 0f ? Mathf.Clamp01(_elapsed / _duration) : 1f;
        Vector3 previous = transform.position;
        Vector3 position = Vector3.Lerp(_start, _lastTargetPosition, t);
        // This bump is 0 at both ends and equals _arcHeight at t 0.5. For example, flat 8 at 45°
        // gives a height of 2 halfway.
        position.y += 4f * _arcHeight * t * (1f - t);
        transform.position = position;
        if (arrowShape == 1 && position != previous)
        {
            // The missile faces along the step it just made.
            transform.LookAt(position + (position - previous));
        }
        if (t >= 1f)
        {
            // Stopping before the callback lets the action start a new move without it being
            // cancelled.
            _moving = false;
            if (action != null)
            {
                action(skillPro, _target, arrowName);
            }
        }
    }
}
