/*
 * Holds each role's display and arrow settings along with its runtime buff and skill state; the
 * subclasses only change these defaults in their constructors. Buffs live in a dictionary keyed by
 * buff code, normal skills in a list, and one die skill is stored on its own. IsPauseAnimation
 * checks the codes in GameConstant.StoneBuff through ContainsBuff.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *@desc 角色类
 */

public class RoleObject
{
    /**角色最后播放死亡动作死亡*/
    public bool isDiePlay;
    /**角色死亡*/
    public bool isDie;
    /** 箭头类型*/
    public int arrowType;
    /** 箭头时间*/
    public float arrowTime;
    /** 箭头延迟时间*/
    public float arrowDelayTime;
    /** 箭头特效的飞动角度*/
    public float arrowAngle;
    /** 1为箭头形状有角度，0为箭头形状无角度*/
    public int arrowShapeType = 1;
    /** 箭头是否是特效*/
    public bool arrowIsEffect;
    /** 角色行走时间*/
    public float rSpeed = 2;
    /** 行走循环时间*/
    public float walkLoopTime = 1f;
    /** 记录血条高度*/
    public float hpPosY = 100f;
    /** 角色行走方式*/
    public int walkType = Constant.ROLE_MOVE_NORMAL;
    /** 角色寻路方式*/
    public WayPointType wayPointType = WayPointType.Walk;
    /** 是否播放死亡  false为播放死亡  。true为直接隐藏*/
    public bool needDie = true;
    /** 角色运动是否朝向左右方向   */
    public bool needDirection = true;
    /** 角色动作时间初始化*/
    public float reScaleNa = 1f;

    /** 箭头特效的名称（非特效的为飞行效果）*/
    public string arrowName = string.Empty;
    /** 角色SkillArrow的名称（非特效的为飞行效果）*/
    public string skillArrowName = string.Empty;
    /** 箭头飞行的速度*/
    public float arrowSpeed = 40f;


    /** 普通攻击击中特效名称 */
    public string attackHurtEffectName = "common_attack_hurt";
    /** 普通箭击中特效名称 */
    public string arrowHurtEffectName = "common_attack_arrow_hurt";
    /** skillHurtEffectName*/
    public string skillHurtEffectName = "common_attack_hurt";
    /** 角色死亡时国人放出的特效*/
    public string commonFireGethit = "common_fire_Gethit";

    /** 角色起始点播放动画的时间*/
    public float walkStartDuration;
    /** 角色终点播放动画的时间*/
    public float walkEndDuration;

	/**角色资源类*/
	public Resource roleResource;

    /**角色数据*/
    public CombatRoleData roleData;
    /**角色buff*/
    public Dictionary<string, BuffProcess> roleBuffs;
    /** 角色技能*/
    public List<BaseProcess> curRoleSkill;
	/**角色死亡技能*/
	public BaseProcess curRoleDieSkill;

    /// <summary>
    /// Both collections are created here, so the buff and skill methods below can use them without
    /// a null check unless a caller replaces them.
    /// </summary>
    public RoleObject()
    {
        roleBuffs = new Dictionary<string, BuffProcess>();
        curRoleSkill = new List<BaseProcess>();
    }

    /// <summary>
    /// Returns true at the first code from GameConstant.StoneBuff that the role holds. An empty
    /// StoneBuff array gives false.
    /// </summary>
    public bool IsPauseAnimation
    {
        get
        {
            int k = 0;
            string[] currentBuff = GameConstant.StoneBuff;
            for (int n = currentBuff.GetLength(0); k < n; k++)
            {
                if (ContainsBuff(currentBuff[k]))
                {
                    return true;
                }
            }
            return false;
        }
    }


    /**包含某个buff */
    public bool ContainsBuff(string buffCode)
    {
        // A null dictionary counts as holding no buffs.
        if (roleBuffs == null)
        {
            return false;
        }
        if (roleBuffs != null && roleBuffs.ContainsKey(buffCode))
        {
            return true;
        }

        return false;
    }

    /**通过key得到buff*/
    public BuffProcess GetBuffByCode(string buffCode)
    {
        BuffProcess result;
        // If the code is missing, result stays null, so callers get null instead of an exception.
        roleBuffs.TryGetValue(buffCode, out result);
        return result;
    }

    /** 获得buff*/
    public void AddBuff(string key, BuffProcess value)
    {
        // Dictionary.Add throws when the key already exists, so a buff code can be held only once
        // at a time.
        roleBuffs.Add(key, value);
    }

    /**通过key删除buff*/
    public void RemoveBuff(string key)
    {
        // Removing a code that is not present does nothing and raises no error.
        roleBuffs.Remove(key);
    }

    /**删除所有的buff*/
    public void RemoveAllBuffs()
    {
        roleBuffs.Clear();
    }

    /**得到角色技能*/
    public void SetRoleBaseSkill(BaseProcess baseProcess)
    {
        curRoleSkill.Add(baseProcess);
    }

    /**删除技能方法*/
    public void RemoveRoleBaseSkill(BaseProcess baseProcess)
    {
        // The loop runs backwards so that RemoveAt does not shift entries not yet visited. Every
        // skill whose skill.id matches is removed, not only the first one.
        for (int i = curRoleSkill.Count - 1; i >= 0; i--)
        {
            BaseProcess bp = curRoleSkill[i];
            if (bp.skill.id == baseProcess.skill.id)
            {
                curRoleSkill.RemoveAt(i);
            }
        }
    }

    /**  得到角色的死亡技能*/
    public void SetRoleBaseDieSkill(BaseProcess baseProcess)
    {
        // This replaces any earlier die skill, since only one is kept.
        curRoleDieSkill = baseProcess;
    }
}
