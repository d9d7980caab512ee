/*
 * Runs a boar skill with the SKILL_1 animation and a fixed hurt effect. Takers that are knocked
 * back are thrown to their destination tile. HitBack starts the throw and raises the action count.
 * The throw-end event comes in through OnFrameEventOther, which calls OnHitBackEnd to show the
 * HP/AP bar again before the base handling.
 */
using UnityEngine;

/// <summary>
/// 野猪 主动技能
/// </summary>
public class SkillHeadButt : SkillProcess
{
    public SkillHeadButt()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }
    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx("boar_skill_1_hurt", false);
    }

    public override void HitBack(SkillEffData effData)
    {
        // The bar stays hidden for the whole flight.
        combatDelegate.SetHpApProgressVisible(effData.takerId, HpApProgressState.INVISIBLE);
        SetActionCount(1, "击退");
        ICoord position = new ICoord(effData.moveToX, effData.moveToY);
        roleHitBackTitle.Add(effData.takerId, position);
        combatDelegate.RoleThrowOut(effData.takerId, position, 20, 80, this);
        // The taker's position is set to the landing tile and the pending move is cleared, so the
        // same knockback is not replayed.
        effData.takerPosition.x = effData.moveToX;
        effData.takerPosition.y = effData.moveToY;
        effData.forceMove = false;
        effData.moveToX = 0;
        effData.moveToY = 0;
    }

    public override void OnHitBackEnd(int roleId)
    {
        RoleObject role = combatDelegate.GetRoleById(roleId);
        // The bar is shown again only for a role that survived. A dead role keeps it hidden.
        if (role != null && !role.isDie)
        {
            combatDelegate.SetHpApProgressVisible(roleId, HpApProgressState.VISIBLE);
        }
        base.OnHitBackEnd(roleId);
    }
    public override void OnFrameEventOther(string eventName, int roleId, object param = null)
    {
        // Only the throw-end event is handled here. Every other event name is dropped without
        // reaching the base.
        if (eventName.Equals(Constant.ROLE_THROW_OUT_END))
        {
            OnHitBackEnd(roleId);
        }
    }
}
