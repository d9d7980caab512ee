/*
 * Sign-in choice dialog offering guest login and one platform login button. RefreshData shows the
 * UNIC button on UNIC channels, or the other platform button with Game Center, Xbox Live or Google
 * text and icon for the remaining channels. Either button closes the dialog and reports the choice
 * through an Action<bool> callback passed as the view data: true for guest, false for the platform
 * login. The generic Close is overridden to do nothing, so the dialog can only be left through
 * these buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChooseSignInView : BigDialog
{
    public const string UI_RES_NAME = "ChooseSignInPanel";

    private Text _googleBtnText;
    private Text _guestBtnText;
    private Text _unicText;

    private Button _googleBtn;
    private Button _guestBtn;
    private Button _unicBtn;
    private Image _thirdPartIcon;

    public override void Init()
    {
        base.Init();

        InitComponent();

        _googleBtnText.text = APIGame.LOC_TEXT("BUTTON_038");
        _guestBtnText.text = APIGame.LOC_TEXT("BUTTON_028");
        _unicText.text = APIGame.LOC_TEXT("BUTTON_039");
    }

    public void InitComponent()
    {
        _googleBtn = uiComponents.buttons[0];
        _guestBtn = uiComponents.buttons[1];
        _unicBtn = uiComponents.buttons[2];


        _googleBtnText = uiComponents.texts[1];
        _guestBtnText = uiComponents.texts[2];
        _unicText = uiComponents.texts[3];

        _thirdPartIcon = uiComponents.images[0];
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Both platform buttons start hidden so exactly one of them is shown after the channel
        // check; the guest button is always left as it is.
        _googleBtn.gameObject.SetActive(false);
        _unicBtn.gameObject.SetActive(false);
        if (GameConfig.Channel.source == GameConfig.Source.UNIC || 
            GameConfig.Channel.source == GameConfig.Source.UNIC_AMAZON)
        {
            _unicBtn.gameObject.SetActive(true);
        }
        else if (GameConfig.Channel.source == GameConfig.Source.APPLE)
        {
            _googleBtn.gameObject.SetActive(true);
            _googleBtnText.text = APIGame.LOC_TEXT("BUTTON_038");
            UIUtils.SetSprite(_thirdPartIcon, "gamecenter");
        }
        else if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
        {
            _googleBtn.gameObject.SetActive(true);
            _googleBtnText.text = APIGame.LOC_TEXT("BUTTON_051");
            UIUtils.SetSprite(_thirdPartIcon, "xboxlive");
        }
        else
        {
            _googleBtn.gameObject.SetActive(true);
            _googleBtnText.text = APIGame.LOC_TEXT("BUTTON_029");
            UIUtils.SetSprite(_thirdPartIcon, "google");
        }
    }

    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_googleBtn).onClick = OnGoogleButtonClick;
        UIEventTrigger.Get(_guestBtn).onClick = OnGuestButtonClick;
        // The UNIC button shares the platform handler, so it also reports false.
        UIEventTrigger.Get(_unicBtn).onClick  = OnGoogleButtonClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_googleBtn).onClick = null;
        UIEventTrigger.Get(_guestBtn).onClick = null;
        UIEventTrigger.Get(_unicBtn).onClick = null;
    }

    /// <summary>
    /// Empty on purpose of the code path: closing through the base dialog's own close request has
    /// no effect.
    /// </summary>
    public override void Close(GameObject go)
    {
        
    }

    void OnGuestButtonClick(GameObject go)
    {
        Log.Debug("Guest");
        // base.Close is called directly because this class's Close does nothing.
        base.Close(null);

        // data is expected to be a one-item Tuple holding an Action<bool>; anything else skips the
        // callback.
        var callback = data as Tuple<System.Action<bool>>;
        if (callback != null)
        {
            callback.First.Invoke(true);
        }
    }

    void OnGoogleButtonClick(GameObject go)
    {
        Log.Debug("Google");
        base.Close(null);
        
        var callback = data as Tuple<System.Action<bool>>;
        if (callback != null) 
        {
            callback.First.Invoke(false);
        }
    }
}
