/*
 * Self-destruct: the caster plays its DIE animation as the skill. DoPlaySkillAction clears the
 * caster's buffs and starts a coroutine on APIGame that runs the attack-effect step, hurt plus
 * strike, half a second later. It then plays the base action and marks the caster as playing its
 * death. The caster's DIE event ends the skill animation once, and each DIE event lowers the
 * action count once more.
 */
using UnityEngine;
using System.Collections;

public class SkillDestroy:SkillProcess
{
    public SkillDestroy()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_DIE;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }
    public override void DoPlaySkillAction()
    {
        combatDelegate.RemoveAllBuff(attack);
        // The 0.5 second timer starts before the base action runs.
        APIGame.Instance().StartCoroutine(DelayEffect());
        base.DoPlaySkillAction();
        attackRole.isDiePlay = true;
    }

    private IEnumerator DelayEffect()
    {
        yield return new WaitForSeconds(0.5f);
        OnFrameEventAttackEffect();
    }
    
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent();
        OnSkillStrikeEvent();
    }
    
    public override void FrameEventCallBack(string eventName, int roleId ,object param = null)
    {
        if (eventName.Equals(Constant.ROLE_ANIMATION_DIE))
        {
            if (roleId == attack && !_skillAnimationOver)
            {
                _skillAnimationOver = true;
                SetActionCount(-1, "自身爆炸播放完毕:" + roleId);
            }
            SetActionCount(-1, "角色死亡:" + roleId);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SUMMON))
        {
            OnFrameSummonEnd(roleId);
        }
    }
    public void CreateAttackEffect(string sfxName, bool playHurt = false)
    {
        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.skillTaker || effData.takerId == target)
            {
                RoleObject role = combatDelegate.GetRoleById(effData.takerId);

                // An effect is shown only for takers still found at their recorded cell, and never
                // for the caster.
                bool visible = role != null && role.roleData.x == effData.takerPosition.x && role.roleData.y == effData.takerPosition.y && effData.takerId != attack;
                if (visible)
                {
                    CreateAttackSfxByTarget(sfxName, effData);
                }
            }
        }
    }
}
