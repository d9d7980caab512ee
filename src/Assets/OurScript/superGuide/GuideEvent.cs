/*
 * Handles guide steps dispatched on GuideManager.eventGo, each carrying an int from the guide
 * data, such as a combat id, module argument, delay, or animation key. Start must run before any
 * step is dispatched, because it loads the combat table and registers every listener. Steps that
 * finish later signal the guide by dispatching guideSuccessEvent: the wait, the animation, and the
 * rename once renaming succeeds. The two bool checks work as vetoes, where a handler may only
 * clear the ref flag.
 */
using System;
using UnityEngine;
using superFunction;
using superTween;
using gameObjectFactory;
using System.Collections.Generic;
using DG.Tweening;

public class GuideEvent {
    public const string COMBAT_EVENT = "combat";
    public const string TALK_EVENT = "talk";
    public const string INTRO_EVENT = "intro";
    public const string WAIT_EVENT = "wait";
    public const string RENAME_EVENT = "rename";
    public const string CHECK_NAME = "checkName";
    public const string CHECK_START = "checkStart";
    public const string CHESS_GUIDE_EVENT = "chessGuide";
    public const string SHOW_ANIMATION = "showAnimation";

    public const string RENAME_SUCCESS_EVENT = "renameSuccessEvent";

    /// <summary>
    /// Keyed by guide combat id; Combat indexes it directly, so an unknown id throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, GuideCombat> guideCombatDic;

    public void Start() {
        guideCombatDic = DataHelper.GetGuideCombatDic();

        GameObject _go = GuideManager.eventGo;
        SuperFunction.Instance.AddEventListener<int>(_go, COMBAT_EVENT, Combat);
        SuperFunction.Instance.AddEventListener<int>(_go, TALK_EVENT, Talk);
        SuperFunction.Instance.AddEventListener<int>(_go, INTRO_EVENT, Intro);
        SuperFunction.Instance.AddEventListener<int>(_go, WAIT_EVENT, OnWaitEvent);
        SuperFunction.Instance.AddEventListener<int>(_go, RENAME_EVENT, Rename);
        SuperFunction.Instance.AddEventListener<int>(_go, CHESS_GUIDE_EVENT, OnChessGuideEvent);
        SuperFunction.Instance.AddEventListener<int>(_go, SHOW_ANIMATION, OnShowAnimationEvent);

        // These listeners receive the flag by ref and only ever set it to false, so the
        // dispatcher's value stays unchanged unless a check fails.
        SuperFunction.Instance.AddEventListener<bool>(_go, CHECK_NAME, CheckName);
        SuperFunction.Instance.AddEventListener<bool>(_go, CHECK_START, CheckStart);
    }

    private void Combat(int _index, int _data) {
        GameUtil.StartGuideCombat(guideCombatDic[_data]);
    }

    private void Talk(int _index, int _data) {
        APIGame.moduleManager.DispaterEventToModule("TalkModule","TalkModule_show",_data);
    }

    private void Intro(int _index, int _data) {
        APIGame.moduleManager.DispaterEventToModule("IntroModule", "IntroModule_show", _data);
    }

    private void OnWaitEvent(int index, int data) {
        // Data is in milliseconds; for example, 1500 becomes a 1.5 second delay before the guide
        // is told the step succeeded.
        SuperTween.Instance.DelayCall(data / 1000.0f, () => {
            SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "guideSuccessEvent");
        });
    }

    private void OnChessGuideEvent(int eventIndex, int data) {
        Log.Debug("OnChessGuideEvent:", data);
        var autoChessGuideData = GameData.autoChessGuideData;
        // Rejects negative or too-large indices before the guide data array is read.
        if (data < 0 || data >= autoChessGuideData.Length) {
            throw new IndexOutOfRangeException("index out of chessGuideData: " + data);
        }
        APIGame.viewModelManager.autoChessViewModel.autoChessStatusVo = autoChessGuideData[data];
        // Notifies after the assignment so listeners read the newly set guide state.
        APIGame.viewModelManager.autoChessViewModel.autoChessStatusVo.Notify("AUTOCHESS_DATA_CHANGED", null);
    }

    /// <summary>
    /// Maps SHOW_ANIMATION data to a static animation; key 1 is the only entry, and other keys are
    /// ignored by OnShowAnimationEvent.
    /// </summary>
    private static Dictionary<int, Action> _animations = new Dictionary<int, Action>() {
        {1, autochess_handbook_1}
    };

    /// <summary>
    /// Places the loaded object in the front canvas container. After a 1.1 second delay, it shrinks
    /// the object to 0.2 scale while moving it onto btn_info over 0.3 seconds. On completion it
    /// destroys the object and dispatches both guideSuccessEvent and an event named after this
    /// animation. If btn_info is missing, the object is destroyed and neither event is sent.
    /// </summary>
    public static void autochess_handbook_1() {
        GameObjectFactory.Instance.GetGameObject("autochess_handbook_1", (GameObject go) => {
            go.transform.SetParent(APIGame.viewManager.CanvasFrontContainer, false);
            var target = GameObject.Find("btn_info");
            if (target == null) {
                Log.Error("autochess_handbook_1 target not found.");
                GameObject.Destroy(go);
                return;
            }
            go.transform.DOScale(Vector3.one * .2f, 0.3f).SetDelay(1.1f);
            go.transform.DOMove(target.transform.position, 0.3f).SetDelay(1.1f).OnComplete(() => {
                GameObject.Destroy(go);
                SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "guideSuccessEvent");
                SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "autochess_handbook_1");
            });            
        });        
    }

    private void OnShowAnimationEvent(int eventIndex, int data) {
        Action animation;
        if (_animations.TryGetValue(data, out animation)) {
            animation();
        }
    }

    private void Rename(int _index, int _data) {
        APIGame.viewManager.ShowView<ChangeNameView>(_data);

        // The lookups come after ShowView, so they depend on the view's objects already being in
        // the scene; tagging them GUIDE_CLICK marks them as the guide's click targets.
        GameObject changeNameInputField = GameObject.Find("ChangeNameInputField");
        publicTools.PublicTools.SetTag(changeNameInputField, "GUIDE_CLICK");

        GameObject changeNameBt = GameObject.Find("ChangeNameBt2");
        publicTools.PublicTools.SetTag(changeNameBt, "GUIDE_CLICK");

        SuperFunction.SuperFunctionCallBack0 OnSuccess = (_index2) => {
            publicTools.PublicTools.SetTag(changeNameInputField, publicTools.PublicTools.NORMAL_TAG_NAME);
            publicTools.PublicTools.SetTag(changeNameBt, publicTools.PublicTools.NORMAL_TAG_NAME);
            SuperFunction.Instance.DispatchEvent(GuideManager.eventGo, "guideSuccessEvent");
        };

        // Registered once, so a later RENAME_SUCCESS_EVENT does not run the tag restore or the
        // success dispatch again.
        SuperFunction.Instance.AddOnceEventListener(GuideManager.eventGo, RENAME_SUCCESS_EVENT, OnSuccess);
    }

    private void CheckName(int _index, ref bool _b) {
        // When noname is false the actor already has a name, so the flag is cleared to veto the
        // step.
        if (GameData.actor.noname == false) {
            _b = false;
        }
    }

    private void CheckStart(int _index, ref bool _b) {
        // When CheckHeroIsNew(101, 1L) returns false, the start check is vetoed.
        bool isNew = GameUtil.CheckHeroIsNew(101, 1L);
        if (isNew == false) {
            _b = false;
        }
    }
}
