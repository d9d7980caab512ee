/*
 * Runs the black cover effect and hides the map once it ends, then on the attack-effect frame adds
 * one to the count and spawns the tetris effect on the target. Each of the effect's first hurt,
 * strike and end events is diverted once, through three flags, and later events go to the base
 * handlers. ClearSkill shows the map again.
 */
using UnityEngine;
using DG.Tweening;

public class SkillTetris : SkillProcess
{

    private bool tetris_hurt_over;
    private bool tetris_strike_over;
    private bool tetris_over;

    public SkillTetris()
    {
        tetris_hurt_over = false;
        tetris_strike_over = false;
        tetris_over = false;
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void CoverBlackEffectEnd()
    {
        base.CoverBlackEffectEnd();
        combatDelegate.SetMapVisible(false);
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.SetActionCount(1, "创建俄罗斯方块特效");
        this.combatDelegate.CreateSkillEffect("goblingamer_skill_hurt", target, this);
    }

    public override void OnEffectHurtEvent(int roleId = 0)
    {
        if (!tetris_hurt_over)
        {
            tetris_hurt_over = true;
            // The first hurt event only creates the skill hurt effect instead of running the base
            // hurt.
            this.CreateAttackSfx(attackRole.skillHurtEffectName);
        }
        else {
            base.OnEffectHurtEvent(roleId);
        }
    }

    public override void OnEffectStrikeEvent(int roleId = 0)
    {
        // The first strike event is swallowed.
        if (!tetris_strike_over)
        {
            tetris_strike_over = true;
            return;
        }
        base.OnEffectStrikeEvent(roleId);
    }

    public override void OnEffectEndEvent(int roleId = 0)
    {
        // The first end event releases the +1 taken in OnFrameEventAttackEffect.
        if (!tetris_over)
        {
            tetris_over = true;
            SetActionCount(-1, "俄罗斯方块特效特效播放完毕");
        }
        else {
            base.OnEffectEndEvent(roleId);
        }
    }

    /// <summary>
    /// Does not call the base ClearSkill.
    /// </summary>
    public override void ClearSkill()
    {
        this.combatDelegate.SetMapVisible(true);
    }
}
