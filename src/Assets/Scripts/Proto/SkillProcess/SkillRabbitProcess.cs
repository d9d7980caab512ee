/*
 * Drives three rabbit skills built around drone buffs whose codes are "BuffRabbitUAV" plus a slot
 * number, one per entry in skillData.slots. SkillRabbitAssault summons any missing drones and
 * switches every drone to attack. It then waits for all summon and attack callbacks to come back
 * through OnBuffAnimationCallback, hides the drones and fires its arrow. SkillRabbitGo sends the
 * drones it already has straight to attack, and fires once they finish and its frame point has
 * arrived. SkillRabbitUAV only plays the summon animation and holds the pending action count until
 * the summon-end callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillRabbitAssault : SkillProcess
{
    /// <summary>
    /// Buff codes of drones the attacker does not carry yet; StartUAV creates one buff for each.
    /// </summary>
    private List<string> summonUAVs;
    /// <summary>
    /// Summon-end callbacks still awaited; every drone switches to attack when this reaches zero.
    /// </summary>
    private int summonUAVCount;
    /// <summary>
    /// Attack-end callbacks still awaited, one per slot; the arrow waits for this to reach zero.
    /// </summary>
    private int attackUAVCount;
    
    public SkillRabbitAssault()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }
    
    /// <summary>
    /// Counters are reset here so each run starts from zero; drone setup waits until
    /// CoverBlackEffectEnd.
    /// </summary>
    public override void OnPlay()
    {
        summonUAVs = new List<string>();
        summonUAVCount = 0;
        attackUAVCount = 0;
        CoverBlackEffect();
    }
    
    public override void CoverBlackEffectEnd()
    {
        base.CoverBlackEffectEnd();
        StartUAV();
    }
    
    private void StartUAV()
    {
        // With no slots there is nothing to summon or wait for, so the skill ends at once.
        if (skillData == null || skillData.slots == null || skillData.slots.Count == 0)
        {
            Log.Error("没有无人机可以使用");
            SkillActionEnd();
            return;
        }

        foreach (int slot in skillData.slots)
        {
            string key = string.Format("BuffRabbitUAV{0}", slot);
            BuffProcess buff = attackRole.GetBuffByCode(key);
            // Drones already present as buffs on the attacker are reused; only the missing ones
            // are summoned.
            if (buff == null)
            {
                summonUAVs.Add(key);
            }
        }

        // Example: slots [1,2,3] with BuffRabbitUAV2 already present give summonUAVCount 2 and
        // attackUAVCount 3. Two summon-end callbacks switch all three drones to attack, and three
        // attack-end callbacks release the arrow.
        summonUAVCount = summonUAVs.Count;
        attackUAVCount = skillData.slots.Count;

        // There are no summons to wait for, so every drone attacks now; otherwise OnBuffSummonEnd
        // makes this switch.
        if (summonUAVs.Count == 0)
        {
            foreach (int slot in skillData.slots)
            {
                string key = string.Format("BuffRabbitUAV{0}", slot);
                combatDelegate.SetBuffState(attack, key, BuffState.attack);
            }
        }else
        {
            foreach (string key in summonUAVs)
            {
                // The buff code doubles as the class name that ReflectionHelper instantiates.
                BuffProcess buffPro = ReflectionHelper.CreateInstance<BuffProcess>(key);
                buffPro.InitEffectBuff(combatDelegate, attack, null);
                buffPro.CreateBuff();
            }
        }
    }
    
    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        // The arrow runs as a coroutine on APIGame so it can wait for the drone callbacks.
        APIGame.Instance().StartCoroutine(StartArrow());
    }
    
    public override void OnBuffAnimationCallback(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.BUFF_ATTACK_END))
        {
            OnBuffAttackEnd();
        }
        else if (eventName.Equals(Constant.BUFF_SUMMON_END))
        {
            OnBuffSummonEnd();
        }
        
    }
    
    public void OnBuffAttackEnd()
    {
        attackUAVCount--;
    }
    
    public void OnBuffSummonEnd()
    {
        summonUAVCount--;

        // Only the callback that brings the count to exactly zero sends the drone of every slot to
        // attack, reused ones included.
        if (summonUAVCount == 0)
        {
            foreach (int slot in skillData.slots)
            {
                string key = string.Format("BuffRabbitUAV{0}", slot);
                combatDelegate.SetBuffState(attack, key, BuffState.attack);
            }
        }
    }
    
    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);
        foreach (int slot in skillData.slots)
        {
            string key = string.Format("BuffRabbitUAV{0}", slot);
            // Shows the drones again, which StartArrow hid before the arrow flew.
            combatDelegate.SetBuffVisible(attack, key, true);
        }
        SetActionCount(-1, "弓箭运行完毕");
    }
    
    IEnumerator StartArrow()
    {
        // Raised before the wait, so the skill stays pending while drones are still animating;
        // PlayArrowEnd lowers it again.
        SetActionCount(1, "弓箭运行");
        
        yield return new WaitUntil(canStartArrow);
        
        foreach (int slot in skillData.slots)
        {
            string key = string.Format("BuffRabbitUAV{0}", slot);
            combatDelegate.SetBuffVisible(attack, key, false);
        }

        CreateArrow("change_skill_arrow", attackRole.arrowType, attackRole.arrowSpeed,
            attackRole.arrowAngle, attack, target, "attackpoint", "middle_center_point", attackRole.arrowIsEffect);
    }

    bool canStartArrow()
    {
        return summonUAVCount <= 0 && attackUAVCount <= 0;
    }
}

public class SkillRabbitGo : SkillProcess
{
    private int attackUAVCount;
    private bool pointEventReceive;
    
    public SkillRabbitGo()
    {
        attackUAVCount = 0;
        pointEventReceive = false;
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }
    
    public override void OnPlay()
    {
        PlaySkillAction();
        StartUAV();
    }
    
    private void StartUAV()
    {
        if (skillData == null || skillData.slots == null || skillData.slots.Count == 0)
        {
            Log.Error("没有无人机可以使用");
            SkillActionEnd();
            return;
        }

        // One attack-end callback is expected per slot; the raised count is lowered in
        // PlayArrowEnd after the arrow lands.
        attackUAVCount = skillData.slots.Count;
        SetActionCount(1, "弓箭运行");

        foreach (int slot in skillData.slots)
        {
            string key = string.Format("BuffRabbitUAV{0}", slot);
            combatDelegate.SetBuffState(attack, key, BuffState.attack);
        }
    }
    
    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        // UAVAttackEnd also requires this flag, so the arrow never fires before this frame point.
        pointEventReceive = true;
        APIGame.Instance().StartCoroutine(StartArrow());
    }
    
    public override void OnBuffAnimationCallback(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.BUFF_ATTACK_END))
        {
            attackUAVCount--;
        }
    }
    
    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        string effectName = attackRole.arrowHurtEffectName;
        // Same-team targets get a fixed hurt effect in place of the arrow hurt effect.
        if (attackRole.roleData.teamType == targetRole.roleData.teamType)
        {
            effectName = "change_attack_hurt_1";
        }
        CreateAttackSfx(effectName, false);
        SetActionCount(-1, "弓箭运行完毕");
    }
    
    IEnumerator StartArrow()
    {
        yield return new WaitUntil(UAVAttackEnd);
        
        foreach (int slot in skillData.slots)
        {
            string key = string.Format("BuffRabbitUAV{0}", slot);
            combatDelegate.SetBuffVisible(attack, key, false);
        }

        // The arrow name depends on skill power; for example, power 2 gives "change_arrow_02".
        string arrowName = string.Format("change_arrow_0{0}", skillData.power);
        CreateArrow(arrowName, attackRole.arrowType, attackRole.arrowSpeed,
            attackRole.arrowAngle, attack, target, "attackpoint", "middle_center_point", attackRole.arrowIsEffect);
    }
    
    bool UAVAttackEnd()
    {
        return attackUAVCount <= 0 && pointEventReceive;
    }
}

public class SkillRabbitUAV : SkillProcess
{
    public SkillRabbitUAV()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }
    
    public override void OnPlay()
    {
        // The raised count is lowered only when a buff reports BUFF_SUMMON_END.
        SetActionCount(1, "召唤无人机");
        PlaySkillAction();
    }

    public override void OnBuffAnimationCallback(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.BUFF_SUMMON_END))
        {
            SetActionCount(-1, "召唤无人机结束");
        }
    }
    
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        SkillBuffChanges();
    }
    
    public override void SkillBuffChanges()
    {
        // The buff results queued for each taker are applied in order, then the queue is cleared
        // so a second call changes nothing.
        if (skillBuffs.Count > 0)
        {
            foreach (var taker in skillBuffs)
            {
                foreach (var statusResult in taker.Value)
                {
                    combatDelegate.ChangeBuffByData(taker.Key, statusResult);
                }
            }
            skillBuffs.Clear();
        }
    }
}
