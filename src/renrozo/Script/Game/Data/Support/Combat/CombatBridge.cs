/*
 * Wraps a JavaScript combat engine behind typed C# calls. The first GetInstance decrypts a key
 * into _ds, starts JsEngine, installs requireJsMod as its module loader and loads the normal
 * combat scripts. Modules come from a downloaded hotfix file or a bundled resource, decrypted with
 * _ds. NewCombatManager or CombatSerializer put an object in the JS global combatManager, and the
 * per-combat methods then call its ...Json functions. Arguments go in as JSON strings, and each
 * reply is read as a success flag in res[0] plus a JSON payload in res[1]. Engine exceptions pass
 * through HelpJSException and are rethrown.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton whose state lives in two static fields and the JS global scope, so every instance
/// method acts on whatever object global.combatManager holds at the time of the call.
/// </summary>
public class CombatBridge
{
    /// <summary>
    /// Assigned on the first GetInstance call, so the setup inside the null check runs once for the
    /// process.
    /// </summary>
    private static CombatBridge _instance;
    /// <summary>
    /// Module decryption key. It must be set before any require runs, because requireJsMod uses it
    /// for every module text it returns.
    /// </summary>
    private static string _ds;

    /// <summary>
    /// Private, so GetInstance is the only way to get an instance and to trigger the one-time
    /// engine setup.
    /// </summary>
    private CombatBridge()
    {
    }

    public static CombatBridge GetInstance()
    {
        if (_instance == null)
        {
            _instance = new CombatBridge();

            // The key is decrypted first because the require('combat') triggered by
            // ChangeCombatMode below already goes through requireJsMod, which needs _ds.
            TextAsset textAsset = Resources.Load<TextAsset>("Base64Code");
            _ds = Xxtea.XXTEA.DecryptBase64StringToString(textAsset.text, "Base64String");

            // The extension, SearchPath and requireProc are set in this order before any script is
            // required; requireJsMod builds its file and resource paths from SearchPath.
            JsEngine.GetInstance().Init(".js");
            JsEngine.SearchPath = "js";
            JsEngine.requireProc = requireJsMod;
            // Selects the regular script set so the global aliases used by CallGlobalFunction
            // exist as soon as GetInstance returns.
            _instance.ChangeCombatMode(false);
        }

        return _instance;
    }

    /// <summary>
    /// Switches which loaded script set backs the JS globals. Each branch requires its module at
    /// most once, caching the resulting CombatManager, CombatUtil and CombatSerializer under
    /// global.combatPretest or global.combat. It then repoints the three globals and the flat
    /// aliases (buildSerialBehaviorsJSON, getVersion, spitFireLineUpTargetsJson,
    /// whirlySandClockPathJson, combatSerializerEncode/Decode). Switching back and forth reuses the
    /// cached objects rather than re-running the module. An existing global.combatManager is left
    /// as it is; a later NewCombatManager builds one from the newly selected class.
    /// </summary>
    public void ChangeCombatMode(bool ladderPreTest)
    {
        if (ladderPreTest)
        {
            // The three names are captured right after require('combat_preTest') and stored under
            // global.combatPretest, so later switches to this mode skip the require.
            JsEngine.GetInstance().ExecuteString(@"
            if (!global.combatPretest) {
                require('combat_preTest');
                global.combatPretest = {
                    CombatManager: CombatManager,
                    CombatUtil: CombatUtil,
                    CombatSerializer: CombatSerializer
                };
            }
            global.CombatManager = global.combatPretest.CombatManager;
            global.CombatUtil = global.combatPretest.CombatUtil;
            global.CombatSerializer = global.combatPretest.CombatSerializer;
            global.buildSerialBehaviorsJSON = global.CombatManager.buildSerialBehaviorsJSON;
            global.getVersion = global.CombatManager.getVersion;
            global.spitFireLineUpTargetsJson = global.CombatUtil.spitFireLineUpTargetsJson;
            global.whirlySandClockPathJson = global.CombatUtil.whirlySandClockPathJson;
            global.combatSerializerEncode = global.CombatSerializer.encode;
            global.combatSerializerDecode = global.CombatSerializer.decode;");
        }
        else
        {
            // Same steps as the pretest branch, but it caches under global.combat and uses the
            // 'combat' module, which GetInstance loads by default.
            JsEngine.GetInstance().ExecuteString(@"
            if (!global.combat) {
                require('combat');
                global.combat = {
                    CombatManager: CombatManager,
                    CombatUtil: CombatUtil,
                    CombatSerializer: CombatSerializer
                };
            }
            global.CombatManager = global.combat.CombatManager;
            global.CombatUtil = global.combat.CombatUtil;
            global.CombatSerializer = global.combat.CombatSerializer;
            global.buildSerialBehaviorsJSON = global.CombatManager.buildSerialBehaviorsJSON;
            global.getVersion = global.CombatManager.getVersion;
            global.spitFireLineUpTargetsJson = global.CombatUtil.spitFireLineUpTargetsJson;
            global.whirlySandClockPathJson = global.CombatUtil.whirlySandClockPathJson;
            global.combatSerializerEncode = global.CombatSerializer.encode;
            global.combatSerializerDecode = global.CombatSerializer.decode;");
        }
    }

    /// <summary>
    /// Module loader that JsEngine calls through requireProc. For example, with modId "combat" and
    /// SearchPath "js" it first looks for the file js/combat.txt under Hotfix.downloadedPath. If
    /// that file is missing, it loads the TextAsset at Resources path js/combat. Either text is
    /// base64 XXTEA ciphertext, which is decrypted with _ds before the engine receives it.
    /// </summary>
    private static string requireJsMod(string modId)
    {
        string text;
        // ".txt" is added only for the on-disk copy; the Resources fallback below uses the path
        // without an extension, as Resources.Load expects.
        string filename = Path.Combine(Path.Combine(Hotfix.downloadedPath, JsEngine.SearchPath), modId) + ".txt";
        if (File.Exists(filename))
        {
            text = File.ReadAllText(filename);
        }
        else
        {
            filename = Path.Combine(JsEngine.SearchPath, modId);
            // Resources.Load returns null for an unknown path, so reading .text then throws a
            // NullReferenceException for a module that exists in neither place.
            text = Resources.Load<TextAsset>(filename).text;
        }
        // Both sources go through the same decryption, so a downloaded file must be encrypted with
        // the same key as the bundled assets.
        text = Xxtea.XXTEA.DecryptBase64StringToString(text, _ds);
        return text;
    }

    public void NewCombatManager()
    {
        // Replaces any previous combat state with a fresh instance of whichever CombatManager
        // class ChangeCombatMode last selected.
        JsEngine.GetInstance().ExecuteString(string.Format("global.combatManager = new CombatManager();"));
    }

    /// <summary>
    /// 战斗录像解压缩获取战斗数据
    /// </summary>
    /// <param name="resultData"></param>
    /// <returns></returns>
    public CombatStepVO CombatSerializer(string resultData, bool needCombatStart = false)
    {
        // Rebuilds global.combatManager from a recorded combat, replacing the current one.
        // JSON.Encode turns resultData into a quoted, escaped string literal so it can be embedded
        // in the script text.
        JsEngine.GetInstance().ExecuteString(string.Format("global.combatManager = global.combatSerializerDecode({0});", JSON.Encode(resultData)));
        List<object> parms = new List<object>();
        parms.Add(needCombatStart);

        try
        {
            // Kill estimation output is switched on for the decoded manager before the first step
            // is fetched.
            object[] killEstimationRes = JsEngine.GetInstance().CallObjectFunction("combatManager", "setOutputKillEstimation", new List<object>() { true });
            // getReinitStepJson receives needCombatStart as its only argument and returns the step
            // that the restored combat resumes from.
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "getReinitStepJson", parms);
            // res[0] is the engine's success flag and res[1] is the JSON payload; a false flag or
            // a null payload becomes a null result here.
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }

            return JSON.Decode<CombatStepVO>(res[1].ToString());
        }
        catch (CombatEngineException jsex)
        {
            // HelpJSException only logs, and only in combat debug mode; the bare throw then passes
            // the original exception and stack to the caller.
            HelpJSException(jsex);

            throw;
        }
    }
    /// <summary>
    /// 初始化战斗
    /// </summary>
    /// <param name="initTeamAttack">进攻方信息： 布阵名称，英雄信息（ID，等级，升阶，星级，经验值，拥有技能及等级，装备及等级，增益，位置坐标映射）</param>
    /// <param name="initTeamDefense">防守方信息：同上</param>
    /// <param name="initMap">关卡信息（名称，位置）</param>
    /// <param name="randomNumberList">随机时浮点数序列</param>
    /// <param name="mode">测试用</param>
	public CombatStepVO InitCombat(CombatInitTeamVO initTeamAttack, CombatInitTeamVO initTeamDefense, CombatInitMapVO initMap, List<float> randomNumberList, int roundLimit, int mode = 0, bool needTrap = false, bool outputKillEstimation = true, string paramsJSON = "")
    {
        // Team, map and random-number inputs cross into JS as JSON strings, while the scalar
        // options go as plain values.
        string teamAttackString = JSON.Encode(initTeamAttack);
        string teamDefenseString = JSON.Encode(initTeamDefense);
        string mapString = JSON.Encode(initMap);
        string randomString = JSON.Encode(randomNumberList);

        // initCombatJson reads these nine values by position. outputKillEstimation is appended
        // after paramsJSON although it comes before it in the C# signature, so parms must keep
        // this order.
        List<object> parms = new List<object>();
        parms.Add(teamAttackString);
        parms.Add(teamDefenseString);
        parms.Add(mapString);
        parms.Add(randomString);
        parms.Add(roundLimit);
        parms.Add(mode);
        parms.Add(needTrap);
        parms.Add(paramsJSON);
        parms.Add(outputKillEstimation);

        try
        {
            // For this single site id, analytics flow events are sent just before and just after
            // the engine call.
            if (initMap.siteId == 10101)
            {
                APIGame.ddnaManager.SendGameFlow("GAMEFLOW_COMBAT_INIT_A");
            }
            // Runs on the manager created beforehand; the JS side keeps the initialised combat
            // inside global.combatManager for the later step calls.
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "initCombatJson", parms);

            GetCombatReport(true, true);
            if (initMap.siteId == 10101)
            {
                APIGame.ddnaManager.SendGameFlow("GAMEFLOW_COMBAT_INIT_B");
            }
            // The flag is checked only after the report call and the second flow event, so both
            // run even when initialisation fails.
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                if (GameConstant.CombatDebug) Log.Debug("call js initCombat ERROR");
                return null;
            }
            // With combat debug on, the raw step JSON is logged before it is decoded.
            if (GameConstant.CombatDebug) Log.Debug(res[1].ToString());
            return JSON.Decode<CombatStepVO>(res[1].ToString());
        }
        catch (CombatEngineException jsex)
        {
            HelpJSException(jsex);

            throw;
        }
    }

    /// <summary>
    /// 角色信息
    /// </summary>
    /// <returns></returns>
    public CombatInitDataVO GetInitData()
    {
        List<object> parms = new List<object>();
        // Reads role data from the current manager; it returns null on a false flag or an empty
        // payload.
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "getInitDataJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }

        return JSON.Decode<CombatInitDataVO>(res[1].ToString());
    }

    /// <summary>
    /// 下一步
    /// </summary>
    /// <param name="isAuto"></param>
    /// <returns></returns>
    public CombatStepVO NextStep(bool isAuto)
    {
        List<object> parms = new List<object>();
        // isAuto is the only argument passed to nextStepJson; each call advances the JS combat and
        // returns the resulting step.
        parms.Add(isAuto);

        try
        {
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "nextStepJson", parms);
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }

            return JSON.Decode<CombatStepVO>(res[1].ToString());
        }
        catch (CombatEngineException jsex)
        {
            HelpJSException(jsex);

            throw;
        }
    }
    /// <summary>
    /// 对当前战斗内容进行压缩，得到战斗报告
    /// </summary>
    /// <param name="representable">逐帧播放</param>
    /// <param name="replayable">可回放</param>
    /// <returns></returns>
    public CombatReportVO GetCombatReport(bool representable = false, bool replayable = false)
    {
        // Both flags are passed through in order; the (true, true) form is the one this class uses
        // after init, in debug reports and when rotate or estimate calls fail.
        List<object> parms = new List<object>();
        parms.Add(representable);
        parms.Add(replayable);
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "getCombatReportJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }

        return JSON.Decode<CombatReportVO>(res[1].ToString());
    }

    /// <summary>
    /// Computes action units from two serial element snapshots through the global
    /// buildSerialBehaviorsJSON alias rather than the combatManager instance.
    /// </summary>
    public List<CombatSerialActionUnitVO> BuildSerialBehaviors(List<CombatSerialElementVO> oldElements, List<CombatSerialElementVO> newElements)
    {
        List<object> parms = new List<object>();
        string oldtxt = JSON.Encode(oldElements);
        parms.Add(oldtxt);
        string newtxt = JSON.Encode(newElements);
        parms.Add(newtxt);
        // The third argument is always an empty JSON array literal, so only the old and new
        // element lists vary.
        parms.Add("[]");


        try
        {
            object[] res = JsEngine.GetInstance().CallGlobalFunction("buildSerialBehaviorsJSON", parms);

            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }

            var ss = JSON.Decode<List<CombatSerialActionUnitVO>>(res[1].ToString());
            return ss;
        }
        catch (CombatEngineException jsex)
        {
            HelpJSException(jsex);

            throw;
        }
    }

    /// <summary>
    /// 执行行动，可达坐标数组，可攻击坐标数组，无法攻击英雄列表
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public List<ICoord> GetReachableTiles(int id)
    {
        List<object> parms = new List<object>();
        parms.Add(id);

        // Asks the current manager for tiles for the unit with this id and decodes them as a
        // coordinate list; a failed call or null payload gives null.
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "getReachableTilesJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }
        var ss = JSON.Decode<List<ICoord>>(res[1].ToString());
        return ss;
    }

    /// <summary>
    /// 角色在地图上移动时的展示坐标
    /// </summary>
    /// <param name="executorId"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public List<ICoord> GetMovingPath(int executorId, int x, int y)
    {
        List<object> parms = new List<object>();
        // The executor id and target (x, y) are passed as plain ints; the decoded list keeps the
        // order in which the engine returns the coordinates.
        parms.Add(executorId);
        parms.Add(x);
        parms.Add(y);

        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "getMovingPathJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }
        var ss = JSON.Decode<List<ICoord>>(res[1].ToString());
        return ss;
    }

    /// <summary>
    /// 火炮角色派系技能穿刺目标
    /// </summary>
    /// <param name="dx">方向转向量</param>
    /// <param name="dy">方向转向量</param>
    /// <param name="actorTile">火炮角色所在坐标</param>
    /// <param name="tiles">目标集合坐标</param>
    /// <returns></returns>
    public List<ICoord> SpitFireLineUpTargets(int dx, int dy, ICoord actorTile, List<ICoord> tiles)
    {
        // dx and dy go as plain ints, while the actor tile and target tiles are JSON-encoded. The
        // call goes to the CombatUtil alias, not to the manager instance.
        List<object> parms = new List<object>();
        parms.Add(dx);
        parms.Add(dy);
        parms.Add(JSON.Encode(actorTile));
        parms.Add(JSON.Encode(tiles));
        object[] res = JsEngine.GetInstance().CallGlobalFunction("spitFireLineUpTargetsJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }
        var ss = JSON.Decode<List<ICoord>>(res[1].ToString());
        return ss;
    }

    public List<ICoord> WhirlySandClockPath(int dx, int dy, ICoord actorTile)
    {
        // Same call shape as SpitFireLineUpTargets without a target list, using the
        // whirlySandClockPathJson alias into CombatUtil.
        List<object> parms = new List<object>();
        parms.Add(dx);
        parms.Add(dy);
        parms.Add(JSON.Encode(actorTile));
        object[] res = JsEngine.GetInstance().CallGlobalFunction("whirlySandClockPathJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }
        var ss = JSON.Decode<List<ICoord>>(res[1].ToString());
        return ss;
    }

    /// <summary>
    /// 活动瓦片坐标
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public List<CombatActivityTileVO> GetActivityTiles(int id, bool useUlt = false)
    {
        List<object> parms = new List<object>();
        // useUlt is the second argument, so the same id can yield different tiles with and without
        // it.
        parms.Add(id);
        parms.Add(useUlt);

        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "getActivityTilesJson", parms);

        bool hasret = (bool)res[0];
        if (!hasret)
        {
            return null;
        }

        // After a true flag the payload is decoded directly, without the separate null check used
        // by most readers here.
        return JSON.Decode<List<CombatActivityTileVO>>(res[1].ToString());
    }

    public List<CombatActivityTileVO> RotateActivityTiles(List<CombatActivityTileVO> path)
    {
        List<object> parms = new List<object>();
        // The list is JSON-encoded, sent to rotateReachableTilesJson and decoded back as activity
        // tile records.
        parms.Add(JSON.Encode(path));
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "rotateReachableTilesJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            // On failure a full replayable report is requested before returning null; the rotate,
            // estimate and serial-number calls below follow the same pattern.
            GetCombatReport(true, true);
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }
        return JSON.Decode<List<CombatActivityTileVO>>(res[1].ToString());
    }

    /// <summary>
    /// 创建操作Deciison
    /// </summary>
    /// <param name="moveX">移动后的角色 x，y</param>
    /// <param name="moveY"></param>
    /// <param name="targetX">攻击目标的角色  x，y</param>
    /// <param name="targetY"></param>
    /// <param name="booluseUlt">为使用替代技能</param>
    /// <returns></returns>
	public string CreateAttackOperation(int moveX, int moveY, int targetX, int targetY, bool booluseUlt = false)
    {
        // Operation builders return the engine's JSON string as it is, undecoded, which matches
        // the string parameter taken by ExecuteUserOperation, CheckOperation and RotateOperation.
        // Arguments go in the order move x, move y, target x, target y, useUlt.
        List<object> parms = new List<object>();
        parms.Add(moveX);
        parms.Add(moveY);
        parms.Add(targetX);
        parms.Add(targetY);
        parms.Add(booluseUlt);

        try
        {
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "createAttackOperationJson", parms);
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }
            return res[1].ToString();
        }
        catch (CombatEngineException jsex)
        {
            HelpJSException(jsex);

            throw;
        }
    }
    /// <summary>
    /// 创建移动操作：行动
    /// </summary>
    /// <param name="x">移动目标坐标  x，y</param>
    /// <param name="y"></param>
    /// <returns></returns>
	public string CreateMoveOperation(int x, int y)
    {
        // Only the destination (x, y) is sent; what moves is decided by the current state of the
        // JS manager.
        List<object> parms = new List<object>();
        parms.Add(x);
        parms.Add(y);

        try
        {
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "createMoveOperationJson", parms);
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }
            return res[1].ToString();
        }
        catch (CombatEngineException jsex)
        {
            HelpJSException(jsex);

            throw;
        }
    }
    /// <summary>
    /// 防御操作
    /// </summary>
    /// <returns></returns>
    public string CreateDefenseOperation()
    {
        // No arguments are passed, so the resulting operation depends only on the current state of
        // the JS manager.
        List<object> parms = new List<object>();

        try
        {
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "createDefenseOperationJson", parms);
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }
            return res[1].ToString();
        }
        catch (CombatEngineException jsex)
        {
            HelpJSException(jsex);

            throw;
        }
    }
    /// <summary>
    /// 等待操作
    /// </summary>
    /// <returns></returns>
    public string CreateWaitOperation()
    {
        // Same pattern as CreateDefenseOperation: an empty argument list and a raw JSON string, or
        // null on failure.
        List<object> parms = new List<object>();

        try
        {
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "createWaitOperationJson", parms);
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }
            return res[1].ToString();
        }
        catch (CombatEngineException jsex)
        {
            HelpJSException(jsex);

            throw;
        }
    }
    /// <summary>
    /// 后备成员参战
    /// </summary>
    /// <param name="moveX"></param>
    /// <param name="moveY"></param>
    /// <param name="reserveId"></param>
    /// <returns></returns>
    public string CreateSummonReserveOperation(int moveX, int moveY, int reserveId)
    {
        // The target tile comes first and reserveId last, matching the order of
        // createSummonReserveOperationJson's parameters.
        List<object> parms = new List<object>();
        parms.Add(moveX);
        parms.Add(moveY);
        parms.Add(reserveId);

        try
        {
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "createSummonReserveOperationJson", parms);
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }
            return res[1].ToString();
        }
        catch (CombatEngineException jsex)
        {
            HelpJSException(jsex);

            throw;
        }
    }
    /// <summary>
    /// 自动操作
    /// </summary>
    /// <returns></returns>
    public string CreateAutoOperation()
    {
        // The engine builds the whole operation itself from an empty argument list; the string is
        // returned undecoded.
        List<object> parms = new List<object>();

        try
        {
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "createAutoOperationJson", parms);
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }
            return res[1].ToString();
        }
        catch (CombatEngineException jsex)
        {
            HelpJSException(jsex);

            throw;
        }
    }
    /// <summary>
    /// 终止操作
    /// </summary>
    /// <returns></returns>
    public string CreateTerminateOperation()
    {
        // Built like the other operations; the resulting string still has to go through
        // ExecuteUserOperation.
        List<object> parms = new List<object>();

        try
        {
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "createTerminateOperationJson", parms);
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }
            return res[1].ToString();
        }
        catch (CombatEngineException jsex)
        {
            HelpJSException(jsex);

            throw;
        }
    }

    /// <summary>
    /// 执行操作
    /// </summary>
    /// <param name="userOperation"></param>
    public CombatStepVO ExecuteUserOperation(string userOperation)
    {
        List<object> parms = new List<object>();
        parms.Add(userOperation);

        try
        {
            // Times the engine call. A call taking over 3000 ms, for example 3200 ms, logs a
            // marker line with the elapsed milliseconds.
            long kk = TimeUtil.Milliseconds;
            object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "executeUserOperationJson", parms);
            var uk = TimeUtil.Milliseconds - kk;
            if (uk > 3000)
            {
                Log.Debug("+++++++++++++++++++++++++++++++++++++++++++++++++", uk);
            }
            // This line is logged on every call that returns from the engine, whatever the
            // duration.
            Log.Debug("CallObjectFunction end");
            bool hasret = (bool)res[0];
            if (!hasret)
            {
                return null;
            }

            if (res[1] == null)
            {
                return null;
            }
            return JSON.Decode<CombatStepVO>(res[1].ToString());
        }
        catch (CombatEngineException jsex)
        {
            // The failing operation string is passed along so the debug report records it in
            // userOperations.
            HelpJSException(jsex, userOperation);

            throw;
        }
    }

    /// <summary>
    /// 获取可执行的位置序列号
    /// </summary>
    /// <returns></returns>
    public int GetActionSerialNumber()
    {
        List<object> parms = new List<object>();
        // Returns 0 both for a failed call and for a null payload, so a caller cannot tell those
        // cases from a real serial number of 0.
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "getActionSerialNumber", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            GetCombatReport(true, true);
            return 0;
        }

        if (res[1] == null)
        {
            return 0;
        }

        // Convert.ToInt32 accepts whatever numeric type the engine returns; a double 2.5 would
        // round to 2 and 3.5 to 4 (rounding half to even).
        return Convert.ToInt32(res[1]);
    }

    public CombatStepVO RotateStep(CombatStepVO oldStep)
    {
        List<object> parms = new List<object>();
        // The whole step is sent as JSON and a rotated copy is decoded back; a failed call gives
        // null rather than the input step.
        parms.Add(JSON.Encode(oldStep));
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "rotateStepJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            GetCombatReport(true, true);
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }
        return JSON.Decode<CombatStepVO>(res[1].ToString());
    }

    public string RotateOperation(string oldDecicion)
    {
        List<object> parms = new List<object>();
        // The operation string is passed as it is and the rotated string comes back undecoded.
        parms.Add(oldDecicion);
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "rotateOperationJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            GetCombatReport(true, true);
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }
        return res[1].ToString();
    }

    public List<ICoord> RotatePath(List<ICoord> path)
    {
        List<object> parms = new List<object>();
        // The coordinate list is JSON-encoded and the rotated list is decoded back in the order
        // the engine returns it.
        parms.Add(JSON.Encode(path));
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "rotatePathJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            GetCombatReport(true, true);
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }
        return JSON.Decode<List<ICoord>>(res[1].ToString());
    }

    public List<ICoord> RotateReachableTiles(List<ICoord> path)
    {
        List<object> parms = new List<object>();
        parms.Add(JSON.Encode(path));
        // Same round trip as RotatePath, but through rotateReachableTilesJson.
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "rotateReachableTilesJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            GetCombatReport(true, true);
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }
        return JSON.Decode<List<ICoord>>(res[1].ToString());
    }

    public ICoord Rotate(int x, int y)
    {
        List<object> parms = new List<object>();
        parms.Add(x);
        parms.Add(y);
        // Rotates a single (x, y); on failure the caller gets null, not the unrotated point.
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "rotateJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            GetCombatReport(true, true);
            return null;
        }

        if (res[1] == null)
        {
            return null;
        }
        return JSON.Decode<ICoord>(res[1].ToString());
    }

    public int CheckOperation(string opeartion)
    {
        List<object> parms = new List<object>();
        parms.Add(opeartion);
        // The operation string is sent unchanged and the engine's answer is turned into an int by
        // Utils.CheckInt.
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "checkOperationJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            GetCombatReport(true, true);
            // A failed call returns 2, which is the same value as an engine result of 2.
            return 2;
        }

        return Utils.CheckInt(res[1]);
    }

    public IntJsonMap<CombatEstimateResultRoleVO> EstimateSkillResult(int executorId, int targetX, int targetY, bool useUlt = false)
    {
        List<object> parms = new List<object>();
        parms.Add(executorId);
        parms.Add(targetX);
        parms.Add(targetY);
        parms.Add(useUlt);

        // The arguments are executor id, target x, target y and useUlt. The result is an int-keyed
        // map of CombatEstimateResultRoleVO entries.
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "estimateSkillResultJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            GetCombatReport(true, true);
            return null;
        }

        return JSON.Decode<IntJsonMap<CombatEstimateResultRoleVO>>(res[1].ToString());
    }

    public CombatEstimateResultRoleVO EstimateRoleInfo(int executorId)
    {
        List<object> parms = new List<object>();
        parms.Add(executorId);
        // Returns a single role estimate for executorId, or null after requesting a report when
        // the call fails.
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "estimateRoleInfoJson", parms);
        bool hasret = (bool)res[0];
        if (!hasret)
        {
            GetCombatReport(true, true);
            return null;
        }

        return JSON.Decode<CombatEstimateResultRoleVO>(res[1].ToString());
    }
    public List<ICoord> GetNeighbourTiles(int x, int y)
    {
        List<object> parms = new List<object>();
        parms.Add(x);
        parms.Add(y);

        // Calls getNeighbourTiles (no Json suffix) and decodes the payload as a coordinate list
        // for the tiles around (x, y).
        object[] res = JsEngine.GetInstance().CallObjectFunction("combatManager", "getNeighbourTiles", parms);

        bool hasret = (bool)res[0];

        return JSON.Decode<List<ICoord>>(res[1].ToString());
    }

    public string GetVersion()
    {
        List<object> parms = new List<object>();
        // Uses the global getVersion alias, so it reports the version of the script set that
        // ChangeCombatMode last selected.
        object[] res = JsEngine.GetInstance().CallGlobalFunction("getVersion", parms);
        bool hasret = (bool)res[0];

        return res[1].ToString();
    }

    /// <summary>
    /// Does something only in combat debug mode. It fetches a replayable report, adds the failing
    /// operation string (if any) to its userOperations, and logs the exception message with the
    /// encoded report. It swallows nothing, because every catch block here rethrows after calling
    /// it.
    /// </summary>
    public void HelpJSException(CombatEngineException jsex, string useroperation = "")
    {
        if (GameConstant.CombatDebug)
        {
            var report = GetCombatReport(true, true);
            if (!string.IsNullOrEmpty(useroperation))
            {
                report.userOperations.Add(useroperation);
            }
            string reportjson = "[CombatEngineException]"+jsex.Message + "[report:]" + JSON.Encode(report);
            Log.Debug("[CombatEngineException]", reportjson);
        }
    }

}
