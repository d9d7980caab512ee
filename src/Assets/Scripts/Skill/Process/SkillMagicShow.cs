/// <summary>
///魔法秀法师主动技能
/// </summary>
public class SkillMagicShow : SkillProcess
{
    public SkillMagicShow()
    {
        skillStart = Constant.ROLE_ANIMATION_SKILL_START;
        skillLoop = Constant.ROLE_ANIMATION_SKILL_LOOP;
        skillEnd = Constant.ROLE_ANIMATION_SKILL_END;
        // PlaySkillAction uses this name when no path is walked, so the role still plays the end
        // animation that closes the skill.
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_END;
    }

    public override void OnPlay()
    {
        base.OnPlay();
        CoverBlackEffect();
    }

    public override void CoverBlackEffectEnd()
    {
        // With a skillPath, the attacker turns toward its last tile and plays skillStart. This
        // needs a non-empty path. Without one, the role and its bar are shown and the action plays
        // directly.
        if (skillPath != null)
        {
            combatDelegate.SetRoleDirection(attack, skillPath[skillPath.Count-1]);
            combatDelegate.DoPlayRoleAnimation(attack, skillStart, this);
            return;
        }
        combatDelegate.SetHpApProgressVisible(attack, HpApProgressState.VISIBLE);
        combatDelegate.SetRoleVisible(attack, true);
        PlaySkillAction();
    }

    public override void OnAttackStrikeEvent(int roleId = 0)
    {
        // Overridden so a strike only applies buff changes.
        SkillBuffChanges();
    }

       /// <summary>
     /// 技能移动结束
     /// </summary>
    public override void SkillMoveEnd()
    {
        // The role and its bar, hidden when the move began, are shown again.
        combatDelegate.SetHpApProgressVisible(attack, HpApProgressState.VISIBLE);
        combatDelegate.SetRoleVisible(attack, true);
        // Without path effects, the SKILL_END action plays and closes the skill later. With them,
        // only the action count is lowered.
        if (movePathEffects == null)
        {
            PlaySkillAction();
        }
        else
        {
            SetActionCount(-1, "Skill Move End");
        }
    }
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);
    }
    public override void OnFrameEventOther(string eventName, int roleId, object param = null)
    {

        if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_START))
        {
            // The attacker is hidden and loops while combatDelegate walks it along skillPath at
            // 10f, which ends in SkillMoveEnd.
            combatDelegate.SetHpApProgressVisible(attack, HpApProgressState.INVISIBLE);
            combatDelegate.SetRoleVisible(attack, false);
            combatDelegate.DoPlayRoleAnimation(attack, skillLoop, null);
            combatDelegate.SkillEffectRoleMove(attack, skillPath, 10f, this);   
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_END))
        {
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_STAND, null);
            // Unlike the guarded skills, this closes the skill on every SKILL_END event.
            _skillAnimationOver = true;
            OnFrameEventAttackEnd();
            SetActionCount(-1, eventName + "播放完毕: " + roleId);
        }
    }

}
