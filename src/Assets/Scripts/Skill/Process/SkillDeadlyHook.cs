/*
 * Pulls the target with a hook to a forced-move destination. DoPlaySkillAction spends AP and takes
 * the target's pending move into dest, or -1,-1 when there is none, then hands off to
 * ReleaseDeadlyHook. FrameEventCallBack routes the hook-end, attack-effect, die, skill-end and
 * summon events. A strike hides each struck taker's HP/AP bar. DeadlyHookEnd then places the
 * target at dest, shows the bars again for living takers and replays deferred on-hurt skill, buff
 * and trap effects.
 */
using UnityEngine;

public class SkillDeadlyHook:SkillProcess
{
    /// <summary>
    /// Set in DoPlaySkillAction and read by DeadlyHookEnd, so the hook must be released before it
    /// ends.
    /// </summary>
    private ICoord dest;

    public SkillDeadlyHook()
    {
    }

    public override void OnPlay()
    {
        CoverBlackEffect();
        
    }

    public override void FrameEventCallBack(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.ROLE_SKILL_HOOK_END))
        {
            // Order matters here: attack-end handling and DeadlyHookEnd run before the action
            // count is lowered.
            _skillAnimationOver = true;
            OnFrameEventAttackEnd();
            DeadlyHookEnd();
            SetActionCount(-1, eventName + "播放完毕: " + roleId);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_ATTACK_EFFECT))
        {
            OnFrameEventAttackEffect();
            OnPlayAttackActionAnimationEffect(3);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_DIE))
        {
            // A caster that dies mid-animation costs one extra decrement for the unfinished
            // animation.
            if (roleId == attack && !_skillAnimationOver)
            {
                SetActionCount(-1, "角色死亡技能动作未完成: " + roleId);
            }
            SetActionCount(-1, "角色死亡: " + roleId);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_END))
        {
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_STAND);
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_SUMMON))
        {
            OnFrameSummonEnd(roleId);
        }
        
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);
    }

    public override void DoPlaySkillAction()
    {
        OnChangeApByCost();
        foreach (SkillEffData effData in effectTakers)
        {
            // Only the first entry for the target with a pending move is used. Its move is cleared
            // so nothing else applies it.
            if(target == effData.takerId && effData.forceMove)
            {
                int destx = effData.moveToX;
                int desty = effData.moveToY;
                dest = new ICoord(destx, desty);
                effData.forceMove = false;
                effData.moveToX = 0;
                effData.moveToY = 0;
                break;
            }
        }
        if (dest == null)
            dest = new ICoord(-1, -1);
        Log.Debug("fasdfasdfasdfsaf",dest.x,dest.y);
        combatDelegate.ReleaseDeadlyHook(attack, target, dest);
    }
    
    public override void OnSkillStrikeEvent(int roleId = 0)
    {
        foreach (SkillEffData effData in effectTakers)
        {
            // A roleId of zero means all takers. Otherwise the named taker plus any non-skill
            // takers are struck.
            if (roleId == 0 || roleId == effData.takerId || !effData.skillTaker)
            {
                // isStrikeProcess makes the strike happen only once per taker across repeated
                // calls.
                if (!effData.isStrikeProcess)
                {
                    effData.isStrikeProcess = true;

                    RoleObject role = combatDelegate.GetRoleById(effData.takerId);

                    if (role != null)
                    {
                        combatDelegate.SkillAttackStrike(effData);
                        combatDelegate.SetHpApProgressVisible(effData.takerId, HpApProgressState.INVISIBLE);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks the taker as hurt and applies any pending hit-back. It shows at most one HP tip, taken
    /// from the front of hpTipsArray, so each call uses up the next one.
    /// </summary>
    public override void ProcessEffectData(SkillEffData effData)
    {
        effData.isHurtProcess = true;

        if (effData.forceMove)
        {
            HitBack(effData);
        }
        
        SkillTip skillTip = null;
        if (effData.hpTipsArray.Count > 0)
        {
            skillTip = effData.hpTipsArray[0];
            effData.hpTipsArray.RemoveAt(0);
        }
        if (skillTip != null)
        {
            if (GameConstant.CombatDebug)
            {
                Log.Debug("<color=green>" + this.GetType().FullName + "</color>" + "播放受技能影响角色伤血提示: " + effData.takerId);
            }
            combatDelegate.PlayHurtAndShowHPTip(effData.takerId, skillTip,false);
        }
            
        //播放角色后续动作
        OnPlayAttackActionAnimationEffectByRole(1, effData,false);
    }

    public void DeadlyHookEnd()
    {
        combatDelegate.DeadRoleStatuWithFadeOut(dest.x,dest.y);
        combatDelegate.SetRoleICoord(target, dest.x, dest.y);
        foreach (SkillEffData effData in effectTakers)
        {
            if (!effData.isDie)
            {
                combatDelegate.SetHpApProgressVisible(effData.takerId, HpApProgressState.VISIBLE);
            }
            
            // Each deferred effect is set to null after it is replayed, so it fires only once.
            if (effData.skillOnHurt != null)
            {
                SkillOnHurt(effData.skillOnHurt);
                effData.skillOnHurt = null;
            }
            
            if (effData.buffOnHurt != null)
            {
                BuffOnHurt(effData.buffOnHurt);
                effData.buffOnHurt = null;
            }
            if (effData.trapOnHurt != null)
            {
                TrapOnHurt(effData.trapOnHurt);
                effData.trapOnHurt = null;
            }
        }
    }
}
