/*
 * Modal tip announcing a newly gained title. Init sets the view type, finds the labels, button and
 * images, and fills in the fixed localized texts; RefreshData looks up the title by the integer id
 * it receives and shows its name, description and icon. Tapping the OK button or the background
 * closes the view and dispatches the NEW_TITLE_CLOSE event on the game object, so other code can
 * continue once the tip is dismissed.
 */
using UnityEngine;
using UnityEngine.UI;

using superFunction;

public class ChooseTitleGetNewView : BaseView
{
    public const string UI_RES_NAME = "ChooseTitleGetNewPanel";

    private UIText _titleText;
    private UIText _nameText;
    private UIText _descriabe;
    private UIText _okButtonText;
    private UIButton _okButton;
    private Image _titleImage;
    private Image _bgImage;

    private Title _title;

    public override void Init()
    {
        base.Init();
        
        // Set before InitComponent so the view is treated as a modal tip window.
        this.viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;

        InitComponent();
    }

    private void InitComponent()
    {
        this._titleText = this.uiComponents.texts[0] as UIText;
        _titleText.text = APIGame.LOC_TEXT("CHOOSE_TITLE_003");

        this._nameText = this.uiComponents.texts[1] as UIText;
        this._descriabe = this.uiComponents.texts[2] as UIText;

        this._okButton = this.uiComponents.buttons[0] as UIButton;
        this._okButtonText = this.uiComponents.texts[3] as UIText;
        this._okButtonText.text = APIGame.LOC_TEXT("BUTTON_011");

        this._titleImage = this.uiComponents.images[0];
        this._bgImage = this.uiComponents.images[1];
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        // data must be a boxed int; any other type makes this unboxing cast throw.
        int titleId = (int)data;
        _title = DataHelper.GetTitle(titleId);
        _nameText.text = _title.name;
        _descriabe.text = _title.description;
        UIUtils.SetSprite(_titleImage, _title.resource.icon);
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
    }


    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(this._okButton).onClick = this.ClickOKButton;
        // The background image uses the same handler, so tapping outside the panel counts as
        // confirming.
        UIEventTrigger.Get(this._bgImage).onClick = this.ClickOKButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        // Clearing both handlers undoes AddListener so a hidden view no longer reacts.
        UIEventTrigger.Get(this._okButton).onClick = null;
        UIEventTrigger.Get(this._bgImage).onClick = null;
    }

    private void ClickOKButton(GameObject go)
    {
        APIGame.viewManager.HideView<ChooseTitleGetNewView>();
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "NEW_TITLE_CLOSE");
    }
}
