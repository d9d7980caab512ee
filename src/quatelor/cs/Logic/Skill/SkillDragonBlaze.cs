/*
 * Plays the attack clip, then sends a two-frame fire effect along the skill's target path. Each
 * hex cell it passes hurts and strikes any role standing there and applies that role's pending
 * buffs. The last cell closes the action that was opened when the effect started.
 */
using System.Collections.Generic;

public class SkillDragonBlaze : SkillProcess
{
    public float sumDelay = 0f;
    public float effectTimeDelay = 0.1f;

    public SkillDragonBlaze()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }
	
	public override void OnPlay()
	{
		this.PlaySkillAction();
	}
	
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        SetActionCount(1, "添加冲击波特效");
        List<string> frames = new List<string>();
        frames.Add("firedragon_attack_hurt_01");
        frames.Add("firedragon_attack_hurt_02");
        // 0.1f is the timing argument for the path move; each cell passed calls EffectPassHexCell
        // back on this object.
        combatDelegate.SkillEffectMoveByPath(attack, frames, skillData.targetPath, 0.1f, this);
    }

    public override void EffectPassHexCell(int x, int y, bool isEnd)
    {
        RoleObject targetRole = combatDelegate.GetRoleByICoord(x, y);
        if (targetRole != null)
        {
            OnSkillHurtEffect(targetRole.roleData.id);
            OnSkillStrikeEvent(targetRole.roleData.id);
            List<Dictionary<string, bool>> ss;
            skillBuffs.TryGetValue(targetRole.roleData.id, out ss);
            if (ss != null)
            {
                foreach (var item in ss)
                {
                    // Removing the role's entry means a later pass over the same role finds no
                    // buffs to apply again.
                    skillBuffs.Remove(targetRole.roleData.id);
					Log.Debug("==================================添加buff", targetRole.roleData.id);
                    combatDelegate.ChangeBuffByData(targetRole.roleData.id,item);
                }
            }
        }

        if (isEnd)
            EffectScheduleMoveEnd();
    }

    /// <summary>
    /// Empty so the base attack-end handling does not run; this skill's open action is closed in
    /// EffectScheduleMoveEnd.
    /// </summary>
    public override void OnFrameEventAttackEnd()
    {
        
    }

    public override void EffectScheduleMoveEnd()
    {
        SetActionCount(-1, "冲击波特效结束");
    }
}
