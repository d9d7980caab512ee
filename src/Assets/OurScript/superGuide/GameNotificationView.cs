/*
 * Shows one notification: it sets the icon and text, slides the panel from y 0 to -130 over 1
 * second, holds it for 2 seconds, and slides it back over 1 second. It then hides itself and
 * dispatches SHOW_OVER so GameNotification can advance its queue.
 */
using UnityEngine;
using UnityEngine.UI;
using superTween;
using superFunction;

public class GameNotificationView : MonoBehaviour
{

    private Image img;
    private Text text;

    void Awake()
    {
        // Needs a UIComponents on the same object whose first image and first text are the icon
        // and the label.
        UIComponents ui = GetComponent<UIComponents>();
        img = ui.images[0];
        text = ui.texts[0];
    }

    public void Show(GameNotification.GameNotificationData _data)
    {
        gameObject.SetActive(true);
        UIUtils.SetSprite(img, _data.icon, null);
        text.text = _data.text;
        SuperTween.Instance.To(0f, -130f, 1f, To, Over0);
    }

    private void To(float _value)
    {
        (transform as RectTransform).anchoredPosition = new Vector2(0f, _value);
    }

    private void Over0()
    {
        SuperTween.Instance.DelayCall(2f, Return);
    }

    private void Return()
    {
        SuperTween.Instance.To(-130f, 0f, 1f, To, Over1);
    }

    private void Over1()
    {
        gameObject.SetActive(false);
        SuperFunction.Instance.DispatchEvent(GameNotification.eventGo, GameNotification.SHOW_OVER);
    }

}
