using System;
using UnityEngine;

/// <summary>
/// Plays a role's or trap's animations by name and tells its owner when one starts, runs and ends.
/// An animation ends when its clip has played through: once for a single animation, at each turn for a looping one.
/// </summary>
public class AnimationController
{
    public Action<Animator, AnimatorStateInfo> onStateEnter;
    public Action<Animator, AnimatorStateInfo> onStateUpdate;
    public Action<Animator, AnimatorStateInfo> onStateExit;
    public Action<Animator, AnimatorStateInfo, string> onRoleStateExit;

    private readonly Animator _animator;
    private string _currentAnimation;
    private int _roleId;
    private int _playedLoops;
    private bool _ended;

    public AnimationController(Animator animator)
    {
        _animator = animator;
    }

    /// <summary>
    /// The name of the animation played last.
    /// </summary>
    public string currentAnimation
    {
        get { return _currentAnimation; }
    }

    /// <summary>
    /// Plays the animation from normalizedTime; negative infinity carries on an animation already playing,
    /// else starts it from the beginning.
    /// </summary>
    public void PlayAnimation(string name, float normalizedTime = float.NegativeInfinity, int roleId = 0)
    {
        if (_animator == null || string.IsNullOrEmpty(name))
        {
            return;
        }
        // The animation carries on only when the name is the same, it has not ended and no time
        // was given. In that case Play gets negative infinity and keeps its current time.
        bool carryOn = name == _currentAnimation && !_ended && float.IsNegativeInfinity(normalizedTime);
        float startTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        _animator.Play(name, 0, carryOn ? normalizedTime : startTime);
        if (carryOn)
        {
            return;
        }
        // These fields reset only for a new start, never for a carry-on.
        _currentAnimation = name;
        _roleId = roleId;
        _ended = false;
        AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
        // This counts the turns already played. A start at 1.5 gives 1, so the end is reported
        // once normalizedTime reaches 2.
        _playedLoops = (int)Math.Floor(startTime);
        if (GameConstant.CombatDebug)
        {
            Log.Debug("AnimationController play", name, _roleId);
        }
        if (onStateEnter != null)
        {
            onStateEnter(_animator, info);
        }
    }

    /// <summary>
    /// Called each physics frame by the owner.
    /// </summary>
    public void Update()
    {
        // An ended single animation stays silent until the next PlayAnimation.
        if (_animator == null || !_animator.enabled || _ended || string.IsNullOrEmpty(_currentAnimation))
        {
            return;
        }
        AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
        // normalizedTime counts whole clip turns, e.g. 2.3 gives 2.
        int loops = (int)Math.Floor(info.normalizedTime);
        if (loops <= _playedLoops)
        {
            if (onStateUpdate != null)
            {
                onStateUpdate(_animator, info);
            }
            return;
        }
        // The name is saved before the callbacks, which may call PlayAnimation and change
        // _currentAnimation.
        string endedAnimation = _currentAnimation;
        _playedLoops = loops;
        // A looping animation stays live and reports an exit at each turn. A single animation
        // reports once.
        _ended = !IsLooping(info, endedAnimation);
        if (onStateExit != null)
        {
            onStateExit(_animator, info);
        }
        if (onRoleStateExit != null)
        {
            onRoleStateExit(_animator, info, endedAnimation);
        }
    }

    // The loop flag is the clip's; the standing, walking and "_loop" animations are made to loop.
    private static bool IsLooping(AnimatorStateInfo info, string name)
    {
        // name is never null here, because Update returns on an empty name.
        return info.loop
            || name == Constant.ROLE_ANIMATION_STAND
            || name == Constant.ROLE_ANIMATION_WALK
            || name.EndsWith("_loop", StringComparison.Ordinal);
    }
}
