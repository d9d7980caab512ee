/*
 * Ladder variant of the PVP tips panel that always opens in rename mode. Each refresh runs the
 * base refresh, swaps the tips box for the rename box, fills its labels from localized keys, and
 * wires OK to send the typed name. RemoveListener clears that handler.
 */
using UnityEngine;
using UnityEngine.UI;


public class LadderRenameView : PVPTipsView
{
    public const string UI_RES_NAME = "ArenaTipsPanel";
    private LadderActivatedViewModel _viewModel;

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.ladderActivatedViewModel;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        ShowRenameBox();
    }

    protected override void ShowRenameBox()
    {
        _renameBox.gameObject.SetActive(true);
        _tipsBox.gameObject.SetActive(false);
        _sayText.StyleType = UITextStyleType.Style85;
        _sayText.text = APIGame.LOC_TEXT_N("LADDER_TEXT_33");
        _renameTitleText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_31");
        _renameDescribeText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_33");
        _placeholderText.text = APIGame.LOC_TEXT("ARENA_TEXT_32");
        _okBtnText.text = APIGame.LOC_TEXT("BUTTON_011");
        // Assigning onClick replaces any earlier handler instead of adding one, so repeated
        // refreshes never stack clicks.
        UIEventTrigger.Get(_okBtn).onClick = OnRenameBtnClick;
    }

    protected override void OnRenameBtnClick(GameObject go)
    {
        GameUtil.SendRenameRequest(_nameText.text, null);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_okBtn).onClick = null;
    }
}
