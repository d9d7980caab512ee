/*
 * Keeps one UIGetter per GameObject, holding a dictionary of UI component arrays keyed by category
 * name. GetUI adds the component on first use, or creates the dictionary when an existing UIGetter
 * has none, and returns it. The typed properties read fixed keys such as "buttons" or "texts". The
 * dictionary starts empty, so each of them throws KeyNotFoundException until an array is stored
 * under its key through components.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGetter : MonoBehaviour
{
    private Dictionary<string, object[]> _components;

    public static UIGetter GetUI(Component component)
    {
        return UIGetter.GetUI(component.gameObject);
    }

    public static UIGetter GetUI(GameObject go)
    {
        UIGetter ui = go.GetComponent<UIGetter>();
        if (ui == null)
        {
            ui = go.AddComponent<UIGetter>();
            ui.Init();
        }
        else if(ui.components == null)
        {
            ui.Init();
        }

        return ui;
    }

    private void Init()
    {
        _components = new Dictionary<string, object[]>();
    }

    public Dictionary<string, object[]> components
    {
        get { return _components; }
    }

    public Button[] buttons
    {
        // Returns null when the stored array is not actually a Button[]; an object[] that happens
        // to hold buttons does not count.
        get { return _components["buttons"] as Button[]; }
    }

    public Text[] texts
    {
        get { return _components["texts"] as Text[]; }
    }

    public Image[] images
    {
        get { return _components["images"] as Image[]; }
    }

    public Toggle[] toggles
    {
        get { return _components["toggles"] as Toggle[]; }
    }

    public Slider[] sliders
    {
        get { return _components["sliders"] as Slider[]; }
    }

    public InputField[] inputs
    {
        get { return _components["inputs"] as InputField[]; }
    }

    public ScrollRect[] scrollRects
    {
        get { return _components["scrollRects"] as ScrollRect[]; }
    }

    public GameObject[] objs
    {
        get { return _components["objs"] as GameObject[]; }
    }
}
