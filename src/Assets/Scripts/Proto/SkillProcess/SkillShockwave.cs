/*
 * After the black-screen cover, the attack-effect frame raises the pending action count. It then
 * sends "centaur_skill_effect" along skillData.targetPath at 0.1, with this skill as callback. At
 * each hex cell the effect passes through, a role found there gets the hurt effect, the strike
 * event and any buff changes queued for it in skillBuffs. The last cell lowers the count again,
 * which is why OnFrameEventAttackEnd is left empty.
 */
using System.Collections.Generic;

public class SkillShockwave : SkillProcess
{
    public SkillShockwave()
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
        SetActionCount(1, "添加冲击波特效");
        List<string> effects = new List<string>();
        effects.Add("centaur_skill_effect");
        combatDelegate.SkillEffectMoveByPath(attack, effects, skillData.targetPath, 0.1f, this);
    }

    public override void EffectPassHexCell(int x, int y, bool isEnd)
    {
        RoleObject roleObject = combatDelegate.GetRoleByICoord(x, y);
        if (roleObject != null)
        {
            OnSkillHurtEffect(roleObject.roleData.id);
            OnSkillStrikeEvent(roleObject.roleData.id);
            List<Dictionary<string, bool>> result;
            skillBuffs.TryGetValue(roleObject.roleData.id, out result);
            if(result != null)
            {
                foreach (Dictionary<string, bool> statusResult in result)
                {
                    // Removing the role's entry means its queued buffs are applied only on the
                    // first cell where it is found.
                    skillBuffs.Remove(roleObject.roleData.id);
                    Log.Debug("==================================添加buff", roleObject.roleData.id);
                    combatDelegate.ChangeBuffByData(roleObject.roleData.id, statusResult);
                }
            }
        }

        if (isEnd)
        {
            EffectScheduleMoveEnd();
        }
    }

    public override void OnFrameEventAttackEnd()
    {
        /* 在动作到EffectEnd节点前，角色身上的所有buff都已经改变 */
    }

    public override void EffectScheduleMoveEnd()
    {
        SetActionCount(-1, "冲击波特效结束");
    }
}
