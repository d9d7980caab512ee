/*
 * Runs the cover effect first. The point frame uses no projectile and calls PlayArrowEnd directly,
 * which plays two hurt attachments, only the second with its flag set to true.
 */
using UnityEngine;

public class SkillDestructiveRay:SkillProcess
{
    public SkillDestructiveRay()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }
	
	public override void OnPlay()
	{
        CoverBlackEffect();
	}

    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        PlayArrowEnd();
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();

        CreateAttackSfx("arcticshaman_skill_hurt_attachment_02", false);
        CreateAttackSfx("arcticshaman_skill_hurt_attachment_01", true);
    }
    
}
