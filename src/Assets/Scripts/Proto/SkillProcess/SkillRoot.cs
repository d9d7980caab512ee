/// <summary>
/// Plays the first skill animation; all other handling is inherited from SkillProcess.
/// </summary>
public class SkillRoot : SkillProcess
{
    public SkillRoot()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }
}
