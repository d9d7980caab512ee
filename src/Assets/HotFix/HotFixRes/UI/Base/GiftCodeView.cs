/*
 * Dialog with one text input that serves two modes, chosen by the data passed when it opens. With
 * string data, OK compares the input to that string as an activity password and reports the result
 * for the event set through SetEventId. Otherwise, OK redeems the trimmed input as a gift code
 * through GameService. On success it checks for new heroes and then shows the reward view; on
 * failure it shows a toast for known error codes. The input is filtered as it is edited, dropping
 * surrogate characters and line breaks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class GiftCodeView : SmallDialog
{
    public const string UI_RES_NAME = "GiftCodePanel";

    private UIText _titleText;

    private UIText _placeHoldertText;

    private UIText _okText;

    private UIText _tipText;

    private InputField _giftCodeInput;

    private UIButton _okButton;

    private UIButton _closeButton;

    private string _password;

    private int _eventId;

    public GiftCodeView()
    {

    }
    public override void Init()
    {
        base.Init();
        InitCompnent();
        _okText.text = APIGame.LOC_TEXT("BUTTON_011");
    }
    private void InitCompnent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _placeHoldertText = uiComponents.texts[1] as UIText;
        _okText = uiComponents.texts[2] as UIText;
        _tipText = uiComponents.texts[3] as UIText;
        _okButton = uiComponents.buttons[0] as UIButton;
        _closeButton = uiComponents.buttons[1] as UIButton;
        _giftCodeInput = uiComponents.inputs[0];
        _giftCodeInput.onValueChanged.AddListener(OnInputValue);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // State is reset on every entry so that a password from an earlier opening does not carry
        // over.
        _giftCodeInput.text = string.Empty;
        _titleText.text = APIGame.LOC_TEXT("GIFTCODE_VIEW_001");
        _placeHoldertText.text = APIGame.LOC_TEXT("GIFTCODE_VIEW_002");
        _password = string.Empty;
        _tipText.gameObject.SetActive(false);
        //活动
        if (data is string)
        {
            // A string argument switches the dialog to password mode; any other data leaves
            // _password empty and keeps gift-code mode.
            _password = data as string;
            _titleText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_036");
            _placeHoldertText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_037");
            _tipText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_038");
        }
    }

    public void SetEventId(int eventId)
    {        
        _eventId = eventId;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_okButton).onClick = OnOkButtonClick;
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_okButton).onClick = null;
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    /// <summary>
    /// Reads the field rather than the argument, removes UTF-16 surrogate code units (\p{Cs}, which
    /// covers emoji outside the Basic Multilingual Plane) along with carriage returns and line
    /// feeds, then writes the result back.
    /// </summary>
    private void OnInputValue(string text)
    {
        string text_str = _giftCodeInput.text;
        string text_emoji = Regex.Replace(text_str, @"\p{Cs}", string.Empty);

        string text_emoji2 = text_emoji.Replace("\r", string.Empty);
        string text_emoji3 = text_emoji2.Replace("\n", string.Empty);
        _giftCodeInput.text = text_emoji3;
    }

    /// <summary>
    /// The password is compared exactly, without the trimming applied to gift codes. On a match,
    /// the activity challenge view is re-entered and this dialog closes; on a mismatch, a toast is
    /// shown and the event is marked as not entered.
    /// </summary>
    private void OnOkBtnToActivityChallengeClick(GameObject go)
    {
        if (string.IsNullOrEmpty(_giftCodeInput.text))
        {
            Toast.Show(APIGame.LOC_TEXT("REG_LOGIN_003"), 2.0f, UITextStyleType.Mind);
            return;
        }
        ActivityChallengeViewModel eventViewModel = APIGame.viewModelManager.activityChallengeViewModel;
        if (_giftCodeInput.text == _password)
        {
            eventViewModel.SetIsEnterpassword(_eventId, true);
            APIGame.viewManager.GetView<ActivityChallengeView>().OnEnter();
            Close(null);
        }
        else
        {
            Toast.Show(APIGame.LOC_TEXT("ACTIVITY_VIEW_027"), 2.0f, UITextStyleType.Mind);
            eventViewModel.SetIsEnterpassword(_eventId, false);
        }
    }

    private void OnOkButtonClick(GameObject obj)
    {
        // An empty _password means gift-code mode, as set in OnEnter.
        if (_password != string.Empty)
        {
            OnOkBtnToActivityChallengeClick(obj);
        }
        else
        {

            string giftcode = _giftCodeInput.text.Trim();

            if (string.IsNullOrEmpty(giftcode))
            {
                Toast.Show(APIGame.LOC_TEXT("GIFTCODE_VIEW_003"), 2.0f, UITextStyleType.Mind);
                return;
            }

            // The dialog closes as soon as the server answers, whatever the result.
            GameService.ClaimCheckCode(giftcode, delegate (ServiceResponse response)
            {
                Close(null);
                if (GameUtil.CheckResponse(response, useDefaultAlertStrategy: false, isShowError: true))
                {
                    Result<ActorChanges> result = response.message as Result<ActorChanges>;
                    ActorChanges changes = result.changes;
                    // CheckNewHero runs first; the reward view opens in its callback with the same
                    // changes.
                    APIGame.viewModelManager.shopViewModel.CheckNewHero(changes.acquisitions, 0, () =>
                    {
                        APIGame.viewManager.ShowView<GiftCodeRewardView>(changes);
                    });
                }
                else
                {
                    // Known error codes map to localized toasts: 6117 and 6123 share a text, as do
                    // 6120 and 6121. Other codes get no toast from this branch.
                    if (response.error.errorCode == 6117)
                    {
                        Toast.Show(APIGame.LOC_TEXT("GIFTCODE_VIEW_005"), 2.0f, UITextStyleType.Mind);
                    }
                    else if (response.error.errorCode == 6118)
                    {
                        Toast.Show(APIGame.LOC_TEXT("GIFTCODE_VIEW_006"), 2.0f, UITextStyleType.Mind);
                    }
                    else if (response.error.errorCode == 6119)
                    {
                        Toast.Show(APIGame.LOC_TEXT("GIFTCODE_VIEW_007"), 2.0f, UITextStyleType.Mind);
                    }
                    else if (response.error.errorCode == 6120 || response.error.errorCode == 6121)
                    {
                        Toast.Show(APIGame.LOC_TEXT("GIFTCODE_VIEW_008"), 2.0f, UITextStyleType.Mind);
                    }
                    else if (response.error.errorCode == 6122)
                    {
                        Toast.Show(APIGame.LOC_TEXT("GIFTCODE_VIEW_009"), 2.0f, UITextStyleType.Mind);
                    }
                    else if (response.error.errorCode == 6123)
                    {
                        Toast.Show(APIGame.LOC_TEXT("GIFTCODE_VIEW_005"), 2.0f, UITextStyleType.Mind);
                    }
                }
            });
        }
    }

}
