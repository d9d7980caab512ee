/*
 * Plays a form-change animation that swaps the models of affected roles. Before it starts, every
 * buff on the attacker is removed and its HP/AP bar is hidden. The first form-change event
 * transforms each taker with a nonzero transFormId and lowers the pending action count. A later
 * form-change-end event resets that role's action serial head and lowers the count again.
 */
using UnityEngine;

public class SkillResurgence : SkillProcess
{
    public SkillResurgence()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_FORM_CHANGE;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void DoPlaySkillAction()
    {
        combatDelegate.RemoveAllBuff(attack);
        combatDelegate.SetHpApProgressVisible(attack, HpApProgressState.INVISIBLE);
        base.DoPlaySkillAction();
    }

    public override void FrameEventCallBack(string eventName, int roleId, object param = null)
    {
        
        if (eventName.Equals(Constant.ROLE_ANIMATION_FORM_CHANGE))
        {
            // Guards against a repeated form-change event transforming twice or lowering the count
            // twice.
            if (!_skillAnimationOver)
            {
                _skillAnimationOver = true;
                OnFrameEventAttackEnd();
                SetActionCount(-1, eventName + "播放完毕: " + roleId);
            }
            return;
        }

        if (eventName == Constant.ROLE_SKILL_FORMCHANGE_END)
        {
            combatDelegate.ResetActionSerialHead(roleId);
            SetActionCount(-1, "Transform model end");
            return;
        }
    }

    public override void OnFrameEventAttackEnd()
    {
        /* 更换角色模型 */
        foreach (SkillEffData data in effectTakers)
        {
            if (data.transFormId != 0)
            {
                combatDelegate.TransformRoleModel(data.takerId);
                // Zeroed so a taker is transformed only once, even if this runs again.
                data.transFormId = 0;
            }
        }
    }
}
