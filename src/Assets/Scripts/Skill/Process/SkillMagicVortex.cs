/// <summary>
///魔法漩涡法师主动技能
/// </summary>
public class SkillMagicVortex : SkillProcess
{
    public SkillMagicVortex()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();

        // A single raise covers all branch arrows. For example, three skill takers give three
        // arrows but one count.
        SetActionCount(1, "弓箭运行");
        foreach (SkillEffData eff in effectTakers)
        {
            if (eff.skillTaker)   //技能接收者  发射分支弓箭
            {
                // Arrows fly from each taker back to the attacker.
                CreateArrow(attackRole.arrowName, attackRole.arrowType, attackRole.arrowSpeed, attackRole.arrowAngle,
                            eff.takerId, attack, "middle_center_point","middle_center_point", attackRole.arrowIsEffect);
            }
        }
    }
    /// <summary>
    /// Set by the first arrow to arrive. Only that arrival spawns the hurt effect on the attacker,
    /// runs hurt and strike for id 0, and lowers the count. Later arrivals only run the base
    /// handling.
    /// </summary>
    private bool _isArrowBack;
    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        if (!_isArrowBack)
        {
            _isArrowBack = true;
            CreateNotMissAttackSfxByTarget(attackRole.arrowHurtEffectName, attack);
            OnSkillHurtEvent(0);
            OnSkillStrikeEvent(0);
            SetActionCount(-1, "弓箭运行完毕");
        }
    }
}
