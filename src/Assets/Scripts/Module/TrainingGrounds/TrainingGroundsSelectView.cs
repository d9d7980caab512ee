/*
 * Shows the training mode picker with a basic and an advanced entry; the advanced entry is gated
 * by the challenge game function. Show checks that function each time the window appears and dims
 * or restores the advanced entry to match. The advanced click checks the function again before
 * dispatching to the training module. Init also registers a stack-change handler that sets the
 * header text whenever this window comes to the top.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core.Enums;

public class TrainingGroundsSelectView : FullScreenWindowView
{
    public const string UI_RES_NAME = "TrainingGroundsSelectPanel";
    private UIButton _btn_basic_training;
    private UIButton _btn_advance_training;
    private UIText _text_basic_training;
    private UIText _text_advance_training;
    private Image _img_basic_training;
    private Image _img_advance_training;
    private GameObject _advanceLock;
    private UIText _advanceLockText;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        InitComponent();
        // Both buttons grow only slightly when pressed, to a scale of 1.02.
        _btn_basic_training.touchedScale = _btn_advance_training.touchedScale = 1.02f;
        _text_basic_training.text = APIGame.LOC_TEXT("TRAINING_SELECT_BASIC");
        _text_advance_training.text = APIGame.LOC_TEXT("TRAINING_SELECT_PROVING");
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, delegate (object stackTopView)
        {
            // The handler runs on every stack change, but it updates the header only when this
            // window is the new top.
            if ((stackTopView as BaseView) == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("HEADER_TEXT_003"));
            }
        });
    }

    private void InitComponent()
    {
        _btn_basic_training = uiComponents.buttons[0] as UIButton;
        _btn_advance_training = uiComponents.buttons[1] as UIButton;
        _text_basic_training = uiComponents.texts[0] as UIText;
        _text_advance_training = uiComponents.texts[1] as UIText;
        _img_basic_training = uiComponents.images[0];
        _img_advance_training = uiComponents.images[1];
        _advanceLock = uiComponents.objs[2];
        _advanceLockText = uiComponents.texts[2] as UIText;
    }

    public override void Show()
    {
        base.Show();
        var g = DataHelper.GetGameFunction("challenge");
        // objs[1] holds the advanced entry's graphics, which are restored or dimmed as a group.
        var t = uiComponents.objs[1];
        var comps = t.GetComponentsInChildren<MaskableGraphic>();
        if(g.CheckActive())
        {
            _advanceLock.gameObject.SetActive(false);
            _text_advance_training.gameObject.SetActive(true);
            _text_advance_training.GetComponent<MaskableGraphic>().UnGreyImage();
            for (int i = 0; i < comps.Length; i++)
            {
                comps[i].UnGreyImage();
            }
        }
        else
        {
            // When the function is closed, everything in the advanced entry is darkened, and the
            // title is swapped for the lock showing the function's close message.
            for (int i = 0; i < comps.Length; i++)
            {
                comps[i].DarkImage();
            }
            _advanceLock.gameObject.SetActive(true);            
            _text_advance_training.gameObject.SetActive(false);
            _advanceLockText.text = g.closeMessage;
            // Runs after the darkening pass, so the lock's graphics end up undimmed.
            var comps2 = _advanceLock.GetComponentsInChildren<MaskableGraphic>();
            for (int i = 0; i < comps2.Length; i++)
            {
                comps2[i].UnGreyImage();
            }
        }
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Hides the advanced entry's image on every refresh.
        _img_advance_training.gameObject.SetActive(false);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_btn_basic_training).onClick = OnClickBasicBtn;
        UIEventTrigger.Get(_btn_advance_training).onClick = OnClickAdvanceBtn;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_btn_basic_training).onClick = null;
        UIEventTrigger.Get(_btn_advance_training).onClick = null;
    }

    private void OnClickBasicBtn(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("TrainingGroundsModule", "TrainingGroundsModule_show");
    }

    private void OnClickAdvanceBtn(GameObject obj)
    {
        var g = DataHelper.GetGameFunction("challenge");
        // The check is repeated because the state can change after Show. When the function is
        // closed, a two-second toast shows the close message instead of opening the mode.
        if (!g.CheckActive())
        {
            Toast.Show(g.closeMessage, 2.0f, UITextStyleType.WHITE_TEXT_COLOR_4);
            return;
        }
        APIGame.moduleManager.DispaterEventToModule("TrainingGroundsModule", "TrainingGroundsModule_advance_show");
    }

    private void HandleEventChange(object data)
    {
        _img_advance_training.gameObject.SetActive(!IsOpenedProvingGroundWindow());
    }

    private bool IsOpenedProvingGroundWindow()
    {
        // The key is prefixed with the actor id, so each account on the device has its own flag.
        // Any non-empty stored value counts as opened.
        string windowIdString = PlayerPrefs.GetString(GameData.actor.id + "PROVING_GROUND_ANIMATION_SELECT");
        return !string.IsNullOrEmpty(windowIdString);
    }
}
