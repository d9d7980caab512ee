/// <summary>
/// The events of the effects a role or trap plays for a skill.
/// </summary>
public interface IEffectEvent
{
    /// <summary>
    /// skillPro is the skill process that the effect belongs to.
    /// </summary>
    void EffectHurt(BaseProcess skillPro);

    void EffectStrike(BaseProcess skillPro);

    void EffectEnd(BaseProcess skillPro);

    void WaitOrDenfenseEffectEnd();

    void RoleSkillMoveEnd(object paramObj);
}
