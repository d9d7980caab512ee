/*
 * Reads and writes per-actor combat settings in PlayerPrefs, under keys made of a fixed prefix
 * followed by GameData.actorId. The readers for auto ult, misoperation and passive effect seed a
 * missing key from the matching GameConfig.Channel flag and write it back, so after the first read
 * the channel default no longer changes that actor's setting. Values are stored as 1 or 0, and a
 * reader treats any stored number other than 1 as off.
 */
using UnityEngine;
public class CombatUtil {
    public CombatUtil() {}

    /// <summary>
    /// 自动大招
    /// </summary>
    public static bool IsAutoUlt() {
        int isAuto = 0;
        // Key example: actor 42 reads PREFS_KEY_AUTO_ULT42, so each actorId gets its own setting.
        if (PlayerPrefs.HasKey("PREFS_KEY_AUTO_ULT" + GameData.actorId)) {
            isAuto = PlayerPrefs.GetInt("PREFS_KEY_AUTO_ULT" + GameData.actorId);
        } else {
            if (GameConfig.Channel.isAutoUlt) {
                isAuto = 1;
            }
            // Writes the default even when it is 0, so HasKey is true from now on and the channel
            // flag is not consulted again for this actor.
            PlayerPrefs.SetInt("PREFS_KEY_AUTO_ULT" + GameData.actorId, isAuto);
        }
        return isAuto == 1;
    }
    public static void SetAutoUlt(bool isAuto) {
        var val = isAuto ? 1 : 0;
        PlayerPrefs.SetInt("PREFS_KEY_AUTO_ULT" + GameData.actorId, val);
    }
    
    /// <summary>
    /// 死亡预报
    /// </summary>
    public static bool IsDeadPredict() {
        return true;
    }
    public static void SetDeadPredict(bool isDeadPredict) {
        var val = isDeadPredict ? 1 : 0;
        PlayerPrefs.SetInt("PREFS_KEY_DEAD_PREDICT" + GameData.actorId, val);
    }
    
    /// <summary>
    /// 误操作优化
    /// </summary>
    public static bool IsMisoperation() {
        int isMiso = 0;
        if (PlayerPrefs.HasKey("PREFS_KEY_MISOPERATION" + GameData.actorId)) {
            isMiso = PlayerPrefs.GetInt("PREFS_KEY_MISOPERATION" + GameData.actorId);
        } else {
            if (GameConfig.Channel.isMisoperation) {
                isMiso = 1;
            }
            PlayerPrefs.SetInt("PREFS_KEY_MISOPERATION" + GameData.actorId, isMiso);
        }
        return isMiso == 1;
    }
    public static void SetMisoperation(bool isMisoperation) {
        var val = isMisoperation ? 1 : 0;
        PlayerPrefs.SetInt("PREFS_KEY_MISOPERATION" + GameData.actorId, val);
    }
    
    /// <summary>
    /// 被动特效
    /// </summary>
    public static bool IsPassiveEffect() {
        int isEffect = 0;
        if (PlayerPrefs.HasKey("PREFS_KEY_PASSIVE_EFFECT" + GameData.actorId)) {
            isEffect = PlayerPrefs.GetInt("PREFS_KEY_PASSIVE_EFFECT" + GameData.actorId);
        } else {
            if (GameConfig.Channel.isPassiveEffect) {
                isEffect = 1;
            }
            PlayerPrefs.SetInt("PREFS_KEY_PASSIVE_EFFECT" + GameData.actorId, isEffect);
        }
        return isEffect == 1;
    }
    public static void SetPassiveEffect(bool isPassiveEffect) {
        var val = isPassiveEffect ? 1 : 0;
        PlayerPrefs.SetInt("PREFS_KEY_PASSIVE_EFFECT" + GameData.actorId, val);
    }
}
