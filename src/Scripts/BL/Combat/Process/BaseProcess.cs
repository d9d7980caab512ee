/*
 * Turns the effect records of one combat action into playback data for each target, then drives
 * their presentation until a shared counter returns to zero. Init stores the records and folds
 * each one through DoEffectData into one SkillEffData per taker and position. It also groups buff
 * changes by taker id. Start then plays every taker's hurt step and releases the initial hold on
 * actionCount. Effects that finish later raise the counter and their callbacks lower it, and at
 * zero the grouped buff changes are applied and the manager receives "Effect END".
 */
using System;
using System.Collections.Generic;

public class BaseProcess
{
    
    /// <summary>
    /// Attacker role id; DoEffectData compares each taker id against it to pick out attackEffData.
    /// </summary>
    public int attack { get; set; }
    
    public int target { get; set; }
    
    public RoleObject attackRole { get; set; }
    
    public TrapObject attackTrap { get; set; }

    public RoleObject targetRole { get; set; }

    /// <summary>
    /// 所有影响的角色数据
    /// </summary>
    public List<CombatEffectVO> effectData { get; set; }

    /// <summary>
    /// Set by DoEffectData only when the attacker itself appears among the takers; otherwise it
    /// stays null.
    /// </summary>
    public SkillEffData attackEffData { get; set; }

    /// <summary>
    /// 造成影响的角色
    /// </summary>
    public List<SkillEffData> effectTakers { get; set; }

    /// <summary>
    /// 技能导致的buff变更
    /// key:角色ID = value:buff变更
    /// </summary>
    public Dictionary<int, List<Dictionary<string, bool>>> skillBuffs { get; set; }

    /// <summary>
    /// Manager that every role lookup, playback call and the final "Effect END" goes through; Init
    /// assigns it, and DoEffectData needs it before any die, revive, max HP or trap entry is
    /// handled.
    /// </summary>
    public CombatManager combatDelegate { get; set; }
    
    public Skill skill { get; set; }

    //动作计数器，当此计数为0 时，播放下一个动作。效果动作增加，Effect动作减少。
    public int actionCount = 1;

    public List<CombatMoveEffectVO> movePathEffects;

    /// <summary>
    /// Destination cell of each knocked-back role, keyed by role id; HitBack overwrites the entry,
    /// so a second knockback on the same role keeps only the latest cell.
    /// </summary>
    public Dictionary<int, ICoord> roleHitBackTitle { get; set; }

    /// <summary>
    /// Duration handed to SkillHitBack for every knockback move made by this process.
    /// </summary>
    public float hitBackDuration = 0.2f;

    /// <summary>
    /// The starting count of 1 is a hold that Start releases last, so callbacks that finish while
    /// effects are still being set up or played cannot drive the counter to zero early.
    /// </summary>
    public BaseProcess()
    {
        this.actionCount = 1;
    }
    
    /// <summary>
    /// Must run before Start. The collections are created first because DoProcessEffects and
    /// DoProcessBuffs write into them; calling Init again discards earlier takers, buffs and
    /// knockback cells.
    /// </summary>
    public void Init(List<CombatEffectVO> effData, CombatManager dele)
    {
        combatDelegate = dele;
        effectData = effData;
        effectTakers = new List<SkillEffData>();
        skillBuffs = new Dictionary<int, List<Dictionary<string, bool>>>();
        roleHitBackTitle = new Dictionary<int, ICoord>();

        // Effects are folded before buffs; both read the same effectData list, and neither depends
        // on the other's output.
        DoProcessEffects();
        
        DoProcessBuffs();
    }

    /// <summary>
    /// 启动effect动作
    /// </summary>
    public void Start()
    {
        // Every taker is processed while the initial hold is still in place, then the hold is
        // released. Example: one triggered on-hurt skill raises the count from 1 to 2, the release
        // brings it to 1, and the skill's own end report brings it to 0, which ends the action.
        ProcessEffect();
        SetActionCount(-1, "未知");
    }

    #region 拼接数据逻辑处理

    /// <summary>
    /// 处理战斗效果数据
    /// </summary>
    public virtual void DoProcessEffects()
    {
        if(GameConstant.CombatDebug) 
            Log.Debug("----------------doProcessEffects begin--------------");  

        // A null record list leaves effectTakers empty, so Start only releases the hold and the
        // action ends at once.
        if (effectData != null)
        {
            for (int i = 0; i < effectData.Count; i++)
            {
                var effDataVo = effectData[i];
                DoEffectData(effDataVo.takerId, effDataVo);
            }
        }

        if(GameConstant.CombatDebug) 
            Log.Debug("----------------doProcessEffects   end--------------");
    }

    /// <summary>
    /// Folds the effects carried on a move path through the same DoEffectData, so a taker hit on
    /// the path and by the main effect at the same position shares one entry. Init does not call
    /// this, so callers must invoke it themselves before Start.
    /// </summary>
    public virtual void DoProcessMoveEffects(List<CombatMoveEffectVO> _movePathEffects)
    {
        if(GameConstant.CombatDebug) 
            Log.Debug("----------------ProcessMoveEffects begin--------------");  
        
        if (_movePathEffects != null)
        {
            foreach (var item in _movePathEffects)
            {
                if (item.effects != null)
                {
                    for (var i = 0; i < item.effects.Count; i++)
                    {
                        var effDataVo = item.effects[i];
                        DoEffectData(effDataVo.takerId, effDataVo);
                    }
                }
            }
        }
        
        if(GameConstant.CombatDebug) 
            Log.Debug("----------------ProcessMoveEffects   end--------------");
    }

    /// <summary>
    /// 处理buff
    /// </summary>
    public virtual void DoProcessBuffs()
    {
        // Only records with a non-empty buffChanges dictionary are kept; several records for the
        // same taker each append their own dictionary, and record order is preserved.
        if (effectData != null)
        {
            foreach(var effData in effectData)
            {
                if (effData.buffChanges != null && effData.buffChanges.Count > 0)
                {
                    // Creating the list first guarantees that the TryGetValue below finds an
                    // entry, so changes is never null when Add runs.
                    if (!this.skillBuffs.ContainsKey(effData.takerId))
                    {
                        this.skillBuffs.Add(effData.takerId, new List<Dictionary<string, bool>>());
                    }

                    List<Dictionary<string, bool>> changes;

                    this.skillBuffs.TryGetValue(effData.takerId, out changes);

                    changes.Add(effData.buffChanges);
                }
            }
        }
    }
    
    /// <summary>
    /// 处理战斗效果数据
    /// </summary>
    /// <param name="takerId">数据接收者，攻击目标</param>
    /// <param name="effData">效果数据</param>
    public void DoEffectData(int takerId, CombatEffectVO effData)
    {
        if(GameConstant.CombatDebug)   
            Log.Debug("---处理角色:   EffectData--->", takerId);

        if (GameConstant.CombatDebug)   
            Log.Debug("接入角色:  " + takerId);

        // The lookup key is the taker id plus the x and y of its position, so the same id at a
        // different position gets a separate entry. A new entry copies the record's position and
        // skill taker.
        var skillEffData = this.effectTakers.Find(e => e.takerId == takerId 
                                                       && e.takerPosition.x == effData.takerPosition.x
                                                       && e.takerPosition.y == effData.takerPosition.y);

        if(skillEffData == null)
        {
            skillEffData = new SkillEffData(takerId);
            skillEffData.takerPosition = effData.takerPosition;
            skillEffData.skillTaker = effData.skillTaker;

            if (takerId == this.attack)
            {
                this.attackEffData = skillEffData;
            }

            effectTakers.Add(skillEffData);
        }

        #region 处理数据
        
        // Each data entry's type selects one branch; several entries on one record, or several
        // records for one taker, accumulate on the same SkillEffData, and unknown types are only
        // logged.
        foreach (var data in effData.data)
        {
            if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_MISS)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role  [0 未命中 ] ", takerId);

                // The miss flag is set and a localized word tip is queued, with no HP change
                // passed.
                skillEffData.miss = true;

                skillEffData.addHpTips(APIGame.LOC_TEXT("SKILL_TEXT_001"), BloodTextAnim.UP_FLY_WORD, BloodTextColor.WHITE, 9, 0);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_RESISTED)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role  [ 1  抵抗] ", takerId); 

                skillEffData.addOtTips(APIGame.LOC_TEXT("SKILL_TEXT_002"), BloodTextAnim.UP_FLY_WORD, BloodTextColor.WHITE, 9, 0, 0);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_DIE)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role  [ 3  死亡] ", takerId);
                // The flags on the entry are set for every die entry. The live role is marked dead
                // and counted only when it has no die skill yet, and the +1 is paired with the die
                // skill that receives this process, so a role that already has curRoleDieSkill is
                // neither re-marked nor counted again.
                skillEffData.playAssist = false;
                skillEffData.isDie = true;

                var die = this.combatDelegate.GetRoleById(takerId);

                if (die != null && die.curRoleDieSkill == null)
                {
                    die.isDie = true;

                    this.SetActionCount(1, "ROLE_DIE");

                    die.SetRoleBaseDieSkill(this);
                }
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_REVIVE)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role  [ 4  复活] ", takerId);
                
                var role = this.combatDelegate.GetRoleById(takerId);
                if (role != null)
                {
                    // Revive only clears the live role's dead flag; the SkillEffData entry is left
                    // unchanged.
                    role.isDie = false;
                }
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE)
            {
                if (GameConstant.CombatDebug)     
                    Log.Debug("++++++> Effects_data : Role   [10 伤血   ] ", takerId, data.value);
                
                // The tip text shows the magnitude while the signed value is passed on. Example: a
                // value of -35 shows "35" and passes -35.
                skillEffData.addHpTips(System.Math.Abs(Convert.ToInt32(data.value)).ToString(), BloodTextAnim.NORMAL_FLY, BloodTextColor.RED, 1, Convert.ToInt32(data.value)); 
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_HEAL)
            {
                if (GameConstant.CombatDebug)
                    Log.Debug("++++++> Effects_data : Role   [11 加血   ] ", takerId, data.value);
                
                // The heal text is "+" followed by the raw value, so 20 shows "+20"; the value
                // goes in the HP slot of the tip.
                skillEffData.addOtTips("+" + data.value, BloodTextAnim.UP_FLY, BloodTextColor.GREEN, 0, Convert.ToInt32(data.value), 0);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_AP_DAMAGE)
            {
                if (GameConstant.CombatDebug)     
                    Log.Debug("++++++> Effects_data : Role   [12 减怒   ] ", takerId, data.value);
                
                // The AP change is printed as is with no sign added, and the value goes in the AP
                // slot rather than the HP slot.
                skillEffData.addOtTips("" + data.value, BloodTextAnim.UP_FLY, BloodTextColor.YELLOW_ENGRY, 0, 0, Convert.ToInt32(data.value));
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_AP_HEAL)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [13 加怒   ] ", takerId, data.value);
                
                skillEffData.addOtTips("+" + data.value, BloodTextAnim.UP_FLY, BloodTextColor.YELLOW_ENGRY, 0, 0, Convert.ToInt32(data.value));
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE_CRIT)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [14 暴击伤血   ] ", takerId, data.value);
                
                skillEffData.addHpTips(System.Math.Abs(Convert.ToInt32(data.value)).ToString(), BloodTextAnim.STRIKE_FLY, BloodTextColor.YELLOW_STRIKE, 8, Convert.ToInt32(data.value));
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE_NO_HURT)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [15 伤血   ] ", takerId, data.value);
                
                skillEffData.addOtTips(System.Math.Abs(Convert.ToInt32(data.value)).ToString(), BloodTextAnim.NORMAL_FLY, BloodTextColor.RED, 0, Convert.ToInt32(data.value), 0);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [16 设置血量   ] ", takerId, data.value);
                
                // Sets an absolute HP value rather than a change; the AP sync slot is 0.
                skillEffData.addSyncOtTips(Convert.ToInt32(data.value), 0);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_AP)
            {
                if (GameConstant.CombatDebug)    
                    Log.Debug("++++++> Effects_data : Role   [17 设置怒槽   ] ", takerId, data.value);

                skillEffData.addSyncOtTips(0, Convert.ToInt32(data.value));
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_MAX_HP)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [18 设置MaxHP   ] ", takerId, data.value);
                
                // Max HP is written both to the entry and to the live role data, so later displays
                // for that role use the new limit.
                skillEffData.maxHp = Convert.ToInt32(data.value);
                var role = this.combatDelegate.GetRoleById(takerId);
                if (role != null)
                {
                    role.roleData.maxHp = skillEffData.maxHp;
                }
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE_CRIT_NO_HURT) 
            {
                if (GameConstant.CombatDebug)  
                    Log.Debug("++++++> Effects_data : Role   [19 暴击伤血无受伤动作   ] ", takerId, data.value);
                
                skillEffData.addOtTips(System.Math.Abs(Convert.ToInt32(data.value)).ToString(), BloodTextAnim.STRIKE_FLY, BloodTextColor.YELLOW_STRIKE, 8, Convert.ToInt32(data.value), 0);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_FORCE_MOVE)
            {
                // The value is expected as "x,y". Any other part count leaves forceMove false, so
                // no knockback is played later; a part that is not numeric makes Convert.ToInt32
                // throw.
                string[] forceMoveTo = ((string)data.value).Split(',');
                if(forceMoveTo != null && forceMoveTo.Length == 2)
                {
                    skillEffData.forceMove = true;
                    skillEffData.moveToX = Convert.ToInt32(forceMoveTo[0]);
                    skillEffData.moveToY = Convert.ToInt32(forceMoveTo[1]);
                    if (GameConstant.CombatDebug) 
                        Log.Debug("++++++> Effects_data : Role   [20 设置坐标 ] ", takerId, Convert.ToInt32(forceMoveTo[0]), Convert.ToInt32(forceMoveTo[1]));
                }
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_REMOVE_CORPSE)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [移除已死亡角色 21] " + takerId);
                
                // RemoveDieRole is an empty hook here for subclasses; the entry also records the
                // id so playback can remove the corpse.
                RemoveDieRole(takerId);
                skillEffData.removeCorpse = takerId;
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_ATTACK_HURT) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [补充特效：在打击点补充播放] " + takerId);
                
                // Hit-point effects accumulate in a list, while the skill-start and skill-effect
                // names below overwrite one another, so the last entry wins.
                skillEffData.hEffectName.Add((string)data.value);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_START) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [补充特效：在技能开始时播放] " + takerId);

                skillEffData.sEffectName = (string)data.value;
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_EFFECT) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [补充特效：在技能开始播放自带特效时播放] " + takerId);

                skillEffData.eEffectName = (string)data.value;
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_ROLE) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [召唤一个角色到战场上 25] " + takerId);

                // isSummonOn is set before parsing, so a value that is not "x,y" still summons, at
                // 0,0.
                skillEffData.isSummonOn = true;

                string[] onPosition = ((string)data.value).Split(',');

                int x = 0, y = 0;

                if(onPosition != null && onPosition.Length == 2)
                {
                    x = Convert.ToInt32(onPosition[0]);

                    y = Convert.ToInt32(onPosition[1]);
                }

                skillEffData.summonToX = x;

                skillEffData.summonToY = y;
 
                SetSummonPosition(takerId, x, y);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_RESURGENCE) 
            {
                // Revive coordinates are stored only when the value splits into exactly two parts;
                // otherwise nothing is recorded for this entry.
                string[] position = ((string)data.value).Split(',');
                if(position != null && position.Length == 2)
                {
                    skillEffData.resurgenceX = Convert.ToInt32(position[0]);
                    skillEffData.resurgenceY = Convert.ToInt32(position[1]);
                    if (GameConstant.CombatDebug) 
                        Log.Debug("++++++> Effects_data : Role   [26 复活一个角色到指定位置]  ,  ", takerId, Convert.ToInt32(position[0]), Convert.ToInt32(position[1]));
                }
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_TRAP) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("召唤一个陷阱到战场上" );

                string[] trapData = ((string)data.value).Split(',');

                int x = 0, y = 0;

                if(trapData != null && trapData.Length == 2)
                {
                   x =  Convert.ToInt32(trapData[0]);

                   y =  Convert.ToInt32(trapData[1]);
                }

                // The trap position is synced with the manager immediately while the records are
                // folded, before any playback; a malformed value syncs to 0,0.
                combatDelegate.SyncTrapPosition(takerId, x, y);
                    
                skillEffData.trapOnX = x;

                skillEffData.trapOnY = y;

                skillEffData.isTrapOn = true;
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_PARRY) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role  [ 28  格挡] ", takerId);

                skillEffData.addOtTips(APIGame.LOC_TEXT("SKILL_TEXT_003"), BloodTextAnim.UP_FLY_WORD, BloodTextColor.BLUE, 9, 0, 0);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_FORM_CHANGE)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   [形态变化 30]  ", takerId, data.value);

                // Values of zero or below are ignored and leave formChange as it was.
                if (Convert.ToInt32(data.value) > 0)
                {
                    skillEffData.formChange = Convert.ToInt32(data.value);
                }
            } 
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_EFFECT)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role [31 触发一个技能]");

                // Each triggered skill adds one to the counter, which that skill's end report
                // releases; a later entry of the same kind on this taker replaces the stored skill
                // but still counts.
                skillEffData.skillOnEfect = data.value as CombatActionSkillVO;

                // 为Effect End事件计数
                SetActionCount(1, "SKILL_ON_EFFECT");
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_HURT) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role [32 触发一个技能]");

                skillEffData.skillOnHurt = data.value as CombatActionSkillVO;

                // 为HURT End事件计数
                SetActionCount(1, "SKILL_ON_HURT");
            } 
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_STRIKE) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role [33 触发一个技能]");

                skillEffData.skillOnStrike = data.value as CombatActionSkillVO;

                // 为STRIKE End事件计数
                SetActionCount(1, "SKILL_ON_STRIKE");
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_RESERVE) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role [34 召唤一个预备队员到战场上]");

                string[] onPosition = ((string)data.value).Split(',');
                int x = 0, y = 0;

                if(onPosition != null && onPosition.Length == 2)
                {
                    x = Convert.ToInt32(onPosition[0]); 

                    y = Convert.ToInt32(onPosition[1]);
                }
                
                // A reserve summon is not recorded on the entry; only the SetSummonReservePosition
                // hook receives the id and cell, defaulting to 0,0.
                this.SetSummonReservePosition(takerId, x, y);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_BUFF_ON_HURT)
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role [35 在动作的hurt事件，使用buff]");

                // Every on-hurt buff is appended and counted separately, so three such entries add
                // three to the counter.
                skillEffData.buffOnHurt.Add(data.value as CombatActionBuffVO);

                // 为HURT End事件计数
                SetActionCount(1, "BUFF_ON_HURT");
            }  
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_TAG_ON_HURT) 
            {
                // This tag type is only logged; nothing is stored on the entry.
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role [36 在动作的hurt事件，使用tag]");
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_TRAP_ON_HURT) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role [37 在动作的hurt事件，播放trap动作]");

                // AddTrapOnHurt decides whether this trap adds to the counter or merges into one
                // already stored.
                this.AddTrapOnHurt(skillEffData, data.value as CombatActionTrapVO);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_TRAP_WITH_ANIMATION) 
            {
                if (GameConstant.CombatDebug) 
                    Log.Debug("召唤一个陷阱到战场上" );

                string[] trapData = ((string)data.value).Split(',');

                int x = 0, y = 0;

                if(trapData != null && trapData.Length == 2)
                {
                   x =  Convert.ToInt32(trapData[0]);

                   y =  Convert.ToInt32(trapData[1]);
                }

                // Unlike the plain trap summon, no flags are set on the entry; the manager syncs
                // and shows the trap right away.
                this.SummonAndSyncTrap(takerId, x, y);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_TRANSFORM)
            {
                // A transform is counted so the action cannot end before it completes; the id is
                // taken from the data value.
                this.SetActionCount(1, "TRANSFORM_ON_SKILL");
                skillEffData.transFormId = Convert.ToInt32(data.value);
            }
            else if (data.type == CombatConstant.COMBAT_ACTION_EFFECT_REMOVE_TRAP)
            {
                // Only the flag is set here; removal happens during playback.
                skillEffData.removeTrap = true;
            }
            else 
            {
                if(GameConstant.CombatDebug) 
                    Log.Debug("++++++> Effects_data : Role   未处理的类型值 [ Type:   ]", takerId, data.type);
            }
        }
    #endregion
    }

    /// <summary>
    /// Only the first trap for a taker adds to the counter and is stored; later ones append their
    /// effects to it. Example: two trap entries with 2 and 3 effects give one count and a single
    /// TrapOnHurt with 5 effects.
    /// </summary>
    public void AddTrapOnHurt(SkillEffData skillEffData, CombatActionTrapVO actionTrapVO)
    {
        if (skillEffData.trapOnHurt == null)
        {
            this.SetActionCount(1, "TRAP_ON_HURT");
            skillEffData.trapOnHurt = actionTrapVO;
        }
        else
        {
            skillEffData.trapOnHurt.effects.AddRange(actionTrapVO.effects);
        }
    }

    /// <summary>
    /// The position is synced before the trap is shown, so it appears at the new cell.
    /// </summary>
    public void SummonAndSyncTrap(Int32 trapId, Int32 x, Int32 y)
    {
        this.combatDelegate.SyncTrapPosition(trapId, x, y);

        this.combatDelegate.ShowTrapWithSummon(trapId);
    }
    
    /// <summary>
    /// Empty hooks that subclasses override for corpse removal, frame events and summon placement.
    /// </summary>
    public virtual void RemoveDieRole(int roleId) { }

    public virtual void FrameEventCallBack(string eventName, int roleId, object param = null) { }

    public virtual void FrameEventCallBackOther(string eventName, int roleId, object param = null) { }

    public virtual void SetSummonPosition(int roleId, int x, int y) { }

    public virtual void SetSummonReservePosition(int roleId, int x, int y) { }
    #endregion

    /// <summary>
    /// Routes a sound or visual effect frame event to the matching handler; event names other than
    /// the three shown are ignored.
    /// </summary>
    public virtual void SfxFrameCallBack(string eventName, int roleId)
    {
        if (GameConstant.CombatDebug) 
            Log.Debug("<color=green>" + this.GetType().FullName + "</color>------>特效回调 " + eventName + "--> Role: " + roleId);

        if (string.Equals(eventName, Constant.ROLE_ANIMATION_EFFECT_END))
        {
            OnEffectEndEvent(roleId);
        } 
        else if (string.Equals(eventName, Constant.ROLE_ANIMATION_EFFECT_HURT)) 
        {
            OnEffectHurtEvent(roleId);
        } 
        else if (string.Equals(eventName, Constant.ROLE_ANIMATION_EFFECT_STRIKE)) 
        {
            OnEffectStrikeEvent(roleId);
        }
    }

    /// <summary>
    /// Applies every taker's buff changes in stored order, then clears the map so a later zero
    /// count cannot apply them twice.
    /// </summary>
    public virtual void SkillBuffChanges()
    {
        if(this.skillBuffs.Count > 0)
        {
            foreach (var pair in this.skillBuffs)
            {
                foreach (var changes in pair.Value)
                {
                    this.combatDelegate.ChangeBuffByData(pair.Key, changes);
                }
            }
        }

        this.skillBuffs.Clear();
    }

    /// <summary>
    /// Empty hooks; the hurt and strike events reach them through SfxFrameCallBack.
    /// </summary>
    public virtual void OnEffectHurtEvent(int roleId = 0) { }

    public virtual void OnEffectStrikeEvent(int roleId = 0) { }

    /// <summary>
    /// The base end handler releases one count; an override that replaces it without calling this
    /// keeps the action from ending.
    /// </summary>
    public virtual void OnEffectEndEvent(int roleId = 0) 
    { 
        this.SetActionCount(-1, "特效播放完毕");
    }
    
    /// <summary>
    /// 设置动作计数器
    /// 可单独调用
    /// </summary>
    /// <param name="count"></param>
    public virtual void SetActionCount(int count, string tmp = "未知")
    {
        if (count == 0)
        {
            return;
        }

        if(GameConstant.CombatDebug) 
            Log.Debug("<color=green>" + this.GetType().FullName + "</color>" + "<color=red>Count: [" + this.actionCount + "] 调用点: [" + tmp + "] " + count + "</color>");

        this.actionCount += count;

        if (this.actionCount == 0)
        {
            SkillBuffChanges();

            this.combatDelegate.DoAction("Effect END");
        }
    }

    /// <summary>
    /// Empty screen-cover and summon-end hooks for subclasses.
    /// </summary>
    public virtual void CoverBlackEffect() { }

    public virtual void CoverBlackEffectEnd() { }

    public virtual void PassiveCoverBlackEffect() { }

    public virtual void PassiveCoverBlackEffectEnd() { }

    public virtual void SummonRoleEffectEnd(int roleId) { }

    /// <summary>
    /// 按效果播放
    /// </summary>
    public void ProcessEffect()
    {
        // Every taker's data is processed, but the manager's strike call runs only for takers
        // whose role id resolves to a live role object.
        foreach (var effData in this.effectTakers)
        {
            this.ProcessEffectData(effData);

            RoleObject role = this.combatDelegate.GetRoleById(effData.takerId);

            if (role != null)
            {
                this.combatDelegate.SkillAttackStrike(effData);
            }
        }
    }

    public virtual void ProcessEffectData(SkillEffData effData)
    {
        // Each call plays at most one queued HP tip, taken from the front, and leaves the rest for
        // later calls on the same entry.
        effData.isHurtProcess = true;

        // The knockback runs before the tip, so the hurt display follows the role to its new cell.
        if (effData.forceMove)
        {
            this.HitBack(effData);
        }

        SkillTip hpTip = null;

        if (effData.hpTipsArray.Count > 0)
        {
            hpTip = effData.hpTipsArray[0];
            effData.hpTipsArray.RemoveAt(0);
        }

        if (hpTip != null)
        {
            if (GameConstant.CombatDebug)
                Log.Debug("<color=green>" + this.GetType().FullName + "</color>播放受技能影响角色伤血提示: " + effData.takerId);

            this.combatDelegate.PlayHurtAndShowHPTip(effData.takerId, hpTip, false);
        }

        // On-hurt triggers run after the tip on every call, and each is cleared once fired.
        this.EffectOnHurtEvent(effData);
    }

    /// <summary>
    /// Each trigger is cleared after it fires, so a second hurt call on the same entry does not
    /// start the skill, buffs or trap again.
    /// </summary>
    public virtual void EffectOnHurtEvent(SkillEffData effData)
    {
        if (effData.skillOnHurt != null)
        {
            this.SkillOnHurt(effData.skillOnHurt);

            effData.skillOnHurt = null;
        }

        if (effData.buffOnHurt != null && effData.buffOnHurt.Count != 0)
        {
            this.BuffOnHurt(effData.buffOnHurt);

            effData.buffOnHurt.Clear();
        }

        if (effData.trapOnHurt != null)
        {
            this.TrapOnHurt(effData.trapOnHurt);

            effData.trapOnHurt = null;
        }
    }

    /// <summary>
    /// Adds one to the counter for the knockback move and passes this process along with the move.
    /// </summary>
    public virtual void HitBack(SkillEffData effData)
    {
        this.SetActionCount(1, "击退");

        //对象的位置坐标也需要马上修改，因为动作时间不确定，此时怪物已经可以朝着目标进入跑动状态了。
        List<ICoord> pathinto = new List<ICoord>();

        // The path holds a single cell, the destination, and that cell is recorded in
        // roleHitBackTitle before the move starts.
        pathinto.Add(new ICoord(effData.moveToX, effData.moveToY));

        this.roleHitBackTitle[effData.takerId] = new ICoord(effData.moveToX, effData.moveToY);

        this.combatDelegate.SkillHitBack(effData.takerId, pathinto.ToArray(), this.hitBackDuration, this);

        // The fade-in uses the old cell, so it must run before takerPosition is overwritten below.
        this.combatDelegate.DeadRoleStatuWithFadeIn(effData.takerPosition.x, effData.takerPosition.y, 1f);

        // Moving the entry's position and resetting the force-move fields stops a later
        // ProcessEffectData call from knocking the role back again; later lookups by position then
        // match the new cell.
        effData.takerPosition.x = effData.moveToX;

        effData.takerPosition.y = effData.moveToY;

        effData.forceMove = false;

        effData.moveToX = 0;

        effData.moveToY = 0;
    }

    public virtual void SkillOnHurt(CombatActionSkillVO skillOnHurt)
    {
        // The skill's resource names the script class that is created through reflection. It is
        // initialized with this process as its parent and registered under the actor id before
        // OnPlay, so the manager can find it while it plays.
        Skill skill = DataHelper.GetSkill(skillOnHurt.skillId);

        Resource rsc = skill.resource;

        string scriptName = rsc.script;

        if (GameConstant.CombatDebug) 
            Log.Debug("<color=green>" + this.GetType().FullName + "</color>:skillOnHurtskillOnHurt: " + scriptName + "-->" + skillOnHurt.actorId);

        SkillProcess otherSkill = ReflectionHelper.CreateInstance<SkillProcess>(scriptName);
        otherSkill.InitSkill(skill, this.combatDelegate, skillOnHurt.actorId, skillOnHurt.targetId, skillOnHurt, this);
        this.combatDelegate.SetRoleBaseSkill(skillOnHurt.actorId, otherSkill);
        otherSkill.OnPlay();
    }

    /// <summary>
    /// One buff process is created per record from its resource script, bound to this process, and
    /// played with that record.
    /// </summary>
    public virtual void BuffOnHurt(List<CombatActionBuffVO> buffOnHurts)
    {
        foreach(var buffOnHurt in buffOnHurts)
        {
            Resource rsc = DataHelper.GetResource(buffOnHurt.buff);

            string scriptName = rsc.script;

            if (GameConstant.CombatDebug) 
                Log.Debug("<color=green>" + this.GetType().FullName + "</color>:buffOnHurtbuffOnHurt: " + scriptName + "-->" + buffOnHurt.actorId);

            BuffProcess buff = ReflectionHelper.CreateInstance<BuffProcess>(scriptName); 
            buff.InitEffectBuff(this.combatDelegate, buffOnHurt.actorId, this);
            buff.PlayEffect(buffOnHurt);
        }
    }

    /// <summary>
    /// A trap process is constructed directly rather than by script name; it takes the merged trap
    /// record and this process as its parent.
    /// </summary>
    public virtual void TrapOnHurt(CombatActionTrapVO trapOnHurt)
    {
        if (GameConstant.CombatDebug) 
            Log.Debug("<color=green>" + this.GetType().FullName + "</color>:TrapProcess:-->" + trapOnHurt.actorId);

        TrapProcess trap = new TrapProcess();
        trap.InitEffectTrap(this.combatDelegate, trapOnHurt.actorId, trapOnHurt, this);
        trap.PlayEffect();
    }
}
