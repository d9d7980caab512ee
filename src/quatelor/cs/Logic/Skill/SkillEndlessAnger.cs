/*
 * Plays the SKILL_1 clip through PlaySkillAction and fires hurt and strike with role id 0 on the
 * attack-effect frame.
 */
using UnityEngine;

public class SkillEndlessAnger : SkillProcess
{
    public SkillEndlessAnger()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }
	
	public override void OnPlay()
	{
		this.PlaySkillAction();
	}

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.OnSkillHurtEvent(0);
        this.DelayProcessSkillStrike(0);
    }
}
