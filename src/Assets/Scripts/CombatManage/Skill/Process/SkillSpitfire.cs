/*
 * 火光冲天
*/
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SkillSpitfire : SkillProcess
{
    /// <summary>
    /// Cells from SpitFireLineUpTargets in hit order. Entries may be null, and the coroutine reads
    /// indexes 0 to 4, so the list needs at least five entries.
    /// </summary>
    private List<ICoord> sortTarker;

    public SkillSpitfire() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    /// <summary>
    /// sPoint must be a string of at least five comma-separated numbers, parsed with the invariant
    /// culture so a dot is the decimal mark, for example "0.2,0.4,0.6,0.8,1.0". The base method is
    /// not called.
    /// </summary>
    public override void OnFrameEventPoint(object sPoint = null)
    {
        // The targets are sorted before the coroutine starts, because the coroutine reads
        // sortTarker after its first wait.
        SortSpitFireTargets();
        string[] arr = ((string)sPoint).Split(',');
        float time1 = Convert.ToSingle(arr[0], CultureInfo.InvariantCulture);
        float time2 = Convert.ToSingle(arr[1], CultureInfo.InvariantCulture);
        float time3 = Convert.ToSingle(arr[2], CultureInfo.InvariantCulture);
        float time4 = Convert.ToSingle(arr[3], CultureInfo.InvariantCulture);
        float time5 = Convert.ToSingle(arr[4], CultureInfo.InvariantCulture);
        // The coroutine runs on the APIGame instance, which drives its WaitForSeconds steps.
        APIGame.Instance().StartCoroutine(OnFireArriveTime(time1, time2, time3, time4,time5));
    }

    //Spit Fire LinUp Targets
    private void SortSpitFireTargets()
    {
        // Facing left flips the x step to -1; the y step always stays 1.
        RoleDirection direction = combatDelegate.GetRoleDirection(attack);
        int xFlag = 1;
        int yFlag = 1;
        if (direction == RoleDirection.ROLE_DIRECTION_LEFT)
        {
            xFlag = -1;
        }
        ICoord attackPosition = new ICoord(attackRole.roleData.x, attackRole.roleData.y);
        List<ICoord> targetCellList = new List<ICoord>();
        targetCellList = skillData.targetTiles;
        // The order of the cells comes entirely from SpitFireLineUpTargets, given the step flags,
        // the attacker's cell and the skill's target tiles.
        sortTarker = combatDelegate.SpitFireLineUpTargets(xFlag, yFlag, attackPosition, targetCellList);
    }

    /// <summary>
    /// Returns the first non-trap taker standing exactly on the cell, or null if there is none.
    /// </summary>
    private SkillEffData GetRoleEffectByTarkerPosition(ICoord position)
    {
        foreach (SkillEffData effData in effectTakers)
        {
            if (!effData.isTrapOn && effData.takerPosition.x == position.x && effData.takerPosition.y == position.y)
            {
                return effData;
            }
        }
        return null;
    }

    /// <summary>
    /// The trap counterpart of the lookup above: returns the first taker with isTrapOn on the cell,
    /// or null.
    /// </summary>
    private SkillEffData GetTrapEffectByTarkerPosition(ICoord position)
    {
        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.isTrapOn && effData.takerPosition.x == position.x && effData.takerPosition.y == position.y)
            {
                return effData;
            }
        }
        return null;
    }

    /// <summary>
    /// The times are cumulative offsets, so each wait is the gap from the previous one. For
    /// "0.2,0.4,0.6,0.8,1.0", cells 0 to 4 are hit at 0.2 s steps. All other takers are handled
    /// right after the fifth cell.
    /// </summary>
    private IEnumerator OnFireArriveTime(float time1, float time2, float time3, float time4, float time5)
    {
        yield return new WaitForSeconds(time1);
        ICoord icoord1 = sortTarker[0];
        ProcessFireArrive(icoord1);
        yield return new WaitForSeconds(time2 - time1);
        ICoord icoord2 = sortTarker[1];
        ProcessFireArrive(icoord2);
        yield return new WaitForSeconds(time3 - time2);
        ICoord icoord3 = sortTarker[2];
        ProcessFireArrive(icoord3);
        yield return new WaitForSeconds(time4 - time3);
        ICoord icoord4 = sortTarker[3];
        ProcessFireArrive(icoord4);
        yield return new WaitForSeconds(time5 - time4);
        ICoord icoord5 = sortTarker[4];
        ProcessFireArrive(icoord5);
        ProcessOtherEffData();
    }

    private void ProcessFireArrive(ICoord icoord) {
        // A null cell in the sorted list is skipped, with no effect for that step.
        if (icoord != null)
        {
            // A role on the cell gets the hurt effect, hurt and a delayed strike, keyed by its own
            // role id.
            SkillEffData effData1 = GetRoleEffectByTarkerPosition(icoord);
            if (effData1 != null)
            {
                combatDelegate.CreateSkillEffect("mechadoctor_skill_1_hurt", effData1.takerId, this);
                this.OnSkillHurtEvent(effData1.takerId);
                DelayProcessSkillStrike(effData1.takerId);
            }

            // A trap on the cell is revealed and plays its summon animation. Clearing isTrapOn
            // stops the trap from being revealed again, and the role lookup runs first, so the
            // same entry is not also hurt in this call.
            SkillEffData trapEffData = GetTrapEffectByTarkerPosition(icoord);
            if (trapEffData != null)
            {
                combatDelegate.SetTrapVisible(trapEffData.takerId, true);
                combatDelegate.DoPlayRoleAnimation(trapEffData.takerId, Constant.ROLE_ANIMATION_SUMMON);
                trapEffData.isTrapOn = false;
            }
        }
    }


    /// <summary>
    /// Handles every taker whose cell is not in the sorted list, all at once. Takers on sorted
    /// cells were already processed by ProcessFireArrive and are skipped through the index check.
    /// </summary>
    private void ProcessOtherEffData() {
        foreach (var effData in effectTakers)
        {
            // Null entries in the sorted list never match.
            int index = sortTarker.FindIndex((ICoord vo) => { return vo != null && vo.x == effData.takerPosition.x && vo.y == effData.takerPosition.y;});
            if (index == -1) {
                if (!effData.isTrapOn)
                {
                    combatDelegate.CreateSkillEffect("mechadoctor_skill_1_hurt", effData.takerId, this);
                    this.OnSkillHurtEvent(effData.takerId);
                    DelayProcessSkillStrike(effData.takerId);
                }
                else {
                    combatDelegate.SetTrapVisible(effData.takerId, true);
                    combatDelegate.DoPlayRoleAnimation(effData.takerId, Constant.ROLE_ANIMATION_SUMMON);
                    effData.isTrapOn = false;
                }

            }
        }
    }

    /// <summary>
    /// An empty override keeps the base summon-end handling from running.
    /// </summary>
    public override void OnFrameSummonEnd(int roleId)
    {
        
    }
}
