/// <summary>
/// The frame events of a role's or trap's animation clips (forwarded by ModelEventCollect from the model).
/// </summary>
public interface IAnimationEvent
{
    /// <summary>
    /// These names mirror ModelEventCollect's methods, which the clips' events call by name.
    /// </summary>
    void attack_hurt();

    void attack_strike();

    void attack_effect();

    void point(string param);

    void move_start(float param);

    void move_end();
}
