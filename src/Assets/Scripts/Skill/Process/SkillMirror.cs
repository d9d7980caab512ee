/*
 * Darkens the screen before the SKILL animation. Its attack-effect frame only runs the base
 * handling and adds no effect of its own.
 */
using UnityEngine;

/// <summary>
/// 镜像
/// </summary>
public class SkillMirror : SkillProcess
{
    public SkillMirror()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
    }



}
