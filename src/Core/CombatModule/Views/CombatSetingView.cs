using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗设置: the music and sound switches during a battle, and leaving it (surrender in a real-time match, giving up
/// the endless or mine battle, stopping a replay, retreating from a site). The auto-chess game opens it for the switches only.
/// </summary>
public class CombatSetingView : Dialog
{
    public const string UI_RES_NAME = "CombatSetingPanel";

    private UIButton _continueButton;
    private UIButton _quitButton;
    private Toggle _musicToggle;
    private Toggle _soundToggle;
    private UIText _titleText;
    private UIText _quitText;

    private bool _canQuit;

    private CombatLogic Logic
    {
        get { return SingletonBase<CombatLogic>.GetInstance(); }
    }

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_DIALOG_MIDDLE;
        _continueButton = uiComponents.buttons[0] as UIButton;
        _quitButton = uiComponents.buttons[1] as UIButton;
        _musicToggle = uiComponents.toggles[0];
        _soundToggle = uiComponents.toggles[1];
        _titleText = uiComponents.texts[0] as UIText;
        _quitText = uiComponents.texts[1] as UIText;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _canQuit = !(data is GameTypeEnum) && !Logic.IsCombatEnd();
        _quitButton.gameObject.SetActive(_canQuit);
        _titleText.text = APIGame.LOC_TEXT("COMBAT_SETTING_001");
        _quitText.text = APIGame.LOC_TEXT(IsPVP() ? "COMBAT_SETTING_003" : "COMBAT_SETTING_002");
        _musicToggle.isOn = APIGame.audioManager.isBGMOpen;
        _soundToggle.isOn = APIGame.audioManager.isSoundFxOpen;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_continueButton).onClick = Close;
        UIEventTrigger.Get(_quitButton).onClick = OnQuitClick;
        UIEventTrigger.Get(_musicToggle).onClick = OnMusicClick;
        UIEventTrigger.Get(_soundToggle).onClick = OnSoundClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_continueButton).onClick = null;
        UIEventTrigger.Get(_quitButton).onClick = null;
        UIEventTrigger.Get(_musicToggle).onClick = null;
        UIEventTrigger.Get(_soundToggle).onClick = null;
    }

    private bool IsPVP()
    {
        int chapterType = Logic.ChapterType();
        return (chapterType == 5 || chapterType == 9) && !Logic.IsReplay;
    }

    // Each click turns the music (or the sounds) on or off, and the switch shows it.
    private void OnMusicClick(GameObject go)
    {
        bool open = !APIGame.audioManager.isBGMOpen;
        APIGame.audioManager.SetBGMSetting(open);
        _musicToggle.isOn = open;
    }

    private void OnSoundClick(GameObject go)
    {
        bool open = !APIGame.audioManager.isSoundFxOpen;
        APIGame.audioManager.SetSoundFxSetting(open);
        _soundToggle.isOn = open;
    }

    // Leaving asks first; a surrender in a real-time match says what it costs.
    private void OnQuitClick(GameObject go)
    {
        if (!_canQuit)
        {
            return;
        }
        string content = IsPVP()
            ? APIGame.LOC_TEXT("COMBAT_SETTING_005", ConfigValue.GetPvpSurrenderPoint())
            : APIGame.LOC_TEXT("COMBAT_SETTING_004");
        TipContent tip = TipContent.CreateTodoTip(content, APIGame.LOC_TEXT("BUTTON_010"), APIGame.LOC_TEXT("BUTTON_011"));
        SmallWindowView.Show(tip, (AlertDialog result) =>
        {
            if (result == AlertDialog.OK)
            {
                Close();
                QuitCombat();
            }
        });
    }

    private void QuitCombat()
    {
        CombatLogic logic = Logic;
        int chapterType = logic.ChapterType();
        if (logic.IsReplay)
        {
            logic.QuitReplayCombat();
        }
        else if (IsPVP())
        {
            logic.PVPSurrender();
        }
        else if (chapterType == 4)
        {
            logic.AbortEndlessCombat();
        }
        else if (logic.combatType == CombatConstant.COMBAT_TYPE_ARENA && logic.GetArenaChallengeResult() == null)
        {
            logic.QuiteMineCombat();
        }
        else
        {
            // A site's battle is left without a report: back to where it was started.
            logic.EndCombat();
            APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
        }
    }
}
