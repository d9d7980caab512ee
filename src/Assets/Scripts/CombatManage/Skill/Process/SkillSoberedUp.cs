/// <summary>
/// Hides the attacker's HP/AP bars, runs the black cover effect, and on attack end transforms each
/// taker that has a pending transform id. The form-change end event then resets that role's action
/// serial head and subtracts one from the action count.
/// </summary>
public class SkillSoberedUp : SkillProcess
{

    public SkillSoberedUp()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        combatDelegate.SetHpApProgressVisible(attack, HpApProgressState.INVISIBLE);
        this.CoverBlackEffect();
    }

    public override void OnFrameEventAttackEnd()
    {
        for (int i = 0; i < effectTakers.Count; i++)
        {
            SkillEffData effData = effectTakers[i];
            // Resetting the id to zero keeps a second attack-end call from transforming the same
            // role again.
            if (effData.transFormId != 0)
            {
                combatDelegate.TransformRoleModel(effData.takerId);
                effData.transFormId = 0;
            }
        }
    }

    public override void OnFrameEventOther(string eventName, int roleId, object param = null)
    {
        if (eventName == Constant.ROLE_SKILL_FORMCHANGE_END)
        {
            combatDelegate.ResetActionSerialHead(roleId);
            SetActionCount(-1, "Transform model end");
        }
    }
}
