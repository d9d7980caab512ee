/*
 * Runs a SKILL_1 start, loop and end chain. DoPlaySkillAction also syncs summon positions and
 * applies buff changes after the base. When the start animation ends, pending pushes run in
 * LastHitBack and the loop plays. The end animation is started only from OnHitBackEnd, so the loop
 * continues until a push finishes. When it ends, the role stands and the skill closes once.
 */
using System.Collections.Generic;

/// <summary>
/// 套娃大法
/// </summary>
public class SkillMatryoshkaTrick : SkillProcess
{
    private bool bitBackEnd;

    public SkillMatryoshkaTrick()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1_START;
        bitBackEnd = false;
        hitBackDuration = 0.2f;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void DoPlaySkillAction()
    {
        base.DoPlaySkillAction();
        SkillSyncSummonPosition();
        SkillBuffChanges();
    }

    public override void OnFrameEventOther(string eventName, int roleId, object param = null)
    {
        if (Constant.ROLE_ANIMATION_SKILL_1_START.Equals(eventName))
        {
            // Pushes run before the loop starts. Each one raises the action count.
            LastHitBack();
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_1_LOOP, this);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_1_END))
        {
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_STAND, null);
            // Every finished push replays the end animation. With two pushes the end plays twice,
            // and this guard closes the skill once.
            if (!_skillAnimationOver)
            {
                _skillAnimationOver = true;
                OnFrameEventAttackEnd();
                SetActionCount(-1, eventName + "播放完毕: " + roleId);
            }
        }

    }

    private void LastHitBack()
    {
        foreach (SkillEffData eff in effectTakers)
        {
            if (eff.forceMove)
            {
                SetActionCount(1, "击退");
                List<ICoord> position = new List<ICoord>();
                position.Add(new ICoord(eff.moveToX, eff.moveToY));
                // Indexer assignment replaces any earlier destination for this taker.
                roleHitBackTitle[eff.takerId] = new ICoord(eff.moveToX, eff.moveToY);
                combatDelegate.SkillHitBack(eff.takerId, position.ToArray(), hitBackDuration, this);
                // The taker's position is moved to the destination and forceMove is cleared, so
                // later calls skip it.
                eff.takerPosition.x = eff.moveToX;
                eff.takerPosition.y = eff.moveToY;
                eff.forceMove = false;
                eff.moveToX = 0;
                eff.moveToY = 0;
            }
        }
    }

    /// <summary>
    /// Empty, so pushes wait for LastHitBack.
    /// </summary>
    public override void HitBack(SkillEffData effData) { }

    public override void OnHitBackEnd(int roleId)
    {
        bitBackEnd = true;
        base.OnHitBackEnd(roleId);
        combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_1_END, this);

    }
}
