using UnityEngine;

/// <summary>
/// Sits on a role's or trap's model, beside its Animator, and hands the animation clips' frame events on to
/// the role or trap.
/// </summary>
public class ModelEventCollect : MonoBehaviour
{
    /// <summary>
    /// This stays null until the role or trap sets it. Events arriving before then are dropped.
    /// </summary>
    public IAnimationEvent eventReceiver;

    /// <summary>
    /// Clip events call these methods by name, so the names and parameter types must match the
    /// events in the clips.
    /// </summary>
    public void attack_hurt()
    {
        if (eventReceiver != null)
        {
            eventReceiver.attack_hurt();
        }
    }

    public void attack_strike()
    {
        if (eventReceiver != null)
        {
            eventReceiver.attack_strike();
        }
    }

    public void attack_effect()
    {
        if (eventReceiver != null)
        {
            eventReceiver.attack_effect();
        }
    }

    public void point(string param)
    {
        if (eventReceiver != null)
        {
            eventReceiver.point(param);
        }
    }

    public void move_start(float param)
    {
        if (eventReceiver != null)
        {
            eventReceiver.move_start(param);
        }
    }

    public void move_end()
    {
        if (eventReceiver != null)
        {
            eventReceiver.move_end();
        }
    }
}
