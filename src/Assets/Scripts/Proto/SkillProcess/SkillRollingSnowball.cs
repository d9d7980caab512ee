/*
 * Plays a rolling-snowball skill: the attacker is pushed cell by cell while the entries in
 * effectData are played one at a time. After the black-screen cover, the AP cost is taken and the
 * pending action count is raised for certain results in advance. Those results are each die,
 * triggered-skill, buff-on-hurt and trap-on-hurt result. The start animation then plays, followed
 * by the loop animation while a forced move of the attacker is still queued, or by the end
 * animation otherwise. EffectStep pops entries from the front, and FollowingEffectData plays them,
 * chaining on until it meets a forced move of the attacker. OnHitBackEnd resumes the chain once
 * that move finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillRollingSnowball : SkillProcess
{
    /// <summary>
    /// Set once the end animation has been requested, so OnHitBackEnd does not request it again.
    /// </summary>
    private bool _isPlaySkillEnd;
    /// <summary>
    /// Last cell the attacker was forced to; it is applied to the attacker when its hit-back ends.
    /// </summary>
    private ICoord moveIcoord;
    /// <summary>
    /// Set once a skill-on-hurt or skill-on-strike result has played, and nothing in this class
    /// clears it. While it is set, HP tips go through PlayTipsByData instead of
    /// PlayHurtAndShowHPTip.
    /// </summary>
    private bool skillinEffect;

    public SkillRollingSnowball()
    {
        // The end animation is the one whose completion finishes the skill in OnFrameEventOther.
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_END;
    }

    public override void OnPlay()
    {
        CoverBlackEffect();
    }
    
    /// <summary>
    /// Replaces the base handler without calling it. The start animation is played with this skill
    /// as callback target, so its event comes back to OnFrameEventOther.
    /// </summary>
    public override void CoverBlackEffectEnd()
    {
        OnChangeApByCost();
        // Raised before any entry plays, so those actions are already counted when the chain
        // starts.
        PreProcessActionCount();
        combatDelegate.SetRoleDirection(attack, actionSkill.targetPosition);
        combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_START, this);
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);
    }

    public override void OnFrameEventOther(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_START))
        {
            // With no forced move of the attacker left there is nothing to roll, so the end
            // animation follows straight after the start. Otherwise the loop animation plays while
            // the attacker moves.
            if (!LastHasSnowHitPoint())
            {
                _isPlaySkillEnd = true;
                combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_END);
            }
            else
            {
                combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_LOOP);
            }
            // The first entry is played in both cases.
            StartMove();
        }else if (eventName.Equals(Constant.ROLE_ANIMATION_SKILL_END))
        {
            // Returns the attacker to standing, then finishes the skill and lowers the pending
            // action count.
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_STAND);
            _skillAnimationOver = true;
            OnFrameEventAttackEnd();
            SetActionCount(-1, eventName + "播放完毕: " + roleId);
        }
    }

    public void StartMove()
    {
        EffectStep();
    }

    public override void SkillMoveEnd()
    {

    }
    
    /// <summary>
    /// This override and the empty ones around it keep the base class from processing effects,
    /// strikes and hurt effects by itself. Every entry is played through the EffectStep chain
    /// instead.
    /// </summary>
    public override void DoProcessEffects() { }

    public override void OnSkillStrikeEvent(int roleId = 0){}
    
    public override void OnSkillHurtEffect(int roleId = 0){}

    public override void OnHitBackEnd(int roleId)
    {
        // Only the attacker's own hit-back resumes the chain; pushed targets are moved without
        // passing this callback.
        if (roleId == attack)
        {
            EffectStep();
            if (moveIcoord != null)
            {
                combatDelegate.SetRoleICoord(roleId, moveIcoord.x, moveIcoord.y);
                combatDelegate.DeadRoleStatuWithFadeOut(moveIcoord.x, moveIcoord.y, 1.0f);
            }
        }

        // After the chain has run, the lack of any further forced move of the attacker means
        // rolling is over. The flag keeps the end animation from being requested twice.
        if (roleId == attack && !LastHasSnowHitPoint() && !_isPlaySkillEnd)
        {
            _isPlaySkillEnd = true;
            combatDelegate.DoPlayRoleAnimation(attack, Constant.ROLE_ANIMATION_SKILL_END);
        }
    }

    /**
     * buff动作下当前节点的效果处理
     */
    public void EffectStep()
    {
        // Pops the first entry so each entry is played once; on a null or empty list nothing
        // happens and the chain stops.
        if (effectData != null && effectData.Count != 0)
        {
            Log.Debug("EffectStep", effectData.Count);
            CombatEffectVO data = effectData[0];
            effectData.RemoveAt(0);
            // FollowingEffectData calls back into EffectStep, so entries keep chaining until one
            // of them moves the attacker.
            FollowingEffectData(data.takerId, data);
        }
    }
    
    void PreProcessActionCount()
    {
        if (effectData != null && effectData.Count != 0)
        {
            Log.Debug("EffectStep", effectData.Count);
            foreach (CombatEffectVO data in effectData)
            {
                ProcessActionCount(data.takerId, data);
            }
        }
    }
    
    /// <summary>
    /// Raises the pending action count by one for each result of these kinds: die (only when the
    /// taker exists and has no die skill yet), skill on effect, skill on hurt, skill on strike,
    /// buff on hurt and trap on hurt. Other kinds add nothing. Example: an entry with a die, an HP
    /// damage and two buff-on-hurt results raises the count by 3.
    /// </summary>
    void ProcessActionCount(int takerId, CombatEffectVO effData)
    {
        RoleObject taker = combatDelegate.GetRoleById(takerId);
        for (var j = 0; j < effData.data.Count; j++)
        {
            var data = effData.data[j];
            if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_DIE)
            {
                if (taker != null && taker.curRoleDieSkill == null)
                {
                    SetActionCount(1, "ROLE_DIE");
                }
            }else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_EFFECT)
            {
                SetActionCount(1, "SKILL_ON_EFFECT");
            }else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_HURT)
            {
                SetActionCount(1, "SKILL_ON_HURT");
            }else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_STRIKE)
            {
                SetActionCount(1, "SKILL_ON_STRIKE");
            }else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_BUFF_ON_HURT)
            {
                SetActionCount(1, "BUFF_ON_HURT");
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_TRAP_ON_HURT)
            {
                SetActionCount(1, "TRAP_ON_HURT");
            }
        }
    }

    /// <summary>
    /// Plays every result of one entry in order, then moves on to the next entry. It stops instead
    /// if this entry moved the attacker, and OnHitBackEnd resumes.
    /// </summary>
    public void FollowingEffectData(int takerId, CombatEffectVO effData)
    {
        if(GameConstant.CombatDebug)Log.Debug(new object[]
        {
            "---处理角色:   EffectData--->", takerId
        });

        RoleObject taker = combatDelegate.GetRoleById(takerId);
        bool isContinue = true;

        for (var j = 0; j < effData.data.Count; j++)
        {
            var data = effData.data[j];
            if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_MISS)
            {
                //0 未命中
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role  [0 未命中 ] ", takerId);
                PlayHpTips(takerId, APIGame.LOC_TEXT("SKILL_TEXT_001"), BloodTextAnim.NORMAL_FLY, BloodTextColor.WHITE, 9, 0);

            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_RESISTED)
            {
                //1  抵抗
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role  [ 1  抵抗] ", takerId);
                PlayOtTips(takerId, APIGame.LOC_TEXT("SKILL_TEXT_002"), BloodTextAnim.NORMAL_FLY, BloodTextColor.WHITE, 9, 0,0);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_DIE)
            {
                //3  死亡
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role  [ 3  死亡] ", takerId);
                // Skipped if the taker already has a die skill, the same check used when the
                // action count was raised.
                if (taker != null && taker.curRoleDieSkill == null)
                {
                    taker.isDie = true;
                    taker.SetRoleBaseDieSkill(this);
                    combatDelegate.RoleDieProcess(takerId);
                }
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE)
            {
                //10 伤血
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role   [10 伤血   ] ", takerId, data.value);
                // Example: value -120 shows "120" in red, while -120 is passed on as the HP
                // change.
                PlayHpTips(takerId, System.Math.Abs( Convert.ToInt32(data.value)).ToString(), BloodTextAnim.NORMAL_FLY, BloodTextColor.RED, 1, Convert.ToInt32(data.value));
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_HEAL)
            {
                //11 加血
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role   [11 加血   ] ", takerId, data.value);
                // Heals show the raw value with a plus sign in front.
                PlayOtTips(takerId, "+" + data.value, BloodTextAnim.UP_FLY, BloodTextColor.GREEN, 0, Convert.ToInt32(data.value),0);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_AP_DAMAGE)
            {

                //12 减怒
                if (GameConstant.CombatDebug) Log.Debug("++++++> Effects_data : Role   [12 减怒   ] ", takerId, data.value);
                PlayOtTips(takerId, System.String.Empty + data.value, BloodTextAnim.UP_FLY, BloodTextColor.YELLOW_ENGRY, 0, 0, Convert.ToInt32(data.value));
                /* 角色实际ap改变在动作发起时候 服务端控制 */
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_AP_HEAL)
            {

                //13 加怒
                if (GameConstant.CombatDebug) Log.Debug("++++++> Effects_data : Role   [13 加怒   ] ", takerId, data.value);
                PlayOtTips(takerId, "+" + data.value, BloodTextAnim.UP_FLY, BloodTextColor.YELLOW_ENGRY, 0, 0, Convert.ToInt32(data.value));
                /* 角色实际ap改变在动作发起时候 服务端控制 */
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE_CRIT)
            {
                //14 暴击伤血
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role   [14 暴击伤血   ] ", takerId, data.value);
                PlayHpTips(takerId, System.Math.Abs(Convert.ToInt32(data.value)).ToString(), BloodTextAnim.STRIKE_FLY, BloodTextColor.YELLOW_STRIKE, 8, Convert.ToInt32(data.value));
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE_NO_HURT)
            {
                //15 无受击动作的伤血
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role   [15 伤血   ] ", takerId, data.value);
                // Uses PlayOtTips, so this damage never goes through PlayHurtAndShowHPTip or the
                // target's extra hurt effect.
                PlayOtTips(takerId, System.Math.Abs(Convert.ToInt32(data.value)).ToString(), BloodTextAnim.NORMAL_FLY, BloodTextColor.RED, 0,Convert.ToInt32(data.value),0);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP)
            {
                //16 设置hp
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role   [16 设置血量   ] ", takerId, data.value);
                int value = Convert.ToInt32(data.value);
                if (taker != null)
                {
                    // Only the upper bound is enforced: 150 with maxHp 120 becomes 120, while any
                    // lower value is stored as given.
                    taker.roleData.hp = value;

                    if (taker.roleData.hp > taker.roleData.maxHp)
                    {
                        taker.roleData.hp = taker.roleData.maxHp;
                    }
                }
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_AP)
            {
                //17 设置ap
                if (GameConstant.CombatDebug) Log.Debug("++++++> Effects_data : Role   [17 设置怒槽   ] ", takerId, data.value);
                int value = Convert.ToInt32(data.value);
                // AP is stored as given, with no bound check.
                if (taker != null) taker.roleData.ap = value;
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_FORCE_MOVE)
            {
                // The value is an "x,y" string; results that do not split into exactly two parts
                // are ignored.
                string[] point = (data.value as string).Split(',');
                if (point != null && point.Length == 2)
                {
                    int x = Convert.ToInt32(point[0]);
                    int y = Convert.ToInt32(point[1]);
                    if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role   [20 设置坐标 ] ", takerId, Convert.ToInt32(point[0]), Convert.ToInt32(point[1]));
                    HitBack(takerId, x, y);
                    // Stops the chain here; OnHitBackEnd resumes it after the attacker's move.
                    if (takerId == attack)
                    {
                        isContinue = false;
                    }
                }
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_PARRY)
            {
                //28  格挡
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role  [ 28  格挡] ", takerId);
                PlayOtTips(takerId, APIGame.LOC_TEXT("SKILL_TEXT_003"), BloodTextAnim.NORMAL_FLY, BloodTextColor.BLUE, 9, 0,0);

            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_EFFECT)
            {
                // 31 触发一个技能
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role [31 触发一个技能]");
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_HURT)
            {
                // 32 触发一个技能
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role [32 触发一个技能]");
                // From here on, every HP tip of this skill goes through PlayTipsByData.
                skillinEffect = true;
                SkillOnHurt(data.value as CombatActionSkillVO);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_STRIKE)
            {
                // 33 触发一个技能
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role [33 触发一个技能]");
                skillinEffect = true;
                SkillOnHurt(data.value as CombatActionSkillVO);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_BUFF_ON_HURT)
            {
                // 35 在动作的hurt事件，使用buff
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role [35 在动作的hurt事件，使用buff]");
                EffectBuffOnHurt(data.value as CombatActionBuffVO);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_TAG_ON_HURT)
            {
                // 36 在动作的hurt事件，使用tag
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role [36 在动作的hurt事件，使用tag]");

            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_TRAP_ON_HURT)
            {
                // 37 在动作的hurt事件，播放trap动作
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role [37 在动作的hurt事件，播放trap动作]");
                TrapOnHurt(data.value as CombatActionTrapVO);
            }
            else
            {
                if(GameConstant.CombatDebug)Log.Debug("++++++> Effects_data : Role   未处理的类型值 [ Type:   ]", takerId, data.type);
            }
        }

        if (isContinue)
        {
            EffectStep();
        }
    }

    private void EffectBuffOnHurt(CombatActionBuffVO buffOnHurt)
    {
        // The buff's resource entry names the BuffProcess script. That script is created by
        // reflection, initialised for the buff's actor with this skill passed in, and played.
        Resource res = DataHelper.GetResource(buffOnHurt.buff);
        string scriptName = res.script;
        if (GameConstant.CombatDebug)Log.Debug("<color=green>" + GetType().FullName + "</color>:buffOnHurtbuffOnHurt: " + scriptName + "-->" + buffOnHurt.actorId);
        BuffProcess buffProcess = ReflectionHelper.CreateInstance<BuffProcess>(scriptName);
        buffProcess.InitEffectBuff(combatDelegate, buffOnHurt.actorId, this);
        buffProcess.PlayEffect(buffOnHurt);
    }

    private void HitBack(int takerId, int x, int y)
    {
        List<ICoord> icoords = new List<ICoord>();
        icoords.Add(new ICoord(x, y));
        float hitBackDuration = 0;

        // Other roles are placed on the new cell directly. Only the attacker gets a SkillHitBack,
        // over a one-cell path with zero duration and this skill as callback.
        if (takerId != attack)
        {
            combatDelegate.SyncRolePosition(takerId, x, y);
        }
        else
        {
            // Kept for OnHitBackEnd, which sets the attacker's coordinate to it.
            moveIcoord = new ICoord(x, y);
            combatDelegate.SkillHitBack(takerId, icoords.ToArray(), hitBackDuration, this);
        }
    }

    private void PlayHpTips(int takerId, string text, BloodTextAnim playAnim, BloodTextColor color, int type,int hpValue)
    {
        // The skill target also gets the loop hurt effect each time it receives an HP tip.
        if (takerId == target)
        {
            combatDelegate.CreateSkillEffect("yeti_skill_loop_hurt", takerId, this);
        }
        SkillTip skillTip = new SkillTip();
        skillTip.text = text;
        skillTip.playAnim = playAnim;
        skillTip.color = color;
        skillTip.type = type;
        skillTip.hpValue = hpValue;
        Log.Debug("<color=green>" + GetType().FullName + "</color>播放受技能影响角色伤血提示: " + takerId);
        if(GameConstant.CombatDebug)Log.Debug("<color=green>" + GetType().FullName + "</color>播放受技能影响角色伤血提示: " + takerId);
        if (skillinEffect)
        {
            combatDelegate.PlayTipsByData(takerId, skillTip, true);
        }
        else
        {
            combatDelegate.PlayHurtAndShowHPTip(takerId, skillTip, true);
        }
    }

    /// <summary>
    /// Shows a tip only, carrying both the HP and the AP change values.
    /// </summary>
    private void PlayOtTips(int takerId, string text, BloodTextAnim playAnim, BloodTextColor color, int type,int hpValue,int apValue)
    {
        SkillTip skillTip = new SkillTip();
        skillTip.text = text;
        skillTip.playAnim = playAnim;
        skillTip.color = color;
        skillTip.type = type;
        skillTip.hpValue = hpValue;
        skillTip.apValue = apValue;
        combatDelegate.PlayTipsByData(takerId, skillTip, true);
    }



    /// <summary>
    /// Left empty so the base effect-end handling does not run for this skill.
    /// </summary>
    public override void OnEffectEndEvent(int roleId = 0)
    {

    }

    /// <summary>
    /// Scans only the entries EffectStep has not popped yet, looking for a forced move whose taker
    /// is the attacker. Example: remaining entries [role 5 damage, attacker force move] give true,
    /// so the loop animation keeps running.
    /// </summary>
    private bool LastHasSnowHitPoint()
    {
        foreach (CombatEffectVO effData in effectData)
        {
            foreach (CombatEffectDataVO data in effData.data)
            {
                if (effData.takerId == attack && data.type == CombatConstant.COMBAT_ACTION_EFFECT_FORCE_MOVE)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
