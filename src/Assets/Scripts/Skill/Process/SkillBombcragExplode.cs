/*
 * Has no animation of its own. DoPlaySkillAction spends AP, marks the animation finished and
 * lowers the action count. BombcragEffect then fires hurt and strike on the caster and adds one
 * pending action and a hurt effect for every other taker.
 */
using UnityEngine;

public class SkillBombcragExplode : SkillProcess
{
    public SkillBombcragExplode()
    {
        
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void DoPlaySkillAction()
    {
        OnChangeApByCost();
        _skillAnimationOver = true;

        SetActionCount(-1, "技能没有动作");
        BombcragEffect();
    }

    public void BombcragEffect()
    {
        OnSkillHurtEvent(attack);
        OnSkillStrikeEvent(attack);

        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.takerId != attack)
            {
                SetActionCount(1, "添加受击特效");
                CreateAttackSfxByTarget(attackRole.attackHurtEffectName, effData);
            }
        }
    }
}
