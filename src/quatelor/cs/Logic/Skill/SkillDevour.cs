/*
 * Drives a devour skill as a chain of animation frame events. The prepare clip moves the attacker
 * to the target, and arrival plays the end clip. The end clip triggers the deferred knockback, the
 * over clip and the removal of a devoured corpse. A role id recorded through RemoveDieRole before
 * OnPlay switches every clip name to its PROC variant; that role is later hidden and removed. Hurt
 * and strike run on the attack-effect frame, and each taker's on-hurt skills, buffs and traps are
 * applied once and then cleared.
 */
using System;
using System.Collections.Generic;

public class SkillDevour : SkillProcess
{
	/// <summary>
	/// Id of the role to devour. 0 means none, which skips the PROC clip swap, the hiding and the
	/// removal.
	/// </summary>
	private int _removeRole = 0;
	
	/// <summary>
	/// These names are fields rather than constants because UpdateAnimation replaces all five, and
	/// OnFrameEventOther compares incoming event names against whichever set is current.
	/// </summary>
	private string ROLE_ANIMATION_SKILL_PREPARE = Constant.ROLE_ANIMATION_SKILL_PREPARE;
	private string ROLE_ANIMATION_SKILL_START = Constant.ROLE_ANIMATION_SKILL_START;
	private string ROLE_ANIMATION_SKILL = Constant.ROLE_ANIMATION_SKILL;
	private string ROLE_ANIMATION_SKILL_END = Constant.ROLE_ANIMATION_SKILL_END;
	private string ROLE_ANIMATION_SKILL_OVER = Constant.ROLE_ANIMATION_SKILL_OVER;
	
    public SkillDevour()
    {
		this.hitBackDuration = 0.233f;
        this.skillAnimationName = ROLE_ANIMATION_SKILL_PREPARE;
    }

	public override void OnPlay()
	{
		UpdateAnimation();
		this.CoverBlackEffect();
	}
	
	public override void SkillMoveToPointEnd()
	{
		this.combatDelegate.DoPlayRoleAnimation(this.attack, ROLE_ANIMATION_SKILL_END, this);
	}
	
	public override void OnFrameEventOther(string eventName, int roleId, object param = null)
	{	
		if (ROLE_ANIMATION_SKILL_PREPARE.Equals(eventName))
		{
			this.combatDelegate.DoPlayRoleAnimation(this.attack, ROLE_ANIMATION_SKILL_START, this);
			// Moves the attacker to the target's bottom_center_point at twice its rSpeed; arrival
			// comes back through SkillMoveToPointEnd.
			this.combatDelegate.SkillEffectRoleMoveToPoint(this.attack, this.target, "bottom_center_point", this.attackRole.rSpeed*2);
		}
		else if (eventName.Equals(ROLE_ANIMATION_SKILL_END))
		{
			// Knockback runs here, after the end clip, because HitBack below is left empty.
			LastHitBack();
			this.combatDelegate.DoPlayRoleAnimation(this.attack, ROLE_ANIMATION_SKILL_OVER, this);
			this.RemoveDevourRole();
		}
		else if (ROLE_ANIMATION_SKILL_OVER.Equals(eventName))
		{
			this.combatDelegate.DoPlayRoleAnimation(this.attack, Constant.ROLE_ANIMATION_STAND, null);
			// The flag makes the attack end and the -1 on the action count happen once, even if
			// the over event arrives again.
			if (!this._skillAnimationOver)
			{
				_skillAnimationOver = true;
				this.OnFrameEventAttackEnd();
				SetActionCount(-1, eventName + "播放完毕: " + roleId);
			}
		}
	}
	
	private void LastHitBack()
	{
		foreach(SkillEffData effData in this.effectTakers)
		{
			if (effData.forceMove)
			{
				SetActionCount(1, "击退");
				List<ICoord> paths = new List<ICoord>();
				paths.Add(new ICoord(effData.moveToX, effData.moveToY));
				roleHitBackTitle[effData.takerId] = new ICoord(effData.moveToX, effData.moveToY);
				combatDelegate.SkillHitBack(effData.takerId, paths.ToArray(), hitBackDuration, this);
				effData.takerPosition.x = effData.moveToX;
				effData.takerPosition.y = effData.moveToY;
				effData.forceMove = false;
				effData.moveToX = 0;
				effData.moveToY = 0;
			}
		}
	}
	
	/// <summary>
	/// Left empty so the base class starts no knockback at hit time; LastHitBack does it when the
	/// end clip finishes.
	/// </summary>
	public override void HitBack(SkillEffData effData)
	{
	}
	
	public override void OnHitBackEnd(int roleId)
	{
		base.OnHitBackEnd(roleId);
		
		foreach(SkillEffData effData in this.effectTakers)
		{
			// Each trap effect is applied once and its field cleared, so a later hit-back end does
			// not fire it again.
			if (effData.trapOnHurt != null)
			{
				this.TrapOnHurt(effData.trapOnHurt);
				effData.trapOnHurt = null;
			}
		}
	}
	
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.OnSkillHurtEvent(0);
        this.DelayProcessSkillStrike(0);
		this.HideDieRole();
    }
	
	public override void RemoveDieRole(int roleId)
	{
		this._removeRole = roleId;
	}
	
	private void HideDieRole()
	{
		if (this._removeRole != 0)
		{
			this.combatDelegate.SetRoleVisible(this._removeRole, false);
			this.combatDelegate.SetHpApProgressVisible(this._removeRole, HpApProgressState.INVISIBLE);
		}
	}
	
	private void RemoveDevourRole()
	{
		if (this._removeRole != 0)
		{
			this.combatDelegate.RemoveOneDieRole(this._removeRole);
		}
	}
	
	public override void EffectOnHurtEvent(SkillEffData effData)
	{
		if (effData.skillOnHurt != null)
		{
			this.SkillOnHurt(effData.skillOnHurt);
			effData.skillOnHurt = null;
		}
		
		if (effData.buffOnHurt != null && effData.buffOnHurt.Count > 0)
		{
			this.BuffOnHurt(effData.buffOnHurt);
			effData.buffOnHurt.Clear();
		}
	}
	
	/// <summary>
	/// Has effect only if RemoveDieRole ran before OnPlay; a later call leaves the normal clip
	/// names in use.
	/// </summary>
	private void UpdateAnimation()
	{
		if (this._removeRole == 0)
		{
			return;
		}
		
		ROLE_ANIMATION_SKILL_PREPARE = Constant.ROLE_ANIMATION_SKILL_PROC_PREPARE;
		ROLE_ANIMATION_SKILL_START = Constant.ROLE_ANIMATION_SKILL_PROC_START;
		ROLE_ANIMATION_SKILL = Constant.ROLE_ANIMATION_SKILL_PROC;
		ROLE_ANIMATION_SKILL_END = Constant.ROLE_ANIMATION_SKILL_PROC_END;
		ROLE_ANIMATION_SKILL_OVER = Constant.ROLE_ANIMATION_SKILL_PROC_OVER;
		this.skillAnimationName = ROLE_ANIMATION_SKILL_PREPARE;
	}
}
