/*
 * Shows one of four arena tip boxes, chosen by an integer code passed to RefreshData. It reuses
 * the rename panel, tips panel, text fields and single OK button inherited from PVPTipsView. Each
 * Show method switches which panel is visible, restyles and fills the texts, and rebinds OK, so
 * the box shown last decides what OK does. The first-enter box leads into the auto-set defense
 * team box, and the rename box forwards the typed name to the arena view model.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaTipsView : PVPTipsView
{
    public const string UI_RES_NAME = "ArenaTipsPanel";

    ArenaViewModel _viewModel;

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.arenaViewModel;
    }

    /// <summary>
    /// data must be a boxed int, or the cast throws. Codes 0 to 3 each pick a box, and any other
    /// code closes the view.
    /// </summary>
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        switch ((int)data)
        {
            case 0:
                ShowRenameBox();
                break;
            case 1:
                ShowFirstCombatBox();
                break;
            case 2:
                ShowFirstEnterBox();
                break;
            case 3:
                ShowAutoSetDefenseTeamBox();
                break;
            default:
                Close(null);
                break;
        }
    }

    protected override void ShowRenameBox()
    {
        // The rename panel replaces the tips panel, and OK submits the typed name.
        _renameBox.gameObject.SetActive(true);
        _tipsBox.gameObject.SetActive(false);

        _sayText.SetStyle(UITextStyleType.TalkInformationTitle);

        _sayText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_35");
        _renameTitleText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_31");
        _renameDescribeText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_33");
        _placeholderText.text = APIGame.LOC_TEXT("ARENA_TEXT_32");

        _okBtnText.text = APIGame.LOC_TEXT("BUTTON_011");

        UIEventTrigger.Get(_okBtn).onClick = OnRenameBtnClick;
    }

    protected override void ShowFirstEnterBox()
    {
        // Saves the local tag before the box is drawn, so it is recorded even if the view is
        // closed without pressing OK.
        _viewModel.SaveTagToLocal();
        _renameBox.gameObject.SetActive(false);
        _tipsBox.gameObject.SetActive(true);

        _tipTitleText.gameObject.SetActive(true);

        _sayText.SetStyle(UITextStyleType.TalkInformationSayer);
        _tipTitleText.SetStyle(UITextStyleType.TalkInformationContent);
        _tipDescribeText.SetStyle(UITextStyleType.TalkSmallContent);

        _sayText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_36");
        _tipTitleText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_42");
        _tipDescribeText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_37");

        _okBtnText.text = APIGame.LOC_TEXT("BUTTON_010");

        // OK here does not close the view. It moves on to the auto-set defense team box.
        UIEventTrigger.Get(_okBtn).onClick = OnFirstTipBtnClick;
    }

    protected override void ShowFirstCombatBox()
    {
        _renameBox.gameObject.SetActive(false);
        _tipsBox.gameObject.SetActive(true);

        _tipTitleText.gameObject.SetActive(true);

        _sayText.SetStyle(UITextStyleType.TalkInformationTitle);
        _tipTitleText.SetStyle(UITextStyleType.TalkInformationDescribe);
        _tipDescribeText.SetStyle(UITextStyleType.TalkGoodsIntro);

        _sayText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_35");
        _tipTitleText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_38");
        _tipDescribeText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_39");

        _okBtnText.text = APIGame.LOC_TEXT("ARENA_BTN_02");

        UIEventTrigger.Get(_okBtn).onClick = Close;
    }

    protected override void ShowAutoSetDefenseTeamBox()
    {
        _renameBox.gameObject.SetActive(false);
        _tipsBox.gameObject.SetActive(true);

        // This box has no title, so the title text is hidden and only the say text and description
        // are filled.
        _tipTitleText.gameObject.SetActive(false);

        _tipDescribeText.SetStyle(UITextStyleType.TalkSmallContent);

        _sayText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_40");
        _tipDescribeText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_41");

        _okBtnText.text = APIGame.LOC_TEXT("BUTTON_010");

        UIEventTrigger.Get(_okBtn).onClick = Close;
    }

    protected override void OnRenameBtnClick(GameObject go)
    {
        // Only sends the request. This handler leaves the box open.
        _viewModel.SendRenameRequest(_nameText.text);
    }

    /// <summary>
    /// Rebinds OK to Close and then shows the defense team box, which binds Close as well.
    /// </summary>
    protected override void OnFirstTipBtnClick(GameObject go)
    {
        UIEventTrigger.Get(_okBtn).onClick = null;
        UIEventTrigger.Get(_okBtn).onClick = Close;
        ShowAutoSetDefenseTeamBox();
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        // Clears the OK handler that the last shown box bound.
        UIEventTrigger.Get(_okBtn).onClick = null;
    }
}
