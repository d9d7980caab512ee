/*
 * A MonoBehaviour that only holds inspector-assigned arrays of UI controls and game objects,
 * grouped by kind.
 */
using UnityEngine;
using UnityEngine.UI;

// <summary>
/// 界面组件管理数据结构
/// </summary>
public class UIComponents : MonoBehaviour
{
    //按钮数组
    public Button[] buttons;
    //文字数组
    public Text[] texts;
    //图片数组
    public Image[] images;

    public Toggle[] toggles;

    public Slider[] sliders;

    public InputField[] inputs;

    public ScrollRect[] scrollRects;

    public GameObject[] objs;
}
