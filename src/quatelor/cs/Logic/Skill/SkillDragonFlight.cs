/*
 * Throws the attacker at its target, using flags to split the frame and clip events into phases.
 * The first attack-effect frame launches the throw instead of the base effect. The throw's end
 * event triggers the hurt effect, the deferred knockbacks and the end clip. The end clip's event
 * returns the attacker to standing and closes the action once. Until the flight ends, the start
 * clip's event switches to the loop clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillDragonFlight : SkillProcess
{
	/// <summary>
	/// True only until the first attack-effect frame; that frame launches the flight and later
	/// frames go to the base handler.
	/// </summary>
	private bool do_skill_start = false;
	/// <summary>
	/// Set when the throw lands, so a late start-clip event does not start the loop clip again.
	/// </summary>
	private bool do_skill_end = false;
	
	private string ROLE_ANIMATION_SKILL_START = Constant.ROLE_ANIMATION_SKILL_START;
	private string ROLE_ANIMATION_SKILL_LOOP = Constant.ROLE_ANIMATION_SKILL_LOOP;
	private string ROLE_ANIMATION_SKILL_END = Constant.ROLE_ANIMATION_SKILL_END;
	
    public SkillDragonFlight()
    {
		this.do_skill_end = false;
		this.do_skill_start = true;
		this.hitBackDuration = 0.233f;
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL_START;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

	private void DragonFlight()
	{
		foreach(SkillEffData effData in this.effectTakers)
		{
			// Only the entry whose taker is the main target is used; the loop stops at the first
			// match.
			if (effData.takerId == this.target)
			{
				this.roleHitBackTitle.Add(effData.takerId, effData.takerPosition);
				// The attacker flies to the target's recorded cell at twice its rSpeed, and the
				// landing arrives as the ROLE_THROW_OUT_END event.
				this.combatDelegate.RoleThrowOut(this.attack, effData.takerPosition, this.attackRole.rSpeed*2, 30, this);
				return;
			}
		}
	}
	
	public void DragonFlightEnd()
	{
		do_skill_end = true;
        this.CreateAttackSfx(attackRole.skillHurtEffectName);
		this.LastHitBack();
		this.combatDelegate.DoPlayRoleAnimation(this.attack, ROLE_ANIMATION_SKILL_END, this);
	}
	
	public override void OnFrameEventOther(string eventName, int roleId, object param = null)
	{
		if (ROLE_ANIMATION_SKILL_START.Equals(eventName))
		{
			if (!do_skill_end)
			{
					this.combatDelegate.DoPlayRoleAnimation(this.attack, ROLE_ANIMATION_SKILL_LOOP, this);
			}
		}
		else if (eventName.Equals(ROLE_ANIMATION_SKILL_END))
		{
			this.combatDelegate.DoPlayRoleAnimation(this.attack, Constant.ROLE_ANIMATION_STAND, null);
			if (!this._skillAnimationOver)
			{
				_skillAnimationOver = true;
				this.OnFrameEventAttackEnd();
				SetActionCount(-1, eventName + "播放完毕: " + roleId);
			}
		}
		else if (eventName.Equals(Constant.ROLE_THROW_OUT_END))
		{
			DragonFlightEnd();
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
	/// Empty so no knockback starts at hit time; LastHitBack moves the forced takers after the
	/// landing.
	/// </summary>
	public override void HitBack(SkillEffData effData)
	{
	}
	
	public override void OnFrameEventAttackEffect()
	{
		if (do_skill_start)
		{
			do_skill_start = false;
			DragonFlight();
		}
		else
		{
			base.OnFrameEventAttackEffect();
		}
	}
}
