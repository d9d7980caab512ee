/*
 * Moves a fleeing target when its move-start event arrives. RoleMoveStart forwards its param as a
 * speed to OnEscapeEvent, and RoleMoveEnd does nothing. Each forced-move taker that is the main
 * target walks a one-tile path over a time set by distance and speed. When the move ends, hurt
 * runs for id 0. The action count starts at 1.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// 逃命之道
/// </summary>
public class SkillMasterOfEscape : SkillProcess
{
    public SkillMasterOfEscape()
    {
        actionCount = 1;
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }
    /// <summary>
    /// 角色移动开始
    /// </summary>
    /// <param name="roleId">角色标识</param>
    /// <param name="param"></param>
    public override void RoleMoveStart(int roleId, object param = null)
    {
        OnEscapeEvent(param);
    }
    public override void RoleMoveEnd() { }
    /// <summary>
    /// 逃命之道
    /// </summary>
    public override void OnEscapeEvent(object param = null)
    {
        float speed = 0.33f;
        // Without a param the default speed 0.33 is used. Any param is read as a float speed.
        if (param != null)
        {
            speed = Convert.ToSingle(param);
        }
        foreach (SkillEffData eff in effectTakers)
        {
            if (eff.forceMove && eff.takerId == target)
            {
                List<ICoord> position = new List<ICoord>();
                position.Add(new ICoord(eff.moveToX, eff.moveToY));
                Log.Debug("<color=orange>OnEscapeEvent" + eff.moveToX + "," + eff.moveToY + "</color>");
                ICoord attackCoord = new ICoord(attackRole.roleData.x, attackRole.roleData.y);
                ICoord IcoordTarget = new ICoord(eff.moveToX, eff.moveToY);
                // The distance is measured from the attacker's tile, not from the taker's own
                // tile.
                float distance = ICoord.Distance(attackCoord, IcoordTarget);
                // For example, a distance of 2 at speed 0.33 gives a duration of about 6.06.
                float duration = distance / speed;//距离除以速度

                combatDelegate.SkillEffectRoleMove(eff.takerId, position, duration, this);
                // The pending move is cleared so a repeated start event does not move the taker
                // again.
                eff.forceMove = false;
                eff.moveToX = 0;
                eff.moveToY = 0;
            }
        }
    }

    public override void SkillMoveEnd()
    {
        OnSkillHurtEvent(0);
    }

}
