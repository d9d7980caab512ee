/*
 * 	时空涡流
*/
using DG.Tweening;

public class SkillTimeStop : SkillProcess
{

    public SkillTimeStop()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;

    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void DoPlaySkillAction()
    {
        base.DoPlaySkillAction();
        // The effect name comes from the skill mark; mark 2 gives "timemaster_skill_2". It is
        // spawned on the attacker.
        combatDelegate.CreateSkillEffect("timemaster_skill_" + skill.mark, attack, this);
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        // The hurt effect and the strike are both applied on this one frame.
        OnSkillHurtEffect();
        this.OnSkillStrikeEvent();
    }

}
