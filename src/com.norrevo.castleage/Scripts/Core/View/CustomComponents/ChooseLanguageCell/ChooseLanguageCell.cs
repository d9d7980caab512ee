/*
 * Table cell for the language list. Refresh stores the row index and shows either the selected or
 * the unselected layout, with the label in the matching text. A click sends the stored index to
 * ChooseLanguageView, so Refresh must run before clicks give the right row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseLanguageCell : TableViewCell
{
    public override string reuseIdentifier
    {
        get { return "ChooseLanguageCell"; }
    }

    private UIComponents uiComponents;

    private int index = 0;

    void Awake()
    {
        uiComponents = GetComponent<UIComponents>();
        UIEventTriggerInScrollRect.Get(gameObject).onClick = Click;
    }

    private void Click(GameObject go)
    {
        APIGame.viewManager.GetView<ChooseLanguageView>().Click(index);
    }

    public void Refresh(bool _selected, int _index, string _data)
    {
        index = _index;
        if (_selected)
        {
            // objs[1] with texts[1] is the selected layout and objs[0] with texts[0] the
            // unselected one. Only one is active at a time.
            uiComponents.objs[0].SetActive(false);
            uiComponents.objs[1].SetActive(true);
            uiComponents.texts[1].text = _data;
        }
        else
        {
            uiComponents.objs[0].SetActive(true);
            uiComponents.objs[1].SetActive(false);
            uiComponents.texts[0].text = _data;
        }
    }
}
