/*
 * Charges along skillPath. SKILL_1_START plays facing the last path cell, and its end starts the
 * move and the loop animation. When the move ends without path effects, the base action plays
 * SKILL_1_END. The END event marks the animation over, runs attack-end handling and lowers the
 * action count. With no path it goes straight to the base action.
 */
using UnityEngine;

public class SkillBrutalCharge:SkillProcess
{
    public SkillBrutalCharge()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1_END;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }
    
    public override void SkillMoveEnd()
    {
        if (movePathEffects == null)
        {
            base.DoPlaySkillAction();
        }
        else
        {
            SetActionCount(-1, "Skill Move End");
        }
    }

    public override void DoPlaySkillAction()
    {
        if (skillPath != null)
        {
            // Faces the final path cell, so a non-null skillPath must hold at least one entry.
            combatDelegate.SetRoleDirection(attack, skillPath[skillPath.Count - 1]);
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_1_START, this);
        }
        else
        {
            base.DoPlaySkillAction();
        }
    }
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.attackHurtEffectName, false);
    }

    public override void OnFrameEventOther(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_1_START))
        {
            combatDelegate.SkillEffectRoleMove(attack, skillPath, 0, this);
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_1_LOOP);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_1_END))
        {
            _skillAnimationOver = true;
            OnFrameEventAttackEnd();
            SetActionCount(-1, eventName + "播放完毕: " + roleId);
        }
    }
}
