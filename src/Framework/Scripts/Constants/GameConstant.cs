using System.Collections.Generic;

/// <summary>
/// Game-wide constants: status and type numbers of the server and config data, and fixed names.
/// </summary>
public static class GameConstant
{
    /// <summary>
    /// Switches the combat scripts' debug logging on.
    /// </summary>
    public static bool CombatDebug = false;

    /// <summary>
    /// The children of a role, trap or block model that effects are bound to, by (int)EffectBindingRoot:
    /// 1 bottom centre, 2 middle centre, 3 top centre, 5 status bar.
    /// </summary>
    public static readonly string[] EffectRoleContainersName =
    {
        "root",
        "bottom_center_point",
        "middle_center_point",
        "top_center_point",
        "top_point",
        "status_bar_point"
    };

    /// <summary>
    /// Layer names; 3 is the layer of the battle board.
    /// </summary>
    public static readonly string[] Layer =
    {
        "Default",
        "FontUI",
        "BackUI",
        "Fight",
        "FightEffect",
        "FightInvisible"
    };

    /// <summary>
    /// Buffs that turn a role to stone or ice: its animation pauses while it has one.
    /// </summary>
    public static readonly string[] StoneBuff =
    {
        "BuffPetrified",
        "BuffFreezing",
        "TspBuffPetrify",
        "TspBuffFreeze"
    };

    /// <summary>
    /// Countries and regions counted as CN on the CN servers.
    /// </summary>
    public static readonly List<string> MERGED_TO_CN_COUNTRIES = new List<string> { "TW", "HK", "MO" };

    // ActorTask.status
    public const int TASK_STATUS_NONE = 0;
    public const int TASK_STATUS_ACCEPT = 1;
    public const int TASK_STATUS_COMPLETED = 2;
    public const int TASK_STATUS_AWARDED = 3;

    // Task.type, the keys of Actor.tasks (task ids are type * 1000 + n)
    public const int TASK_TYPE_NORMAL = 1;
    public const int TASK_TYPE_SPECIAL = 2;
    public const int TASK_TYPE_DAILY = 3;
    public const int TASK_TYPE_RANDOM_DAILY = 4;
    public const int TASK_TYPE_LADDER_SCORE = 6;

    /// <summary>
    /// The special task rewarding the first entry into PvP.
    /// </summary>
    public const int TASK_ID_PVP_FIRST_IN = 2001;

    // Chest.type
    public const int CHEST_TYPE_CARD_REPLACABLE = 2;
    public const int CHEST_TYPE_ONE_OF_TWO = 3;
    public const int CHEST_TYPE_LUCKY = 4;

    // ActorEntrustTaskVO.status
    public const int ENTRUST_TASK_STATUS_AVAILABLE = 0;
    public const int ENTRUST_TASK_STATUS_ACCEPTED = 1;
    public const int ENTRUST_TASK_STATUS_COMPLETED = 2;
    public const int ENTRUST_TASK_STATUS_FAILED = 3;

    /// <summary>
    /// IWatchEntrust.status of a free worker slot.
    /// </summary>
    public const int ENTRUST_WORK_STATUS_FREE = 0;

    // ActorSite.status: -1 locked, 0 open, 1 to 3 the stars won
    public const int SITE_STATUS_NOT_OPEN = -1;
    public const int SITE_STATUS_OPEN = 0;
    public const int SITE_STATUS_PASS_THREE_STAR = 3;

    /// <summary>
    /// The story site whose first win within a day of the account's creation brings the PvP entry bonus.
    /// </summary>
    public const int SITE_ID_PVP = 10115;

    /// <summary>
    /// GameFunction.code of the PvP function.
    /// </summary>
    public const string POP_PVP = "pvp";
}
