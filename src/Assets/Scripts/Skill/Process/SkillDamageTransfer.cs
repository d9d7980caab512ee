/*
 * Sends energy to the target and back in two legs. The end of SKILL_1_START switches to the loop
 * and fires the first arrow from caster to target, with arrowBack false. On arrival three effects
 * play on the target. When they end, the second arrow flies from target to caster with arrowBack
 * true. Its arrival plays two effects on the caster and then SKILL_1_END, whose end lowers the
 * action count.
 */
using UnityEngine;

public class SkillDamageTransfer:SkillProcess
{
    /// <summary>
    /// Selects which leg PlayArrowEnd and OnEffectEndEvent handle; it is reset to false at the
    /// start of each cast.
    /// </summary>
    public bool arrowBack;
    public SkillDamageTransfer()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1_START;
    }
    
    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void FrameEventCallBack(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_1_START))
        {
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_1_LOOP);
            OnFrameEventSkillStart();
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_1_END))
        {
            SetActionCount(-1, "SKILL_1_END动作完毕");
        }
        else if (eventName.Equals(Constant.ARROW_MOVE_END))
        {
            PlayArrowEnd();
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_DIE))
        {
            // If the caster dies before its animation is over, one extra decrement covers the
            // unfinished animation.
            if (roleId == attack && !_skillAnimationOver)
            {
                SetActionCount(-1, "角色死亡技能动作未完成: " + roleId);
            }
            SetActionCount(-1, "角色死亡: " + roleId);
        }
    }
    
    public void OnFrameEventSkillStart()
    {
        arrowBack = false;
        combatDelegate.CreateArrow("frankenstein_skill_1_arrow_1", attack, attack, target, 20f, 0f, "skill_1point", "middle_center_point", true, this);
    }


    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        if (arrowBack)
        {
            SetActionCount(1, "能量转移特效02");
            combatDelegate.CreateSkillEffect("frankenstein_skill_1_arrow_2_hurt_attachment_01", attack, this);
            combatDelegate.CreateSkillEffect("frankenstein_skill_1_arrow_2_hurt_attachment_02", attack, this);
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_1_END);
        }
        else
        {
            SetActionCount(1, "能量转移特效01");
            combatDelegate.CreateSkillEffect("frankenstein_skill_1_arrow_1_hurt_attachment_01", target, this);
            combatDelegate.CreateSkillEffect("frankenstein_skill_1_arrow_1_hurt_attachment_02", target, this);
            combatDelegate.CreateSkillEffect("frankenstein_skill_1_arrow_1_hurt_attachment_03", target, this);
        }

    }

	
    /// <summary>
    /// The first effect end with arrowBack false flips the flag and launches the return arrow.
    /// Later effect ends take the arrowBack branch and only decrement.
    /// </summary>
    public override void OnEffectEndEvent(int roleId = 0)
    {
        if (arrowBack)
        {
            SetActionCount(-1, "能量转移特效02完毕");
        }
        else
        {
            SetActionCount(-1, "能量转移特效01完毕");
            arrowBack = true;
            combatDelegate.CreateArrow("frankenstein_skill_1_arrow_2", attack, target, attack, 20f, 0f, "bottom_center_point", "bottom_center_point", true,  this);
        }
    }

}
