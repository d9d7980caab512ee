/*
 * 棺材板压身，趁热打铁
*/
using DG.Tweening;

public class SkillSuddenDeath : SkillProcess
{

    /// <summary>
    /// Start and end are used as separate clips. skillAnimationName names the end clip, not the
    /// start.
    /// </summary>
    public SkillSuddenDeath() {
        skillStart = Constant.ROLE_ANIMATION_SKILL_START;
        skillLoop = Constant.ROLE_ANIMATION_SKILL_LOOP;
        skillEnd = Constant.ROLE_ANIMATION_SKILL_END;
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_END;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    /// <summary>
    /// The action starts only after the black cover effect finishes.
    /// </summary>
    public override void CoverBlackEffectEnd()
    {
        this.PlaySkillAction();
    }

    /// <summary>
    /// Replaces the base action: it spends AP, plays the start clip facing as
    /// targetRole.needDirection says, and plays action effect 2.
    /// </summary>
    public override void DoPlaySkillAction()
    {
        OnChangeApByCost();
        combatDelegate.PlaySkillAnimation(attack, target, skillStart, targetRole.needDirection);
        this.OnPlayAttackActionAnimationEffect(2);
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.skillHurtEffectName);
    }

    /// <summary>
    /// Uses the not-miss variant keyed only by the taker's id.
    /// </summary>
    public override void CreateAttackSfxByTarget(string sfxName, SkillEffData effData)
    {
        this.CreateNotMissAttackSfxByTarget(sfxName, effData.takerId);
    }

    /// <summary>
    /// When the effect ends, the attacker is shown again and the end clip is played with this
    /// object as listener, so its end event comes back to OnFrameEventOther.
    /// </summary>
    public override void OnEffectEndEvent(int roleId = 0) {
        base.OnEffectEndEvent(roleId);
        combatDelegate.SetRoleVisible(attack, true);
        combatDelegate.DoPlayRoleAnimation(attack, skillEnd, this);
    }

    public override void OnFrameEventOther(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_START))
        {
            // After the start clip, the attacker and its bars are hidden before the attack effect
            // fires.
            combatDelegate.SetHpApProgressVisible(attack, HpApProgressState.INVISIBLE);
            combatDelegate.SetRoleVisible(attack, false);
            OnFrameEventAttackEffect();
        }
        else if(eventName.Equals(Constant.ROLE_ANIMATION_SKILL_END)){
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_STAND);
            _skillAnimationOver = true;
            OnFrameEventAttackEnd();
            SetActionCount(-1, eventName + "播放完毕: " + roleId);
        }
    }
}
