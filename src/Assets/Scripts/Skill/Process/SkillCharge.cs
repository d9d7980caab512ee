/*
 * Runs the cover effect, then faces the end of skillPath and plays the start animation. Its end
 * switches to the loop and moves the caster along the path, passing 10 to SkillEffectRoleMove.
 * When the move ends without path effects, the END skill animation plays. Its end returns the
 * caster to stand, marks the animation over, runs attack-end handling and lowers the action count.
 * With no path the skill action plays directly.
 */
using UnityEngine;

public class SkillCharge:SkillProcess
{
    public SkillCharge()
    {
        skillStart = Constant.ROLE_ANIMATION_SKILL_START;
        skillLoop = Constant.ROLE_ANIMATION_SKILL_LOOP;
        skillEnd = Constant.ROLE_ANIMATION_SKILL_END;
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_END;
        hitBackDuration = 0.05f;
    }

    public override void OnPlay()
    {
        CoverBlackEffect();
    }

    public override void CoverBlackEffectEnd()
    {
        if (skillPath != null)
        {
            combatDelegate.SetRoleDirection(attack, skillPath[skillPath.Count - 1]);
            combatDelegate.DoPlayRoleAnimation(attack, skillStart, this);
        }
        else
        {
            PlaySkillAction();
        }
    }
    
    public override void SkillMoveEnd()
    {
        if (movePathEffects == null)
        {
            PlaySkillAction();
        }
        else
        {
            // When path effects are present, only the action count is lowered and END is not
            // played here.
            SetActionCount(-1, "Skill Move End");
        }
    }
    
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);
    }
    
    public override void OnFrameEventOther(string eventName, int roleId,object param = null)
    {
        if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_START))
        {
            combatDelegate.DoPlayRoleAnimation(attack, skillLoop);
            combatDelegate.SkillEffectRoleMove(attack, skillPath,10,this);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_END))
        {
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_STAND);
            _skillAnimationOver = true;
            OnFrameEventAttackEnd ();
            SetActionCount(-1, eventName + "播放完毕: " + roleId);
        }
    }
}
