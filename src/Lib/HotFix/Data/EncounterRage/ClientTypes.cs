/*
 * Sets up two game data types. The first fixes the projectile and hit-effect setup of one
 * mercenary: a Bezier-path arrow shown as an effect, speed 20 and angle 0. The second is a named
 * rule whose check expression is evaluated by CheckerFactory.
 */
using System;
using UnityEngine;


// 飞行弓箭（默认）
public class MercenaryFaerieDragon : RoleObject
{
    public MercenaryFaerieDragon()
    {
        this.arrowName = "faeriedragon_attack_arrow";                      // 飞行道具任务名
        this.arrowIsEffect = true;                                      // 箭是做特效表现
        this.attackHurtEffectName = "faeriedragon_attack_1_hurt";          // 攻击受击特效名
        this.arrowHurtEffectName = "faeriedragon_attack_arrow_hurt";       // 飞行道具受击特效名
        this.arrowSpeed = 20f;                                             // 箭速
        this.arrowAngle = 0f;                                              // 箭方向角度
        this.arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
        this.rSpeed = 4f;
    }
}

// 公共规则
public class Condition : CModel
{
    public Condition()
    { }

    // 规则编码
    public String code { get; set; }

    // 表达式
    public String check { get; set; }

    // 条件描述
    public String description { get; set; }

    // 根据条件表达式做检查
    public virtual bool Check(object data = null)
    {
        // The result depends only on the stored check expression and the optional data; a null
        // data argument is passed through to the factory unchanged.
        return CheckerFactory.Check(check, data);
    }
}
