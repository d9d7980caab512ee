/*
 * Shows one game function's icon, title, unlock name and description in a dialog, with a goto
 * button that calls GameUtil.GoToPath. Init binds the panel's indexed UI slots and both click
 * handlers once. RefreshData then fills those slots from a Tuple whose First is the GameFunction
 * and whose Second sets whether the goto and close buttons are visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class SiteTipView : BigDialog
{
    public const string UI_RES_NAME = "SiteTipPanel";

    private Image siteTipImg;
    private Text siteTipTitle;
    private Text siteTipName;
    private Text siteTipDesc;
    private Button btGoto;
    private Button btClose;
    private Text btGotoText;

    #region Init
    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    private void InitComponent()
    {
        var uiComponent = GetComponent<UIComponents>();
        siteTipImg = uiComponent.images[0];
        siteTipTitle = uiComponent.texts[0];
        siteTipName = uiComponent.texts[1];
        siteTipDesc = uiComponent.texts[2];
        UIUtils.SetFixFontSize(siteTipDesc as UIText);
        btGotoText = uiComponent.texts[3];
        // The goto label is set only here, so it stays the same across refreshes.
        btGotoText.text = APIGame.LOC_TEXT("TASK_UNCOMPLETED_002");
        btGoto = uiComponent.buttons[0];
        btClose = uiComponent.buttons[1];
        UIEventTrigger.Get(btGoto).onClick = ClickGoto;
        UIEventTrigger.Get(btClose).onClick= Close;
    }

    private void ClickGoto(GameObject _go)
    {
        GameUtil.GoToPath("openSite");
    }
    #endregion

    #region RefreshView
    public override void RefreshData(object _data)
    {
        base.RefreshData(_data);
        // Any data that is not a Tuple<GameFunction, bool> makes pack null, and reading pack.First
        // then throws.
        var pack = _data as Tuple<GameFunction, bool>;
        GameFunction gameFunc = pack.First;
        Resource r = DataHelper.GetResource(gameFunc.resourceCode);
        UIUtils.SetSprite(siteTipImg, r.icon);
        siteTipTitle.text = gameFunc.closeMessage;
        siteTipName.text = gameFunc.unlockMessage;
        siteTipDesc.text = gameFunc.description;
        // Both buttons follow the one flag, so when Second is false the dialog shows no close
        // button either.
        btGoto.gameObject.SetActive(pack.Second);
        btClose.gameObject.SetActive(pack.Second);
    }
    #endregion
}
