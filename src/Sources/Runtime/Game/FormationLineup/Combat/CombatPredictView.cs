/*
 * Shows a two-sided combat forecast panel with damage, defences, HP and AP before and after,
 * dodge, crit and an optional skill for our unit and the opposing unit. Static entry points drive
 * it: ShowEstimate packs both results into Data and reshows the view, OnEnter fades it in and
 * fills each side, and ClickUpEstimate or HideEstimate fade it out and then hide it. The canvas
 * group, predict type, pending delayed-hide id, show flag and fade tween are static, so every call
 * works on one shared panel state. SetPredictType should run before showing, because it decides
 * both how the panel fades in and how a release hides it.
 */
using System;
using DG.Tweening;
using superTween;
using UnityEngine;
using UnityEngine.UI;

public class CombatPredictView : BaseView
{
    public const string UI_RES_NAME = "CombatPredictPanel";

    /// <summary>
    /// Shared by every instance and created once, on the first Init, as a component of that
    /// instance's GameObject; SetFade and HideEstimate dereference it, so they need Init to have
    /// run first.
    /// </summary>
    private static CanvasGroup _canvasGroup;
    private GameObject _oursPredict;
    private GameObject _theirsPredict;

    const UITextStyleType UPPER_ZERO = UITextStyleType.COMBAT_PREDICT_WHITE;
    const UITextStyleType LOWER_ZERO = UITextStyleType.COMBAT_PREDICT_GREY;

    /// <summary>
    /// Id of the pending 3-second hide scheduled by ClickUpEstimate in CLICK mode; OnEnter removes
    /// it so an older click cannot fade out a newly shown forecast.
    /// </summary>
    private static int _hideDelayCallId;

    /// <summary>
    /// Payload passed through ShowView and read back in OnEnter; either result may be null, which
    /// leaves that side's panel hidden.
    /// </summary>
    private class Data
    {
        public Data(CombatEstimateResultRoleVO oursEstimateResult, CombatEstimateResultRoleVO theirsEstimateResult, float duration = 2.0f)
        {
            this.oursEstimateResult = oursEstimateResult;
            this.theirsEstimateResult = theirsEstimateResult;
            this.duration = duration;
        }
        
        public CombatEstimateResultRoleVO oursEstimateResult { get; set; }

        public CombatEstimateResultRoleVO theirsEstimateResult { get; set; }

        public float duration { get; set; }
    }

    #region 变量个数巨多 将代码写到此栏 不要侵占单独栏位

    /// <summary>
    /// Static, so the mode set through SetPredictType applies to every later show and release until
    /// it is set again.
    /// </summary>
    private static PredictType predictType;
    private GameObject _oursSkillItem;
    private GameObject _othersSkillItem;

    #region 获取组件

    private UIText _oursDmgText;
    private UIText _oursPhyText;
    private UIText _oursMagText;
    private UIText _oursBeginBloodText;
    private UIText _oursEndBloodText;
    private UIText _oursBeginApText;
    private UIText _oursEndApText;
    private UIText _oursSkillMarkText;
    private UIText _oursDodgeText;
    private UIText _oursDodgeValueText;
    private UIText _oursCritText;
    private UIText _oursCritValueText;
    private UIText _oursJianHao;
    private UIText _oursNoBloodChange;
    private UIText _oursNoApChange;
    private Image _oursHeadImage;
    private Image _oursDmgImage;
    private Image _oursPhyImage;
    private Image _oursMagImage;
    private Image _oursSkillImage;
    private Image _oursApJiantou;
    private Image _oursHpJiantou;

    private UIText _othersDmgText;
    private UIText _othersPhyText;
    private UIText _othersMagText;
    private UIText _othersBeginBloodText;
    private UIText _othersEndBloodText;
    private UIText _othersBeginApText;
    private UIText _othersEndApText;
    private UIText _othersSkillMarkText;
    private UIText _othersDodgeText;
    private UIText _othersDodgeValueText;
    private UIText _othersCritText;
    private UIText _othersCritValueText;
    private UIText _othersJianHao;
    private UIText _othersNoBloodChange;
    private UIText _othersNoApChange;
    private Image _othersHeadImage;
    private Image _othersDmgImage;
    private Image _othersPhyImage;
    private Image _othersMagImage;
    private Image _othersSkillImage;
    private Image _othersApJiantou;
    private Image _othersHpJiantou;
    #endregion

    #endregion
        
    /// <summary>
    /// Fills the dodge and crit captions once here; the update methods change only their values and
    /// the crit caption's style.
    /// </summary>
    public override void Init()
    {
        base.Init();
        InitComponents();
        _oursDodgeText.text = APIGame.LOC_TEXT("COMBAT_PREDICT_001");
        _oursCritText.text = APIGame.LOC_TEXT("COMBAT_PREDICT_002");
        _othersDodgeText.text = APIGame.LOC_TEXT("COMBAT_PREDICT_001");
        _othersCritText.text = APIGame.LOC_TEXT("COMBAT_PREDICT_002");
    }

    /// <summary>
    /// Binds widgets by position in the prefab's UIComponents lists, so the order of objs, texts
    /// and images in the prefab must match these indices exactly. Both sides use the same layout:
    /// index 0 of objs is the skill item, texts 0–14 and images 0–6 map one to one on each side.
    /// The null check keeps later instances from adding a second CanvasGroup.
    /// </summary>
    private void InitComponents()
    {
        if (_canvasGroup == null)
        {
            _canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
        _oursPredict = uiComponents.objs[0];
        var oursUIComponents = _oursPredict.GetComponent<UIComponents>();
        _oursSkillItem = oursUIComponents.objs[0];
        _oursDmgText = oursUIComponents.texts[0] as UIText;
        _oursPhyText = oursUIComponents.texts[1] as UIText;
        _oursMagText = oursUIComponents.texts[2] as UIText;
        _oursBeginBloodText = oursUIComponents.texts[3] as UIText;
        _oursEndBloodText = oursUIComponents.texts[4] as UIText;
        _oursBeginApText = oursUIComponents.texts[5] as UIText;
        _oursEndApText = oursUIComponents.texts[6] as UIText;
        _oursSkillMarkText = oursUIComponents.texts[7] as UIText;
        _oursDodgeText = oursUIComponents.texts[8] as UIText;
        _oursDodgeValueText = oursUIComponents.texts[9] as UIText;
        _oursCritText = oursUIComponents.texts[10] as UIText;
        _oursCritValueText = oursUIComponents.texts[11] as UIText;
        _oursJianHao = oursUIComponents.texts[12] as UIText;
        _oursNoBloodChange = oursUIComponents.texts[13] as UIText;
        _oursNoApChange = oursUIComponents.texts[14] as UIText;
        _oursHeadImage = oursUIComponents.images[0];
        _oursDmgImage = oursUIComponents.images[1];
        _oursPhyImage = oursUIComponents.images[2];
        _oursMagImage = oursUIComponents.images[3];
        _oursSkillImage = oursUIComponents.images[4];
        _oursApJiantou = oursUIComponents.images[5];
        _oursHpJiantou = oursUIComponents.images[6];
        _theirsPredict = uiComponents.objs[1];
        var othersUIComponents = _theirsPredict.GetComponent<UIComponents>();
        _othersSkillItem = othersUIComponents.objs[0];
        _othersDmgText = othersUIComponents.texts[0] as UIText;
        _othersPhyText = othersUIComponents.texts[1] as UIText;
        _othersMagText = othersUIComponents.texts[2] as UIText;
        _othersBeginBloodText = othersUIComponents.texts[3] as UIText;
        _othersEndBloodText = othersUIComponents.texts[4] as UIText;
        _othersBeginApText = othersUIComponents.texts[5] as UIText;
        _othersEndApText = othersUIComponents.texts[6] as UIText;
        _othersSkillMarkText = othersUIComponents.texts[7] as UIText;
        _othersDodgeText = othersUIComponents.texts[8] as UIText;
        _othersDodgeValueText = othersUIComponents.texts[9] as UIText;
        _othersCritText = othersUIComponents.texts[10] as UIText;
        _othersCritValueText = othersUIComponents.texts[11] as UIText;
        _othersJianHao = othersUIComponents.texts[12] as UIText;
        _othersNoBloodChange = othersUIComponents.texts[13] as UIText;
        _othersNoApChange = othersUIComponents.texts[14] as UIText;
        _othersHeadImage = othersUIComponents.images[0];
        _othersDmgImage = othersUIComponents.images[1];
        _othersPhyImage = othersUIComponents.images[2];
        _othersMagImage = othersUIComponents.images[3];
        _othersSkillImage = othersUIComponents.images[4];
        _othersApJiantou = othersUIComponents.images[5];
        _othersHpJiantou = othersUIComponents.images[6];
    }

    /// <summary>
    /// Cancels any delayed hide before resetting alpha to 0, so a show that comes soon after a
    /// CLICK release is not faded out when the old 3-second timer ends.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        if (_hideDelayCallId != 0)
        {
            SuperTween.Instance.Remove(_hideDelayCallId);
        }
        _canvasGroup.alpha = 0;

        // Outside TOUCH_3D mode the panel fades to full over 0.5 s and only then becomes
        // interactable. In TOUCH_3D mode alpha stays 0 here and changes only through SetFade.
        if (predictType != PredictType.TOUCH_3D)
        {
            var sequence = DOTween.Sequence();
            sequence.Append(_canvasGroup.DOFade(1, 0.5f));
            sequence.AppendCallback(() =>
            {
                _canvasGroup.interactable = true;
            });
        }
        
        // The cast yields null when no Data was supplied, and then the widgets keep whatever the
        // last update wrote.
        var estimateData = data as Data;
        if (estimateData != null)
        {
            UpdateView(estimateData);
        }
    }

    /// <summary>
    /// Both sides are hidden first so a null result on one side leaves that side invisible rather
    /// than showing stale numbers from an earlier forecast.
    /// </summary>
    private void UpdateView(Data estimateData)
    {
        _oursPredict.SetActive(false);
        _theirsPredict.SetActive(false);
        if (estimateData.oursEstimateResult != null)
        {
            UpdateOursEstimateResult(estimateData.oursEstimateResult);
        }
        if (estimateData.theirsEstimateResult != null)
        {
            UpdateTheirsEstimateResult(estimateData.theirsEstimateResult);
        }
    }

    /// <summary>
    /// Writes every text before choosing visibility, so whichever widgets end up active already
    /// hold current values. The before and after values share one slot: if they are equal, a single
    /// number is shown in place of the from–arrow–to trio.
    /// </summary>
    private void UpdateOursEstimateResult(CombatEstimateResultRoleVO oursEstimateResult)
    {
        _oursPredict.SetActive(true);
        if (oursEstimateResult.skill == null)
        {
            _oursSkillItem.SetActive(false);
        }
        else
        {
            _oursSkillItem.SetActive(true);
            _oursSkillMarkText.text = oursEstimateResult.skill.mark;
            UIUtils.SetSprite(_oursSkillImage, oursEstimateResult.skill.resource.icon);
        }
        // Without a skill, the skill item is hidden but its mark text and icon keep their previous
        // contents.
        UIUtils.SetSprite(_oursHeadImage, oursEstimateResult.HeadImage);
        _oursDmgText.text = oursEstimateResult.dmg.ToString();
        _oursPhyText.text = oursEstimateResult.defPhy.ToString();
        _oursMagText.text = oursEstimateResult.defMag.ToString();
        _oursBeginBloodText.text = oursEstimateResult.hp.ToString();
        _oursNoBloodChange.text = oursEstimateResult.hp.ToString();
        _oursEndBloodText.text = oursEstimateResult.hpAfter.ToString();
        _oursBeginApText.text = oursEstimateResult.ap.ToString();
        _oursNoApChange.text = oursEstimateResult.ap.ToString();
        _oursEndApText.text = oursEstimateResult.apAfter.ToString();
        // The dodge and crit values are first set to the localized format; for a zero value the
        // branches below overwrite that with "-", so this order must stay.
        _oursDodgeValueText.text = APIGame.LOC_TEXT("COMBAT_PREDICT_003", oursEstimateResult.dodge);
        _oursCritValueText.text = APIGame.LOC_TEXT("COMBAT_PREDICT_003", oursEstimateResult.crit);
        // Example: hp 120 and hpAfter 120 show only "120"; hp 120 and hpAfter 80 show "120", the
        // arrow and "80".
        var noHpBloodChange = oursEstimateResult.hp == oursEstimateResult.hpAfter;
        _oursNoBloodChange.gameObject.SetActive(noHpBloodChange);
        _oursBeginBloodText.gameObject.SetActive(!noHpBloodChange);
        _oursEndBloodText.gameObject.SetActive(!noHpBloodChange);
        _oursHpJiantou.gameObject.SetActive(!noHpBloodChange);
        // A zero dodge greys only the value, while a zero crit below greys both the caption and
        // the value.
        if (oursEstimateResult.dodge == 0)
        {
            _oursDodgeValueText.SetStyle(UITextStyleType.COMBAT_PREDICT_GREY);
            _oursDodgeValueText.text = "-";
        }
        else
        {
            _oursDodgeValueText.SetStyle(UITextStyleType.COMBAT_PREDICT_WHITE);
        }
        if (oursEstimateResult.crit == 0)
        {
            _oursCritText.SetStyle(UITextStyleType.COMBAT_PREDICT_GREY);
            _oursCritValueText.SetStyle(UITextStyleType.COMBAT_PREDICT_GREY);
            _oursCritValueText.text = "-";
        }
        else
        {
            _oursCritText.SetStyle(UITextStyleType.COMBAT_PREDICT_WHITE);
            _oursCritValueText.SetStyle(UITextStyleType.COMBAT_PREDICT_WHITE);
        }

        // A unit with maxAp 0 gets _oursJianHao in place of every AP widget, whatever ap and
        // apAfter hold. Otherwise AP follows the same equal/changed rule as HP.
        if (oursEstimateResult.maxAp == 0)
        {
            _oursJianHao.gameObject.SetActive(true);
            _oursNoApChange.gameObject.SetActive(false);
            _oursApJiantou.gameObject.SetActive(false);
            _oursBeginApText.gameObject.SetActive(false);
            _oursEndApText.gameObject.SetActive(false);
        }
        else
        {
            var noApChange = oursEstimateResult.ap == oursEstimateResult.apAfter;
            _oursNoApChange.gameObject.SetActive(noApChange);
            _oursBeginApText.gameObject.SetActive(!noApChange);
            _oursEndApText.gameObject.SetActive(!noApChange);
            _oursApJiantou.gameObject.SetActive(!noApChange);
            _oursJianHao.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Mirror of UpdateOursEstimateResult for the opposing side, with the same order of writes and
    /// the same zero, equal and maxAp rules applied to the _others widgets.
    /// </summary>
    private void UpdateTheirsEstimateResult(CombatEstimateResultRoleVO theirsEstimateResult)
    {
        _theirsPredict.SetActive(true);
        if (theirsEstimateResult.skill == null)
        {
            _othersSkillItem.SetActive(false);
        }
        else
        {
            _othersSkillItem.SetActive(true);
            _othersSkillMarkText.text = theirsEstimateResult.skill.mark;
            UIUtils.SetSprite(_othersSkillImage, theirsEstimateResult.skill.resource.icon);
        }
        UIUtils.SetSprite(_othersHeadImage, theirsEstimateResult.HeadImage);
        _othersDmgText.text = theirsEstimateResult.dmg.ToString();
        _othersPhyText.text = theirsEstimateResult.defPhy.ToString();
        _othersMagText.text = theirsEstimateResult.defMag.ToString();
        _othersBeginBloodText.text = theirsEstimateResult.hp.ToString();
        _othersNoBloodChange.text = theirsEstimateResult.hp.ToString();
        _othersEndBloodText.text = theirsEstimateResult.hpAfter.ToString();
        _othersBeginApText.text = theirsEstimateResult.ap.ToString();
        _othersNoApChange.text = theirsEstimateResult.ap.ToString();
        _othersEndApText.text = theirsEstimateResult.apAfter.ToString();
        _othersDodgeValueText.text = APIGame.LOC_TEXT("COMBAT_PREDICT_003", theirsEstimateResult.dodge);
        _othersCritValueText.text = APIGame.LOC_TEXT("COMBAT_PREDICT_003", theirsEstimateResult.crit);
        var noHpBloodChange = theirsEstimateResult.hp == theirsEstimateResult.hpAfter;
        _othersNoBloodChange.gameObject.SetActive(noHpBloodChange);
        _othersBeginBloodText.gameObject.SetActive(!noHpBloodChange);
        _othersEndBloodText.gameObject.SetActive(!noHpBloodChange);
        _othersHpJiantou.gameObject.SetActive(!noHpBloodChange);
        if (theirsEstimateResult.dodge == 0)
        {
            _othersDodgeValueText.SetStyle(UITextStyleType.COMBAT_PREDICT_GREY);
            _othersDodgeValueText.text = "-";
        }
        else
        {
            _othersDodgeValueText.SetStyle(UITextStyleType.COMBAT_PREDICT_WHITE);
        }
        if (theirsEstimateResult.crit == 0)
        {
            _othersCritText.SetStyle(UITextStyleType.COMBAT_PREDICT_GREY);
            _othersCritValueText.SetStyle(UITextStyleType.COMBAT_PREDICT_GREY);
            _othersCritValueText.text = "-";
        }
        else
        {
            _othersCritText.SetStyle(UITextStyleType.COMBAT_PREDICT_WHITE);
            _othersCritValueText.SetStyle(UITextStyleType.COMBAT_PREDICT_WHITE);
        }

        // As on our side, maxAp 0 replaces all AP values with _othersJianHao.
        if (theirsEstimateResult.maxAp == 0)
        {
            _othersJianHao.gameObject.SetActive(true);
            _othersNoApChange.gameObject.SetActive(false);
            _othersApJiantou.gameObject.SetActive(false);
            _othersBeginApText.gameObject.SetActive(false);
            _othersEndApText.gameObject.SetActive(false);
        }
        else
        {
            var noApChange = theirsEstimateResult.ap == theirsEstimateResult.apAfter;
            _othersNoApChange.gameObject.SetActive(noApChange);
            _othersBeginApText.gameObject.SetActive(!noApChange);
            _othersEndApText.gameObject.SetActive(!noApChange);
            _othersApJiantou.gameObject.SetActive(!noApChange);
            _othersJianHao.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True from ShowEstimate until the next HideEstimate; the fade-out callback checks it so that
    /// a show arriving during the 0.5 s fade stops the view from being hidden.
    /// </summary>
    private static bool _onShow;
    /// <summary>
    /// The fade-out tween, kept so ShowEstimate can kill an in-progress fade before reshowing.
    /// </summary>
    private static Tweener _tweener;
    /// <summary>
    /// Clears the show flag, fades alpha to 0 over 0.5 s and only then disables interaction and
    /// hides the view, unless a ShowEstimate set _onShow back to true in the meantime.
    /// </summary>
    private static void HideEstimate()
    {
        _onShow = false;
        var sequence = DOTween.Sequence();
        _tweener = _canvasGroup.DOFade(0, 0.5f);
        sequence.Append(_tweener);
        sequence.AppendCallback(() =>
        {
            if (_onShow == false)
            {
                _canvasGroup.interactable = false;
                APIGame.viewManager.HideView<CombatPredictView>();
            }
        });
    }

    /// <summary>
    /// Raises _onShow and kills any running fade-out first so a pending hide callback cannot close
    /// the new forecast. Hiding and then showing makes the view start a fresh show carrying the new
    /// Data, which OnEnter reads, even when it is already on screen. The duration defaults to 0
    /// here, unlike Data's own 2.0 default.
    /// </summary>
    public static void ShowEstimate(CombatEstimateResultRoleVO oursEstimateResult, CombatEstimateResultRoleVO theirsEstimateResult, float duration = 0)
    {
        _onShow = true;
        if (_tweener != null)
        {
            DOTween.Kill(_tweener);
        }

        APIGame.viewManager.HideView<CombatPredictView>();
        APIGame.viewManager.ShowView<CombatPredictView>(new Data(oursEstimateResult, theirsEstimateResult, duration));
    }

    /// <summary>
    /// On release in CLICK mode the panel stays for 3 s and then fades out, with the delay id
    /// stored so a new show can cancel it. LONGCLICK and TOUCH_3D fade out at once, and any other
    /// predict type leaves the panel as it is.
    /// </summary>
    public static void ClickUpEstimate()
    {
        if (predictType == PredictType.CLICK)
        {
            Action action = () =>
            {
                HideEstimate();
            };
            _hideDelayCallId = SuperTween.Instance.DelayCall(3f, action);
        }
        else if (predictType == PredictType.LONGCLICK || predictType == PredictType.TOUCH_3D)
        {
            HideEstimate();
        }
    }

    /// <summary>
    /// Changes the mode for all later shows and releases, but does not affect a fade already in
    /// progress.
    /// </summary>
    public static void SetPredictType(PredictType type)
    {
        predictType = type;
    }

    /// <summary>
    /// Sets alpha directly with no tween; it is the only way alpha rises in TOUCH_3D mode, and it
    /// needs Init to have created _canvasGroup first.
    /// </summary>
    public static void SetFade(float fade)
    {
        _canvasGroup.alpha = fade;
    }
}
