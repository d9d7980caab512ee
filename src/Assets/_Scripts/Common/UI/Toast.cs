/*
 * Short-lived message overlay. Show wraps the message and duration in a private Data object and
 * asks the view manager for a Hint. OnEnter prints the message and starts a coroutine that hides
 * the view once the duration minus _fadeTime has passed.
 */
using UTween;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Hint : BaseView
{
	public const string UI_RES_NAME = "HintPanel";

	private Text _text;

    private float _fadeTime = 1.0f;

	public Hint()
	{

	}

	public override void Init()
	{
		base.Init();
		this.viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;
        this.viewParams.enterAction = ViewActions.BaseViewEnterAction();
        this.viewParams.exitAction = ViewActions.BaseViewExitAction();
        _text = this.uiComponents.texts[0];
    }

    public override void OnEnter()
	{
        base.OnEnter();

        Data data = this.data as Data;
        if (data != null)
        {
            _text.text = data.message;
            // Example: the default duration of 2 seconds waits 2 - 1 = 1 second before hiding.
            StartCoroutine(Hide(data.duration - _fadeTime));
        }
        else
        {
            _text.text = null;
            // Without Data the text is cleared and the hide is requested at once.
            StartCoroutine(Hide(0));
        }
    }

    IEnumerator Hide(float time)
    {
        yield return new WaitForSeconds(time);
        APIGame.viewManager.HideView<Hint>();
    }

    private class Data
    {
        public Data(string message, float duration = 2.0f)
        {
            this.message = message;
            this.duration = duration;
        }

        public string message { get; set; }
        public float duration { get; set; }
    }

    public static void Show(string message, float duration = 2.0f)
    {
        APIGame.viewManager.ShowView<Hint>(new Data(message, duration));
    }
}
