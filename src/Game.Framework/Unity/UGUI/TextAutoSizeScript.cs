/*
 * Sets the RectTransform height to the Text's preferred height each time the Text marks its layout
 * dirty. The width is left unchanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

//自动设置文本nidu
public class TextAutoSizeScript : MonoBehaviour
{
    private Text text;
    void Awake()
    {
        text = GetComponent<Text>();
        text.RegisterDirtyLayoutCallback(Reset);
    }

    private void Reset()
    {
        (this.transform as RectTransform).sizeDelta = new Vector2((this.transform as RectTransform).sizeDelta.x, text.preferredHeight);
    }
}
