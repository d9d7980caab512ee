/*
 * Plays the boss clip, or skips it when the attacker is missing or dead with its death already
 * played. In the skip case, the attack effect runs directly and the boss end event is fed in by
 * hand, so the count is still released. Summons fade out the dead statue at the cell, sync the
 * role there and hold the count until the summon effect ends.
 */
using DG.Tweening;

public class SkillTemplateTrigger : SkillProcess
{

    public SkillTemplateTrigger()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_BOSS;
    }

    public override void OnPlay()
    {
        if (attackRole == null || (attackRole.isDie && attackRole.isDiePlay))
        {
            OnFrameEventAttackEffect();
            OnFrameEventOther(Constant.ROLE_ANIMATION_BOSS, attack);
        }
        else {
            PlaySkillAction();
        }
    }

    public override void OnFrameEventOther(string eventName, int roleId, System.Object param = null)
    {
        // The once-only guard keeps the simulated event and a real one from both subtracting.
        if (eventName.Equals(Constant.ROLE_ANIMATION_BOSS) && !_skillAnimationOver)
        {
            _skillAnimationOver = true;
            OnFrameEventAttackEnd();
            SetActionCount(-1, eventName + "播放完毕: " + roleId);
        }
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent();
        DelayProcessSkillStrike();
    }

    public override void SetSummonPosition(int roleId, int x, int y){
        // The statue fade takes 1 second. The +1 here is balanced by SummonRoleEffectEnd.
        combatDelegate.DeadRoleStatuWithFadeOut(x, y, 1f);
        combatDelegate.SyncRolePosition(roleId, x, y);
        SetActionCount(1, "召唤小怪" + roleId);
        combatDelegate.ShowSummonRoleOnCombat(roleId, this);
    }

    public override void SummonRoleEffectEnd(int roleId)
    {
        SetActionCount(-1, "召唤角色完毕" + roleId);
    }
}
