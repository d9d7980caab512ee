
/// <summary>
/// Starts with the black cover effect, then fires one arrow effect from the attacker to each skill
/// taker other than itself, opening one action per arrow. When an arrow ends, the
/// frankenstein_skill_arrow_effect is spawned and one action is closed, so the count returns to
/// where it was once every arrow has ended.
/// </summary>
public class SkillEnergeShield : SkillProcess
{
    public SkillEnergeShield()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        foreach (SkillEffData effData in this.effectTakers)
        {
            if (effData.takerId != attack && effData.skillTaker)
            {
                SetActionCount(1, "弓箭类运行");
                combatDelegate.CreateArrow(
                    "frankenstein_skill_arrow",
                    attack,
                    attack, effData.takerId,
                    40f, 0f,
                    "bottom_center_point",
                    "bottom_center_point",
                    true, this);
            }
        }
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        this.CreateAttackSfx("frankenstein_skill_arrow_effect");
        SetActionCount(-1, "弓箭运行完毕");
    }
}
