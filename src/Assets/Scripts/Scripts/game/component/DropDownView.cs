/*
 * Builds a filter drop-down from a string array. Init takes its widgets from the sibling
 * UIComponents, clones one option row per string, and wires the header button, the mask and a
 * global event. Picking an option raises event ent with the option index as payload. That event
 * updates the label and forwards the index to the caller's callback. The open or closed state is
 * held only by the template object's active flag, and the arrows and mask mirror it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DropDownView : MonoBehaviour
{
    private UIText _sortText;
    private UIText _dropDownText;
    private GameObject _dropDownSortItem;
    private GameObject _dropTemplate;
    private GameObject _dropDownContainer;
    private UIButton _dropDownButton;
    private UIButton _maskButton;
    private UnityEngine.UI.Image _dropDownArrow;
    private UnityEngine.UI.Image _dropUpArrow;
    private string[] _filterStrings;

    public DropDownView() { }

    /// <summary>
    /// Overwrites the prefix label that Init fills with localized text. It must run after Init,
    /// because _sortText is only assigned there.
    /// </summary>
    public void SetPrefix(string str = null)
    {
        _sortText.text = str;
    }

    /// <summary>
    /// filtrateType is the index of the preselected entry and must lie within strs. When
    /// bUseLocText is true, each string is treated as a localization key.
    /// </summary>
    public void Init(String[] strs, int filtrateType, Action<int> callback, EventNotifyType ent, bool bUseLocText = true)
    {
        _filterStrings = strs;

        var components = this.gameObject.GetComponent<UIComponents>();
        _dropDownText = components.texts[0] as UIText;
        _sortText = components.texts[1] as UIText;
        _dropDownSortItem = components.objs[0];
        _dropTemplate = components.objs[1];
        _dropDownContainer = components.objs[2];
        _dropDownButton = components.buttons[0] as UIButton;
        _maskButton = components.buttons[1] as UIButton;

        _dropDownArrow = components.images[0];
        _dropUpArrow = components.images[1];

        _dropDownText.text = GetFilterString(bUseLocText, filtrateType);
        _sortText.text = APIGame.LOC_TEXT("HEROES_VIEW_012");

        // Each clone gets its array index as type, so strs of length 3 yields cells 0, 1 and 2 in
        // array order.
        for (int i = 0; i < _filterStrings.Length; i++)
        {
            FilterDropDownCell cell = new FilterDropDownCell(Instantiate(_dropDownSortItem, _dropDownContainer.transform), ent);
            cell._ItemLabel.text = GetFilterString(bUseLocText, i);
            cell.type = i;
        }
        // The source row is hidden only after cloning, so it acts as a template and not as an
        // option.
        _dropDownSortItem.gameObject.SetActive(false);

        UIEventTrigger.Get(_dropDownButton).onClick = delegate{
            _dropTemplate.SetActive(!_dropTemplate.activeSelf);
            _maskButton.gameObject.SetActive(_dropTemplate.activeSelf);
            _dropDownArrow.gameObject.SetActive(!_dropTemplate.activeSelf);
            _dropUpArrow.gameObject.SetActive(_dropTemplate.activeSelf);
        };

        // Clearing ent first keeps a repeated Init from stacking a second handler on the same
        // event.
        APIGame.eventManager.UnRegister(ent);
        // A selection toggles the list and arrows in the same way the header button does, then
        // treats the payload as the chosen index.
        APIGame.eventManager.Register(ent, go =>
        {
            _dropTemplate.SetActive(!_dropTemplate.activeSelf);
            _dropDownArrow.gameObject.SetActive(!_dropTemplate.activeSelf);
            _dropUpArrow.gameObject.SetActive(_dropTemplate.activeSelf);
            _maskButton.gameObject.SetActive(_dropTemplate.activeSelf);
            filtrateType = (int)go;
            _dropDownText.text = GetFilterString(bUseLocText, filtrateType);

            if (callback != null)
            {
                callback((int) go);
            }
        });

        UIEventTrigger.Get(_maskButton).onClick = OnMaskClick;
    }

    private string GetFilterString(bool bUSE_LOC_TEXT, int filtrateType)
    {
        return bUSE_LOC_TEXT ? APIGame.LOC_TEXT(_filterStrings[filtrateType]) : _filterStrings[filtrateType];
    }

    /// <summary>
    /// Unlike the toggles, this always forces the closed state: list and mask hidden, down arrow
    /// shown.
    /// </summary>
    public void OnMaskClick(GameObject go)
    {
        _dropTemplate.SetActive(false);
        _maskButton.gameObject.SetActive(false);
        _dropDownArrow.gameObject.SetActive(true);
        _dropUpArrow.gameObject.SetActive(false);
    }
}
