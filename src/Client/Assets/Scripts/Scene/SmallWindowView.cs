/*
 * Shows a scrollable tip dialog built from a TipContent. Show stores the optional callback in the
 * shared static SmallWindowView._callback and opens this view with the content as its data.
 * OnEnter then reads that data, sets up the cancel, help and OK buttons, and puts the content text
 * into a description component on the scroll area.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScrollWindowView : SmallWindowView
{
    public static string UI_RES_NAME = "ScrollWindowPanel";

    private DescriptionComponent _rulesComponent;

    protected override void InitComponents()
    {
        _cancelText = uiComponents.texts[2] as IconText;
        _okText = uiComponents.texts[3] as IconText;
        _helpText = uiComponents.texts[4] as IconText;

        _cancelBtn = uiComponents.buttons[0];
        _okBtn = uiComponents.buttons[1];
        _helpButton = uiComponents.buttons[2];
        var scrollRect = uiComponents.scrollRects[0];
        // The description component sits on the scroll view's content object, so OnEnter only has
        // to set its description.
        _rulesComponent = scrollRect.content.gameObject.AddComponent<DescriptionComponent>();

    }

    public override void OnEnter()
    {
        BaseOnEnter();

        TipContent tipContent = data as TipContent;

        // If the data is not a TipContent, the buttons and text keep whatever they showed before.
        if (tipContent == null)
        {
            return;
        }

        // Cancel and help are optional: a null or empty label hides that button. The OK label and
        // style are always set.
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


        _rulesComponent.description = tipContent.content;
    }

    public new static void Show(TipContent tipContent, Action<AlertDialog> callback = null)
    {
        // This field is static and shared, so a second Show before this dialog answers replaces
        // the earlier callback.
        SmallWindowView._callback = callback;
        APIGame.viewManager.ShowView<ScrollWindowView>(tipContent);
    }
}
