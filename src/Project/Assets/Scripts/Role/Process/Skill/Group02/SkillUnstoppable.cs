/*
 * Darkens the screen, then, if a move path exists, turns the attacker toward the path's last cell
 * and runs the start animation and the movement together; with no path it plays the skill
 * directly. The start animation loops until movement ends, and the end animation returns the role
 * to standing and releases an action slot.
 */
using UnityEngine;

public class SkillUnstoppable : SkillProcess {
	/// <summary>
	/// Set once movement finishes; decides whether a finished start animation should switch to the
	/// loop animation.
	/// </summary>
	bool skillMoveEnd;
	public SkillUnstoppable() : base()
	{
		skillAnimationName = Constant.ROLE_ANIMATION_SKILL_END;
		skillMoveEnd = false;
	}

	public override void OnPlay () 
	{
		CoverBlackEffect();
	}
	public override void CoverBlackEffectEnd()
	{
		if(this.skillPath != null)
		{
			combatDelegate.SetRoleDirection(this.attack, skillPath[skillPath.Count-1]);
			combatDelegate.DoPlayRoleAnimation(this.attack, Constant.ROLE_ANIMATION_SKILL_START, this);
			combatDelegate.SkillEffectRoleMove(this.attack, skillPath, attackRole.rSpeed, this);
		}
		else
		{
			this.PlaySkillAction();
		}
	}
	public override void SkillMoveEnd()
	{
		this.skillMoveEnd = true;
		// Without move-path effects the skill action starts right after moving; with them,
		// finishing the move only releases its action slot.
		if(this.movePathEffects == null)
		{
			this.PlaySkillAction();
		}
		else
		{
			SetActionCount(-1, "Skill Move End");
		}
	}
	public override void OnFrameEventAttackEffect()
	{
		base.OnFrameEventAttackEffect();
		this.CreateAttackSfx(attackRole.attackHurtEffectName);
	}
	public override void OnFrameEventOther(string eventName, int roleId, object param = null)
	{
		if(eventName.Equals(Constant.ROLE_ANIMATION_SKILL_START))
		{
			if(!this.skillMoveEnd)
			{
				//等待技能移动结束
				combatDelegate.DoPlayRoleAnimation(this.attack,Constant.ROLE_ANIMATION_SKILL_LOOP);
			}
		}
		else if(eventName.Equals(Constant.ROLE_ANIMATION_SKILL_END))
		{
			combatDelegate.DoPlayRoleAnimation(this.attack,Constant.ROLE_ANIMATION_STAND);
			this.OnFrameEventAttackEnd();
			this._skillAnimationOver = true;
			this.SetActionCount(-1, eventName + "播放完毕: "+roleId);
		}
	}
}
