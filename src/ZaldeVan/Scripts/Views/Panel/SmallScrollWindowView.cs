/*
 * Runs a small confirm window whose body text sits in a scroll view and is filled by a
 * DescriptionComponent added at init. Both Show overloads store the callback in the shared
 * _callback field and ask the view manager to open the view, passing either a plain TipContent or
 * a BestFitData wrapper. OnEnter unpacks whichever type arrived and shows the cancel and help
 * buttons only when their labels are non-empty. For a wrapper it also applies best-fit sizing to
 * one text line. OnExit clears the description's list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wraps a TipContent with best-fit settings for one line of the description: index picks the line,
/// and the other fields are copied onto that line's UIText flag and min and max sizes.
/// </summary>
public class BestFitData
{
    public TipContent tipContent;
    public int index;
    public bool bBestFit;
    public int minSize;
    public int maxSize;
}

public class SmallScrollWindowView : SmallWindowView
{
    public static string UI_RES_NAME = "SmallScrollWindowPanel";

    private DescriptionComponent _rulesComponent;

    protected override void InitComponents()
    {
        // The prefab's slot order matters here: texts 2 to 4 and buttons 0 to 2 map to cancel, ok
        // and help, so reordering the prefab's lists changes which widget each field holds.
        _cancelText = uiComponents.texts[2] as IconText;
        _okText = uiComponents.texts[3] as IconText;
        _helpText = uiComponents.texts[4] as IconText;
        _cancelBtn = uiComponents.buttons[0];
        _okBtn = uiComponents.buttons[1];
        _helpButton = uiComponents.buttons[2];

        var scroll = uiComponents.scrollRects[0];
        _rulesComponent = scroll.content.gameObject.AddComponent<DescriptionComponent>();
    }

    #region SetData
    public override void OnEnter()
    {
        BaseOnEnter();
        TipContent tipContent = null;
        BestFitData tipContentBF = null; ;
        // BestFitData is checked first because data may be either type. Anything else leaves
        // tipContent null, and the method returns before it touches any widget.
        if (data is BestFitData)
        {
            tipContentBF = data as BestFitData;
            tipContent = tipContentBF.tipContent;
        }
        else
        {
            tipContent = data as TipContent;
        }

        if (tipContent == null) return;

        if (!string.IsNullOrEmpty(tipContent.cancelLabel))
        {
            _cancelBtn.gameObject.SetActive(true);
            _cancelText.text = tipContent.cancelLabel;
            _cancelText.SetStyle(tipContent.cancelLabelStyle);
        }
        else
        {
            _cancelBtn.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(tipContent.helpLabel))
        {
            _helpButton.gameObject.SetActive(true);
            _helpText.text = tipContent.helpLabel;
            _helpText.SetStyle(tipContent.helpLabelStyle);
        }
        else
        {
            _helpButton.gameObject.SetActive(false);
        }

        _okText.text = tipContent.okLabel;
        _okText.SetStyle(tipContent.okLabelStyle);
        // SetTextBestFit reads its text list from this component, so it runs only after the
        // description has been assigned.
        _rulesComponent.description = tipContent.content;
        if (tipContentBF != null)
        {
            SetTextBestFit(tipContentBF.index, tipContentBF.bBestFit, tipContentBF.minSize, tipContentBF.maxSize);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        _rulesComponent.ClearList();
    }
    #endregion

    public static void Show(TipContent tipContent, Action<AlertDialog> callback = null)
    {
        // _callback is shared by both overloads, so a second Show before the first window closes
        // replaces the earlier callback.
        _callback = callback;
        APIGame.viewManager.ShowView<SmallScrollWindowView>(tipContent);
    }

    public static void Show(BestFitData tipContentBF, Action<AlertDialog> callback = null)
    {
        _callback = callback;
        APIGame.viewManager.ShowView<SmallScrollWindowView>(tipContentBF);
    }

    private void SetTextBestFit(int index, bool bBestFit, int minSize, int maxSize)
    {
        var textList = _rulesComponent.GetTextList();
        // An index past the end is ignored. For example, index 3 with two text lines returns
        // without changing anything.
        if (textList == null || index >= textList.Count)
        {
            return;
        }

        UIText uiText = textList[index].GetComponent<UIText>();
        uiText.resizeTextForBestFit = bBestFit;
        uiText.resizeTextMinSize = minSize;
        uiText.resizeTextMaxSize = maxSize;
    }
}
