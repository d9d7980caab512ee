/*
 * Applies the skill with no animation. DoPlaySkillAction fires the hurt and strike events, takes
 * the AP cost, marks the animation over and lowers the pending action count.
 */
using UnityEngine;

public class SkillSelfDestroy : SkillProcess
{
    public SkillSelfDestroy()
    {

    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void DoPlaySkillAction()
    {
        SelfDestroyEffect();
        OnChangeApByCost();
        _skillAnimationOver = true;
        SetActionCount(-1, "技能没有动作");
    }

    public void SelfDestroyEffect()
    {
        OnSkillHurtEvent();
        OnSkillStrikeEvent();
    }
}
