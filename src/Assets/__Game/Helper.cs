/*
 * Holds shared constants for combat presentation: move and arrow type codes, rich-text templates
 * for crystal, chest and arena card icons, role animation names, names for movement, effect and
 * buff events, ult effect keys with their asset names, and endless-boss states. Nothing here has
 * behaviour; the values only matter where other code uses them, so changing one changes every use
 * at once. The const strings are copied into calling code at compile time, while the static fields
 * are read at runtime and, not being readonly, can be reassigned.
 */
using System;
using UnityEngine;

public class Constant
{
    /// <summary>
    /// Movement type codes 1 to 3; the same numbers reappear in other code families here, so a
    /// value only means something within its own group.
    /// </summary>
    public static int ROME_MOVE_TYPE_NORMAL = 1;
    public static int ROME_MOVE_TYPE_MOVE_AFTER_FLY = 2;//移动后飞行
    public static int ROME_MOVE_TYPE_MOVE_AND_FLY = 3;//移动的同时飞行

    /// <summary>
    /// Arrow type 0 sits apart from arrow types 1 to 6 further down; together they form one
    /// numbering.
    /// </summary>
    public static int FLY_ARROW_TYPE_NORMAL = 0;

    /// <summary>
    /// Rich-text snippets: an img tag scaled to 0.8, then a $&lt;1&gt; token and a trailing space.
    /// Being const, they can also be used in attribute arguments and switch cases.
    /// </summary>
    public const String CRYSTAL_VALUE_01 = "<img src=tiny_icon_crystal scale=0.8/>$<1> ";
    public const String CHEST_TEXT_01 = "<img src=shop_left_treasure_box scale=0.8/>$<1> ";

    /// <summary>
    /// Arena templates 09 to 13 differ only in the card image index, 0 to 4.
    /// </summary>
    public const String ARENA_TEXT_09 = "<img src=arena_card_0 scale=0.8/>$<1> ";
    public const String ARENA_TEXT_10 = "<img src=arena_card_1 scale=0.8/>$<1> ";
    public const String ARENA_TEXT_11 = "<img src=arena_card_2 scale=0.8/>$<1> ";
    public const String ARENA_TEXT_12 = "<img src=arena_card_3 scale=0.8/>$<1> ";
    public const String ARENA_TEXT_13 = "<img src=arena_card_4 scale=0.8/>$<1> ";
    /// <summary>
    /// Each value is the literal string itself, with no prefix or suffix added here; attack and
    /// attack_1, or skill and skill_1, are separate names.
    /// </summary>
    public static String ROLE_ANIMATION_STAND = "stand";
    public static String ROLE_ANIMATION_WALK_START = "walk_start";
    public static String ROLE_ANIMATION_WALK = "walk";
    public static String ROLE_ANIMATION_WALK_LOOP = "walk_loop";
    public static String ROLE_ANIMATION_WALK_END = "walk_end";
    public static String ROLE_ANIMATION_WALK_PREPARE = "walk_prepare";
    public static String ROLE_ANIMATION_WALK_OVER = "walk_over";
    public static String ROLE_ANIMATION_DIE = "die";
    public static String ROLE_ANIMATION_ATTACK = "attack";
    public static String ROLE_ANIMATION_HURT = "hurt";
    public static String ROLE_ANIMATION_ATTACK_1 = "attack_1";
    public static String ROLE_ANIMATION_IDLE_1 = "idle_1";
    public static String ROLE_ANIMATION_CHEER = "cheer";
    public static String ROLE_ANIMATION_SKILL = "skill";
    public static String ROLE_ANIMATION_SKILL_LOOP = "skill_loop";
    public static String ROLE_ANIMATION_SKILL_1 = "skill_1";
    public static String ROLE_ANIMATION_SKILL_1_LOOP = "skill_1_loop";
    public static String ROLE_ANIMATION_SKILL_1_START = "skill_1_start";
    public static String ROLE_ANIMATION_SKILL_1_END = "skill_1_end";
    public static String ROLE_ANIMATION_SKILL_2 = "skill_2";
    public static String ROLE_ANIMATION_SKILL_3 = "skill_3";
    public static String ROLE_ANIMATION_SKILL_4 = "skill_4";
    public static String ROLE_ANIMATION_SKILL_PREPARE = "skill_prepare";
    public static String ROLE_ANIMATION_SKILL_START = "skill_start";
    public static String ROLE_ANIMATION_SKILL_END = "skill_end";
    public static String ROLE_ANIMATION_SKILL_OVER = "skill_over";
    public static String ROLE_ANIMATION_ATTACK_END = "attack_end";
    public static String ROLE_ANIMATION_ATTACK_START = "attack_start";
    public static String ROLE_ANIMATION_ATTACK_PREPARE = "attack_prepare";
    public static String ROLE_ANIMATION_ATTACK_OVER = "attack_over";
    public static String ROLE_ANIMATION_ATTACK_LOOP = "attack_loop";
    public static String ROLE_ANIMATION_START = "start";
    public static String ROLE_ANIMATION_ATTACK_HURT = "attack_hurt";
    public static String ROLE_ANIMATION_ATTACK_STRIKE = "attack_strike";
    public static String ROLE_ANIMATION_ATTACK_EFFECT = "attack_effect";
    public static String ROLE_ANIMATION_EFFECT_HURT = "effect_hurt";
    public static String ROLE_ANIMATION_EFFECT_STRIKE = "effect_strike";
    public static String ROLE_ANIMATION_EFFECT_START = "effect_start";
    public static String ROLE_ANIMATION_EFFECT_END = "effect_end";
    public static String ROLE_ANIMATION_POINT = "point";
    public static String ROLE_ANIMATION_SUMMON = "summon";
    public static String ROLE_ANIMATION_SUMMON_1 = "summon_1";
    public static String ROLE_ANIMATION_APPEAR = "appear";
    public static String ROLE_ANIMATION_EFFECT = "effect";
    
    /// <summary>
    /// Further names for boss, skill proc, form change and skill summon, with the proc names using
    /// the same prepare/start/end/over suffixes as the skill names above.
    /// </summary>
    public static String ROLE_ANIMATION_BOSS = "boss";
    public static String ROLE_ANIMATION_SKILL_PROC = "skill_proc";
    public static String ROLE_ANIMATION_SKILL_PROC_PREPARE = "skill_proc_prepare";
    public static String ROLE_ANIMATION_SKILL_PROC_START = "skill_proc_start";
    public static String ROLE_ANIMATION_SKILL_PROC_END = "skill_proc_end";
    public static String ROLE_ANIMATION_SKILL_PROC_OVER = "skill_proc_over";
    public static String ROLE_ANIMATION_FORM_CHANGE = "form_change";
    public static String ROLE_ANIMATION_SKILL_SUMMON = "skill_summon";
    public static String ROLE_ANIMATION_SKILL_SUMMON_1 = "skill_summon_1";
    
    
    /// <summary>
    /// These are event names rather than animation names. Values such as arrow_end or move_end do
    /// not follow the ROLE_ANIMATION naming, and ROLE_MOVE_START/END drop the role_ prefix that the
    /// other role events carry.
    /// </summary>
    public static String ARROW_MOVE_END = "arrow_end";
    public static String WAVE_MOVE_END = "wave_move_end";

    public static String LINE_EFFECT_REACH_TARGET = "line_effect_reach_target";
    public static String LINE_EFFECT_END = "line_effect_end";
    public static String ROLE_SKILL_MOVE_END = "role_skill_move_end";
    public static String ROLE_SKILL_MOVE_TOPOINT_END = "role_skill_move_topoint_end";
    public static String ROLE_HIT_BACK = "role_hit_back";
    public static String ROLE_MOVE_START = "move_start";
    public static String ROLE_MOVE_END = "move_end";
    public static String ROLE_MOVE_WALK_END = "role_move_walk_end";
    public static String ROLE_MOVE_PATH_CHANGE = "role_move_path_change";
    public static String ARROW_MOVE_PATH_CHANGE = "arrow_move_path_change";
    public static String WAVE_MOVE_PATH_CHANGE = "wave_move_path_change";

    public static String ROLE_SKILL_HOOK_END = "role_skill_hook_end";
    public static String ROLE_SKILL_FORMCHANGE_END = "role_skill_formchange_end";
    public static String ROLE_THROW_OUT_END = "role_throw_out_end";
    public static String BUFF_SUMMON_END = "buff_summon_end";
    public static String BUFF_ATTACK_END = "buff_attack_end";
    public static String BUFF_DEFENSE_END = "buff_defense_end";

    /// <summary>
    /// Arrow type codes continue from FLY_ARROW_TYPE_NORMAL = 0; a new type needs a value not
    /// already used in 0 to 6.
    /// </summary>
    public static int FLY_ARROW_TYPE_BY_POINT = 1;
    public static int FLY_ARROW_TYPE_TO_BEZIER = 2;
    public static int FLY_ARROW_TYPE_TO_HEIGHT_BEZIER = 3;
    public static int FLY_ARROW_TYPE_TO_LIGHTING = 4;
    public static int FLY_ARROW_TYPE_TO_BEZIER_TIME = 5;
    public static int FLY_ARROW_TYPE_TO_LINE = 6;

    /// <summary>
    /// Role move codes 1 to 5, separate from the ROME_MOVE_TYPE codes even though both use 1 to 3.
    /// </summary>
    public static int ROLE_MOVE_NORMAL = 1;
    public static int ROLE_MOVE_PREPARE_OVER = 2;
    public static int ROLE_MOVE_PREPARE_START_END_OVER = 3;
    public static int ROLE_MOVE_START_END = 4;
    public static int ROLE_MOVE_START_LOOP_END = 5;

    public static int ROLE_TAG_FLY_ID = 4;

    public static int ATTACK_ANIMATION_TYPE_POINT = 1;//hit point
    public static int ATTACK_ANIMATION_TYPE_START = 2;//attack start
    public static int ATTACK_ANIMATION_TYPE_END = 3;//attack end

    /// <summary>
    /// Each ult effect key is paired with the asset name on the line after it; keep the _01 and _02
    /// pairs in step.
    /// </summary>
    public static string ULT_EFFECT_01 = "ult_effect_01";
    public static string ULT_EFFECT_ASSETS_01 = "common_effect_ult_prepare_attachment_01";

    public static string ULT_EFFECT_02 = "ult_effect_02";
    public static string ULT_EFFECT_ASSETS_02 = "common_effect_ult_prepare_attachment_02";

    //无尽之战BOSS
    public static int ENDLESS_BOSS_FIGHT = 1;
    public static int ENDLESS_BOSS_RESERVE = 2;
    /// <summary>
    /// Has no initializer, so it holds 0 until something assigns it; as a static field that is not
    /// readonly, it can be changed at runtime.
    /// </summary>
    public static int ENDLESS_BOSS_DIE;
}
