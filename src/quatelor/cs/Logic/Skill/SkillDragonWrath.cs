/*
 * On the attack-effect frame, puts two attachment effects on the target. It also puts a hurt
 * effect on each other taker still standing on its recorded cell, leaving out the attacker and
 * summons. Summoned takers are bound to this skill, play the summon clip and become visible a
 * frame later. When such a role starts moving, it is placed on the target role's cell and moved in
 * one step to its summon cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillDragonWrath : SkillProcess
{
    public SkillDragonWrath()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.combatDelegate.CreateSkillEffect("firedragon_skill_attachment_04", target, this);
        this.combatDelegate.CreateSkillEffect("firedragon_skill_attachment_05", target, this);
        for (int index = 0; index < this.effectTakers.Count; index++)
        {
            SkillEffData effData = this.effectTakers[index];
            // Takers being summoned are skipped here; SkillSyncSummonPosition and RoleMoveStart
            // handle them.
            if (effData.takerId != attack && !effData.isSummonOn)
            {
                RoleObject targetRole = this.combatDelegate.GetRoleById(effData.takerId);
                // A taker whose role is gone or no longer on takerPosition gets no hurt effect and
                // opens no action.
                bool isInPoint = targetRole != null
                    && targetRole.roleData.x == effData.takerPosition.x
                    && targetRole.roleData.y == effData.takerPosition.y;
                if (isInPoint)
                {
                    SetActionCount(1, "角色创建打击特效--> :" + effData.takerId);
                    CreateAttackSfxByTarget("firedragon_skill_hurt", effData);
                }
            }
        }
    }

    public override void SkillSyncSummonPosition()
    {
        foreach (SkillEffData effData in this.effectTakers)
        {
            if (effData.isSummonOn)
            {
				SetActionCount(1, "召唤物");
				// Registers this skill as the summoned role's base skill before its summon clip
				// plays.
				this.combatDelegate.SetRoleBaseSkill(effData.takerId, this);
				this.combatDelegate.DoPlayRoleAnimation(effData.takerId, Constant.ROLE_ANIMATION_SUMMON, null);
				System.Action action = delegate(){
					this.combatDelegate.SetRoleVisible(effData.takerId, true);
				};
				// Visibility is set on the next frame, after the summon clip has been started.
				superTween.SuperTween.Instance.NextFrameCall(action);
            }
        }
    }

    public override void RoleMoveStart(int roleId, object param = null)
    {
		// param carries the move speed; travel time is distance over speed, so a distance of 4 at
		// speed 2 gives 2.
		float speed = Convert.ToSingle(param);
        foreach (SkillEffData effData in this.effectTakers)
        {
			if (effData.isSummonOn && roleId == effData.takerId)
			{
				combatDelegate.SetTemplatePosition(effData.takerId, targetRole.roleData.x, targetRole.roleData.y);
				ICoord currentPosition = new ICoord(targetRole.roleData.x, targetRole.roleData.y);
				ICoord movePosition = new ICoord(effData.summonToX, effData.summonToY);
				List<ICoord> path = new List<ICoord>();
				path.Add(new ICoord(effData.summonToX, effData.summonToY));
				float moveTime = ICoord.Distance(currentPosition, movePosition)/speed;
				this.combatDelegate.SkillEffectRoleMove(effData.takerId, path, moveTime, this);
				// Clearing the flag and the summon cell means a second move start for the same
				// role is ignored.
				effData.isSummonOn = false;
				effData.summonToX = 0;
				effData.summonToY = 0;
			}
        }
    }
}
