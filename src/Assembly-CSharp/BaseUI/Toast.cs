/*
 * Shows a short on-screen message above other views and removes it after a delay. The static Show
 * methods wrap the message in Data, ask the view manager to show the toast and play a sound.
 * OnEnter shows the message as plain or icon text and starts a coroutine that hides the view after
 * the duration. A timeout then deactivates the object if it is still active.
 */
using System.Collections;
using UnityEngine;
using UTween;

public class Toast : BaseView
{
    public const string UI_RES_NAME = "ToastPanel";

    private class Data
    {
        public string message { get; set; }
        public float duration { get; set; }
        public bool isIconText { get; set; }
        public UITextStyleType textStyle { get; set; }

        public Data(string message, float duration = 2f, UITextStyleType textStyle = UITextStyleType.Style_41_01)
        {
            this.message = message;
            this.duration = duration;
            this.textStyle = textStyle;
        }

        public Data(string message, bool isIconText, float duration = 2f, UITextStyleType textStyle = UITextStyleType.Style_41_01)
        {
            this.message = message;
            this.duration = duration;
            this.isIconText = isIconText;
            this.textStyle = textStyle;
        }
    }

    private UIText _text;
    private IconText _iconText;
    
    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_UNKNOW;
        // Very high sorting order keeps the toast drawn above ordinary views.
        currentSortingOrder = 99999;
        viewParams.enterAction = ViewActions.BaseViewEnterAction();
        viewParams.exitAction = ViewActions.BaseViewExitAction();
        _text = uiComponents.texts[0] as UIText;
        _iconText = uiComponents.texts[1] as IconText;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Data _data = data as Data;
        if (_data != null)
        {
            if (_data.isIconText)
            {
                _iconText.gameObject.SetActive(true);
                _text.gameObject.SetActive(false);
                _iconText.text = _data.message;
            }
            else
            {
                _iconText.gameObject.SetActive(false);
                _text.gameObject.SetActive(true);
                _text.text = _data.message;
            }
            // The plain text always receives the message and style, even when the icon text is the
            // one visible.
            _text.text = _data.message;
            _text.SetStyle(_data.textStyle);
            // The coroutine runs on Game.Mono rather than on this view.
            Game.Mono.StartCoroutine(Hide(_data.duration));
        }
        else
        {
            // Without Data, the text is cleared and the toast hides immediately.
            _text.text = null;
            _text.SetStyle(UITextStyleType.Style_0);
            Game.Mono.StartCoroutine(Hide(0f));
        }
    }

    private IEnumerator Hide(float time)
    {
        yield return new WaitForSeconds(time);
        APIGame.viewManager.HideView<Toast>();

		// 2.5 seconds after the hide request, the object is deactivated if it is still active.
		Utils.SetTimeout(() => {
            if (gameObject.activeSelf) gameObject.SetActive(false);
        }, 2.5f, true);
    }

    #region Static Method

    public static void Show(string message, float duration = 2f, UITextStyleType textStyle = UITextStyleType.Style_41_01)
    {
        // Null or empty messages show nothing and play no sound.
        if (string.IsNullOrEmpty(message)) return;
        APIGame.viewManager.ShowView<Toast>(new Data(message, duration, textStyle));
        
        APIGame.audioManager.PlaySoundFx("tip_error", "tip_error", false);
    }

    public static void Show(string message, bool isIconText, float duration = 2f)
    {
        if (string.IsNullOrEmpty(message)) return;
        APIGame.viewManager.ShowView<Toast>(new Data(message, isIconText, duration));
        
        APIGame.audioManager.PlaySoundFx("tip_error", "tip_error", false);
    }

    #endregion
}
