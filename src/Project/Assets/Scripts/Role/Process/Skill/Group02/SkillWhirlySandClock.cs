/*
 * Fires a projectile along a path and, as it enters each cell, spawns the hurt effect on any taker
 * still found standing there. Knocked-back takers fade out, are moved to their new cell after half
 * a second, then fade back in when the knockback ends, with the base end handling delayed another
 * half second. The projectile, each hit effect and each knockback hold their own action slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillWhirlySandClock : SkillProcess {
	
	public SkillWhirlySandClock() : base() 
	{
		//弓箭攻击技能
		skillAnimationName = Constant.ROLE_ANIMATION_ATTACK_1;
	}
	
	public override void OnPlay () 
	{
		PlaySkillAction();
	}
	
	public override void OnFrameEventAttackEffect()
	{
		base.OnFrameEventAttackEffect ();
		SetActionCount(1, "弓箭运行完毕");
		CreateArrow(attackRole.arrowName,attackRole.arrowSpeed,"attackpoint",0.5f);
	}
	public override void ArrowMovePathChange(ICoord iCoord)
	{
		Log.Debug("ArrowMovePathChange----->: " + iCoord.x, iCoord.y);
		foreach(SkillEffData effData in this.effectTakers)
		{
			RoleObject _target = this.combatDelegate.GetRoleById(effData.takerId);
			// Takers are matched by stored position and skipped once in hurt processing; each
			// match adds one to the action count.
			if(_target != null && iCoord.x == effData.takerPosition.x && iCoord.y == effData.takerPosition.y && !effData.isHurtProcess)
			{
				SetActionCount(1, "添加特效");
				CreateAttackSfxByTarget(attackRole.arrowHurtEffectName,effData);
			}
		}
	}
	public override void PlayArrowEnd()
	{
		SetActionCount(-1, "弓箭运行完毕");
	}
	public override void HitBack(SkillEffData effData)
	{
		SetActionCount(1, "击退");
		this.CreateNotMissAttackSfxByTarget("timemaster_attack_effect_attachment_01",effData.takerId);
		this.combatDelegate.SetHpApProgressVisible(effData.takerId, HpApProgressState.INVISIBLE);
		this.combatDelegate.SetRoleFadeInOut(effData.takerId,false,0.5f);
		// The move waits 0.5 seconds, matching the fade-out length; the stored position then takes
		// the destination and the move fields reset to 0, so later cell checks use the new cell.
		Utils.SetTimeout(delegate{
			List<ICoord> iCoords = new List<ICoord>();
			iCoords.Add(new ICoord(effData.moveToX, effData.moveToY));
			this.roleHitBackTitle[effData.takerId] = new ICoord(effData.moveToX, effData.moveToY);
			this.combatDelegate.SkillHitBack(effData.takerId, iCoords.ToArray(), hitBackDuration, this);
			effData.takerPosition.x = effData.moveToX;
			effData.takerPosition.y = effData.moveToY;
			effData.forceMove = false;
			effData.moveToX = 0;
			effData.moveToY = 0;
		},0.5f);
	}
	public override void OnHitBackEnd(int roleId)
	{
		CreateNotMissAttackSfxByTarget("timemaster_attack_effect_attachment_02",roleId);
		this.combatDelegate.SetRoleVisible(roleId,true);
		this.combatDelegate.SetRoleFadeInOut(roleId,true,0.5f);
		// Base end handling runs after the 0.5 second fade-in, so the role is fully shown first.
		Utils.SetTimeout(delegate {
			base.OnHitBackEnd(roleId);
		},0.5f);
	}
}
