using UnityEngine;

/// <summary>
/// Receives the animator's state changes (from AnimationController).
/// </summary>
public interface IStateMachineBehaviour
{
    /// <summary>
    /// These signatures match AnimationController's enter, update and exit delegates.
    /// </summary>
    void OnStateEnter(Animator animator, AnimatorStateInfo info);

    void OnStateUpdate(Animator animator, AnimatorStateInfo info);

    void OnStateExit(Animator animator, AnimatorStateInfo info);
}
