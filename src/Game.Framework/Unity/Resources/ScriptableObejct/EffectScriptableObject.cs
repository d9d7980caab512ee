using UnityEngine;

/// <summary>
/// Asset that configures one effect: the prefab, what it binds to, its timing and its playback
/// flags. DelayTime, EffectHurtTime, EffectStrikeTime and EffectEndStrikeTime are floats, but
/// FramePlayTime counts whole frames. Instances are listed in ModelCollect.effectScriptableObjects.
/// </summary>
public class EffectScriptableObject : ScriptableObject
{

    /// <summary>
    /// 特效预制体
    /// </summary>
    public GameObject EffectPrefab;

    /// <summary>
    /// 特效类型(特殊类型的需要单独扩展)
    /// </summary>
    public EffectDetailType EffectDetailType;

    /// <summary>
    /// 延迟时间
    /// </summary>
    public float DelayTime;

    /// <summary>
    /// 播放时间(帧)
    /// </summary>
    public int FramePlayTime;

    /// <summary>
    /// 特效绑定的动画类型
    /// </summary>
    public EffectBindingAnimation BindingAnimation;

    /// <summary>
    /// 特效绑定的对象
    /// </summary>
    public EffectBindingRoot BindingRoot;

    /// <summary>
    /// 特效绑定的骨骼
    /// </summary>
    public string BoneRoot;

    /// <summary>
    /// 如果配置此选项则意味着绑定所有的人物动作
    /// </summary>
    [Header("如果配置此选项则意味着绑定所有的人物动作")]
    public bool CommonEffect = false;

    /// <summary>
    /// 是否彻底销毁
    /// </summary>
    public bool CompleteDestory = false;

    /// <summary>
    /// 是否循环播放
    /// </summary>
    public bool Loop = false;

    /// <summary>
    /// effect_hurt
    /// </summary>
    [Header("effect_hurt")]
    public float EffectHurtTime;

    /// <summary>
    /// effect_strike
    /// </summary>
    [Header("effect_strike")]
    public float EffectStrikeTime = 0.1f;

    /// <summary>
    /// effect_end
    /// </summary>
    [Header("effect_end")]
    public float EffectEndStrikeTime = 0.8f;

    /// <summary>
    /// 特效会随模型缩放
    /// </summary>
    [Header("特效会随模型缩放")]
    public bool IsFollowModelScale = false; //特效跟随模型缩放

    /// <summary>
    /// 是否受力影响
    /// </summary>
    [Header("是否受力影响")]
    public bool NeedDirection = false;

    /// <summary>
    /// 特效类型
    /// </summary>
    public EffectType EffectType = EffectType.FightEffect_role;

    /// <summary>
    /// The way the role must face for the effect to show
    /// </summary>
    public EffectDirection effectDirection;
}
