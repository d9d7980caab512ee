/// <summary>
/// The numbers the combat script and the servers use for combat types, modes, teams, roles, actions, effects,
/// decisions and results. The JavaScript combat script sends and reads the same values.
/// </summary>
public static class CombatConstant
{
    // Combat types (a battle's or a replay's game type from the server; 0 is a story or training battle).
    public const int COMBAT_TYPE_ARENA = 1;
    public const int COMBAT_TYPE_PVP_LADDER_BASIC = 2;
    public const int COMBAT_TYPE_FRIENDLY_DUEL = 3;
    public const int COMBAT_TYPE_WEEKLY_EVENT = 4;
    public const int COMBAT_TYPE_GUILD_CHAPTER = 5;
    public const int COMBAT_TYPE_ENDLESS = 6;

    // Modes of CombatInitDataVO.mode (0, CombatBridge.InitCombat's default, is the normal mode).
    public const int COMBAT_MODE_LADDER = 1;
    public const int COMBAT_MODE_MINE = 2;
    public const int COMBAT_MODE_ENDLESS = 3;
    public const int COMBAT_MODE_TRIAL = 4;

    // Team ids and roles' teamType: the attacker faces right (1), the defender left (2).
    public const int COMBAT_TEAM_TYPE_ATTACK = 1;
    public const int COMBAT_TEAM_TYPE_DEFENSE = 2;

    // Role types: monster.role_type of the config data (1 a normal monster, 2 a mini boss, 3 a boss), and the heroes.
    public const int COMBAT_ROLE_TYPE_MINI = 2;
    public const int COMBAT_ROLE_TYPE_BOSS = 3;
    public const int COMBAT_ROLE_TYPE_MERCENARY = 4;

    // Skill types: skill.type of the config data.
    public const int SKILL_TYPE_DEFAULT = 1;
    public const int SKILL_TYPE_ULT = 2;
    public const int SKILL_TYPE_PASSIVE = 3;

    // CombatStatusVO.status of a finished battle (2 when the defender wins).
    public const int COMBAT_OVER_ATTACKER_WIN = 1;

    // CombatBridge.CheckOperation's answer (2 also when the script fails).
    public const int OPERATION_OK = 0;
    public const int OPERATION_IGNORE = 1;
    public const int OPERATION_FATAL = 2;

    // CombatActionVO.type: the actions of a combat step.
    public const int COMBAT_ACTION_COMBAT_START = 1;
    public const int COMBAT_ACTION_COMBAT_OVER = 2;
    public const int COMBAT_ACTION_NEW_ROUND = 3;
    public const int COMBAT_ACTION_ROLE_JOIN = 4;
    public const int COMBAT_ACTION_NEXT_EXECUTOR = 5;
    public const int COMBAT_ACTION_SYNC_ROLE = 6;
    public const int COMBAT_ACTION_CLEAN_UP = 7;
    public const int COMBAT_ACTION_GOD = 8;
    public const int COMBAT_ACTION_SERIAL = 9;
    public const int COMBAT_ACTION_TRAP_JOIN = 10;
    public const int COMBAT_ACTION_TRAP_REMOVE = 11;
    public const int COMBAT_ACTION_SUMMON_RESERVE = 12;
    public const int COMBAT_ACTION_SYNC_TRAP = 13;
    public const int COMBAT_ACTION_SIMPLE = 14;
    public const int COMBAT_ACTION_LOAD_RESOURCE = 15;
    public const int COMBAT_ACTION_SURRENDER = 16;
    public const int COMBAT_ACTION_TIMEOUT = 17;
    public const int COMBAT_ACTION_DEFENSE = 18;
    public const int COMBAT_ACTION_MOVE = 19;
    public const int COMBAT_ACTION_WAIT = 20;
    public const int COMBAT_ACTION_SKILL = 21;
    public const int COMBAT_ACTION_HINT = 22;
    public const int COMBAT_ACTION_COATTACK = 23;
    public const int COMBAT_ACTION_BUFF = 24;
    public const int COMBAT_ACTION_TRAP = 25;
    public const int COMBAT_ACTION_EVENT = 26;

    // CombatEffectDataVO.type: what an action does to a role (the numbers BaseProcess logs).
    public const int COMBAT_ACTION_EFFECT_MISS = 0;
    public const int COMBAT_ACTION_EFFECT_RESISTED = 1;
    public const int COMBAT_ACTION_EFFECT_DIE = 3;
    public const int COMBAT_ACTION_EFFECT_REVIVE = 4;
    public const int COMBAT_ACTION_EFFECT_HP_DAMAGE = 10;
    public const int COMBAT_ACTION_EFFECT_HP_HEAL = 11;
    public const int COMBAT_ACTION_EFFECT_AP_DAMAGE = 12;
    public const int COMBAT_ACTION_EFFECT_AP_HEAL = 13;
    public const int COMBAT_ACTION_EFFECT_HP_DAMAGE_CRIT = 14;
    public const int COMBAT_ACTION_EFFECT_HP_DAMAGE_NO_HURT = 15;
    public const int COMBAT_ACTION_EFFECT_HP = 16;
    public const int COMBAT_ACTION_EFFECT_AP = 17;
    public const int COMBAT_ACTION_EFFECT_MAX_HP = 18;
    public const int COMBAT_ACTION_EFFECT_HP_DAMAGE_CRIT_NO_HURT = 19;
    public const int COMBAT_ACTION_EFFECT_FORCE_MOVE = 20;
    public const int COMBAT_ACTION_EFFECT_REMOVE_CORPSE = 21;
    public const int COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_ATTACK_HURT = 22;
    public const int COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_START = 23;
    public const int COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_EFFECT = 24;
    public const int COMBAT_ACTION_EFFECT_SUMMON_ROLE = 25;
    public const int COMBAT_ACTION_EFFECT_RESURGENCE = 26;
    public const int COMBAT_ACTION_EFFECT_SUMMON_TRAP = 27;
    public const int COMBAT_ACTION_EFFECT_PARRY = 28;
    public const int COMBAT_ACTION_EFFECT_FORM_CHANGE = 30;
    public const int COMBAT_ACTION_EFFECT_SKILL_ON_EFFECT = 31;
    public const int COMBAT_ACTION_EFFECT_SKILL_ON_HURT = 32;
    public const int COMBAT_ACTION_EFFECT_SKILL_ON_STRIKE = 33;
    public const int COMBAT_ACTION_EFFECT_SUMMON_RESERVE = 34;
    public const int COMBAT_ACTION_EFFECT_BUFF_ON_HURT = 35;
    public const int COMBAT_ACTION_EFFECT_TAG_ON_HURT = 36;
    public const int COMBAT_ACTION_EFFECT_TRAP_ON_HURT = 37;
    public const int COMBAT_ACTION_EFFECT_SUMMON_TRAP_WITH_ANIMATION = 38;
    public const int COMBAT_ACTION_EFFECT_TRANSFORM = 39;
    public const int COMBAT_ACTION_EFFECT_REMOVE_TRAP = 40;

    // CombatDecisionVO.action: what a role does on its turn.
    public const int COMBAT_DECISION_ATTACK = 1;
    public const int COMBAT_DECISION_MOVE = 2;
    public const int COMBAT_DECISION_DEFENSE = 3;
    public const int COMBAT_DECISION_WAIT = 4;
    public const int COMBAT_DECISION_AUTO = 5;
    public const int COMBAT_DECISION_TERMINATE = 6;

    // CombatActivityTileVO.t: a tile the executor can reach, or attack from with full or half effect.
    public const int ACTIVITY_TILE_TYPE_MOVE = 1;
    public const int ACTIVITY_TILE_TYPE_FULL = 2;
    public const int ACTIVITY_TILE_TYPE_HALF = 3;

    /// <summary>
    /// The action order bar (buildSerialBehaviorsJSON): CombatSerialElementVO.type (1 a hero, 2 a round mark)
    /// and CombatSerialActionUnitVO.b, what an element does in the bar.
    /// </summary>
    public static class CombatSerialType
    {
        public const int HERO = 1;

        public const int JOIN = 1;
        public const int MOVE = 2;
        public const int DEAD = 3;
    }
}
