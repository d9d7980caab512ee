/*
 * Applies the effects attached to one step of a move path and reports back to the move when done.
 * The constructor links a MoveActionProcess and sets the count to 1, and InitWalkEffect binds the
 * manager and parses the step's effects. PlayEffect runs hurt tips, strikes, buff changes and trap
 * placement in that order, all synchronously, then lowers the count to 0. That calls
 * WalkProcessEnd, which releases one unit of the move's counter, matching one of the units
 * MoveActionProcess.CheckMoveEffect adds for each step with effects.
 */
using System.Collections.Generic;

/// <summary>
/// 7. 路径行走进行的技能（如卡卡ulsh，普通kaka刀）
/// </summary>
public class WalkProcess : BaseProcess
{

    public int actionCount;
    /// <summary>
    /// May be null, and then finishing releases nothing.
    /// </summary>
    private MoveActionProcess _moveActionProcess;

    public WalkProcess(MoveActionProcess moveActionProcess)
    {
        this._moveActionProcess = moveActionProcess;
        this.actionCount = 1;
    }

    public void InitWalkEffect(CombatManager combatDelegate, CombatMoveEffectVO moveEffVO)
    {
        this.combatDelegate = combatDelegate;
        this.effectTakers = new List<SkillEffData>();
        this.skillBuffs = new Dictionary<int, List<Dictionary<string, bool>>>();
        this.roleHitBackTitle = new Dictionary<int, ICoord>();
        // Only this step's effects are parsed, into containers created here.
        this.effectData = moveEffVO.effects;
        DoProcessEffects();
        DoProcessBuffs();
    }

    public void PlayEffect()
    {
        OnPlayRoleHurtAction();
        OnSkillStrikeEvent();
        SkillBuffChanges();
        SkillSyncTrapPosition();
        // With no extra units, this takes the count from 1 to 0 and ends the walk step.
        SetActionCount(-1,"playEffect End");
    }

    /// <summary>
    /// roleId 0 selects every taker. There is no once-only flag, so each call takes one more HP tip
    /// for each matching taker; the on-hurt skill, buff and trap hooks are set to null after firing
    /// so each runs once.
    /// </summary>
    public void OnPlayRoleHurtAction(int roleId = 0)
    {
        foreach (SkillEffData data in this.effectTakers)
        {
            if (roleId == 0 || roleId == data.takerId)
            {
                SkillTip tip = null;
                if (data.hpTipsArray.Count > 0)
                {
                    tip = data.hpTipsArray[0];
                    data.hpTipsArray.RemoveAt(0);
                }
                if (tip != null)
                {
                    if (GameConstant.CombatDebug)
                    {
                        Log.Debug(new object[] { "<color=green>" + GetType().FullName + "</color>播放受技能影响角色伤血提示: " + data.takerId });
                    }
                    combatDelegate.PlayHurtAndShowHPTip(data.takerId, tip);
                }
                if (data.skillOnHurt != null)
                {
                    SkillOnHurt(data.skillOnHurt);
                    data.skillOnHurt = null;
                }
                if (data.buffOnHurt != null)
                {
                    BuffOnHurt(data.buffOnHurt);
                    data.buffOnHurt = null;
                }
                if (data.trapOnHurt != null)
                {
                    TrapOnHurt(data.trapOnHurt);
                    data.trapOnHurt = null;
                }
                
            }
        }
    }

    /// <summary>
    /// BOSS登场处理时，需要播放BOSS出场的ICON提示和动作效果,然后调用此处,直接播放BUFF生效
    /// </summary>
    public virtual void OnSkillStrikeEvent(int roleId = 0)
    {
        foreach (var data in effectTakers)
        {
            if (roleId == 0 || roleId == data.takerId || !data.skillTaker)
            {
                if (!data.isStrikeProcess)
                {
                    // innerDash技能用此处做位置偏移
                    if (data.forceMove)
                    {
                        // A forced move plays a 0.2 hit-back to the target cell, sets the grid
                        // coordinate, and clears the move data before the strike.
                        List<ICoord> path = new List<ICoord>();
                        path.Add(new ICoord(data.moveToX, data.moveToY));
                        combatDelegate.SkillHitBack(data.takerId, path.ToArray(), 0.2f);

                        combatDelegate.SetRoleICoord(data.takerId, data.moveToX, data.moveToY);

                        data.forceMove = false;
                        data.moveToX = 0;
                        data.moveToY = 0;
                    }

                    data.isStrikeProcess = true;
                    var roleObject = combatDelegate.GetRoleById(data.takerId);
                    if (roleObject != null)
                        combatDelegate.SkillAttackStrike(data);
                }
            }
        }
    }

    /// <summary>
    /// Zero changes are ignored, and the end runs only when the count lands exactly on zero.
    /// </summary>
    public override void SetActionCount(int count, string tmp = "未知")
    {
        if(count != 0)
        {
            if (GameConstant.CombatDebug)
            {
                Log.Debug(new object[] { "<color=green>" + GetType().FullName + "</color><color=red>Count: [" + actionCount + "] 调用点: [" + tmp + "] " + count + "</color>" });
            }
            this.actionCount = this.actionCount + count;
            if (this.actionCount == 0)
            {
                this.WalkProcessEnd();
            }
        }
        
    }

    public virtual void SkillSyncTrapPosition()
    {
        foreach (var data in effectTakers)
        {
            // isTrapOn is cleared first so a later call does not place the trap again.
            if (data.isTrapOn)
            {
                data.isTrapOn = false;
                // The trap is hidden and then handed to ShowTrapWithSummon.
                combatDelegate.SetTrapVisible(data.takerId, false);

                combatDelegate.ShowTrapWithSummon(data.takerId);

                TrapObject trapObj = combatDelegate.GetTrapById(data.takerId);
                // A jump-summoned trap moves along a two-point path from targetRole's cell to the
                // trap cell, so targetRole must be set for this branch.
                if (trapObj.summonWay == TrapSummon.JUMP)
                {
                    ICoord currenPos = new ICoord(targetRole.roleData.x, targetRole.roleData.y);
                    ICoord trapPos = new ICoord(data.trapOnX, data.trapOnY);
                    
                    List<ICoord> path = new List<ICoord>();
                    path.Add(currenPos);
                    path.Add(trapPos);

                    /* 这种跳跃类型表现为跳跃到角色位置，然后原地弹跳几下 */
                    combatDelegate.SkillEffectTrapMove(data.takerId, path, 8f);
                }
            }
        }
    }

    public void WalkProcessEnd()
    {
        // Releases one unit of the move's counter, and when that counter reaches zero the move
        // ends.
        if (_moveActionProcess != null)
        {
            _moveActionProcess.SetMoveCount(-1, "WalkProcessEnd");
        }
    }
}
