using UnityEngine;
using System;

/// <summary>
/// Carries the start and end positions of a flying product, plus an untyped payload that readers
/// must cast.
/// </summary>
public class GamePruduct{
    /// <summary>
    /// 初始化NGUI物体
    /// </summary>
    public Vector3 startGO;
    /// <summary>
    /// 移动到NGUI的物体
    /// </summary>
    public Vector3 endGO;
    /// <summary>
    /// 表示product 的類
    /// </summary>
    public System.Object data;
}

/// <summary>
/// Each constant's value is identical to its own name. PRODUCT_DROP and GOLD_DROP share a
/// description but are distinct strings.
/// </summary>
public class GameAward {

    /// <summary>
    /// 棋盤動畫
    /// </summary>
    public const string PRODUCT_DROP = "PRODUCT_DROP";
    /// <summary>
    /// 棋盤動畫
    /// </summary>
    public const string GOLD_DROP = "GOLD_DROP";

    /// <summary>
    /// 物体飞到目标动画
    /// </summary>
    public const string GOLD_ARRIVE_ANIMATOR = "GOLD_ARRIVE_ANIMATOR";

    /// <summary>
    /// 物体飞到目标动画
    /// </summary>
    public const string DIAMOND_ARRIVE_ANIMATOR = "DIAMOND_ARRIVE_ANIMATOR";

    /// <summary>
    /// 物体飞到目标动画
    /// </summary>
    public const string EXP_ARRIVE_ANIMATOR = "EXP_ARRIVE_ANIMATOR";

    /// <summary>
    /// 物体飞到目标动画
    /// </summary>
    public const string GUILDPOINT_ARRIVE_ANIMATOR = "GUILDPOINT_ARRIVE_ANIMATOR";

    /// <summary>
    /// 物体飞到mainCity目标动画
    /// </summary>
    public const string GUILDPOINT_ARRIVE_MAINCITY_ANIMATOR = "GUILDPOINT_ARRIVE_MAINCITY_ANIMATOR";
    
    /// <summary>
    /// 物体飞到mainCity目标动画
    /// </summary>
    public const string TASKPOINT_ARRIVE_ANIMATOR = "TASKPOINT_ARRIVE_ANIMATOR";

    public int targetType {
        get;
        set;
    }

    /// <summary>
    /// product的数值
    /// </summary>
    public int targetNumber {
        get;
        set;
    }

    /// <summary>
    /// 目标终点坐标
    /// </summary>
    public Vector3 endTransform {
        get;
        set;
    }

    /// <summary>
    /// 目标起始点坐标
    /// </summary>
    public Vector3 startTransform {
        get;
        set;
    }
}
