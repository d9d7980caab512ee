/*
 * A clickable list item that shows a title, a content text and a background image marking it as
 * selected. InitComment must run first, because it stores the id, looks up the text and image
 * parts, and installs the click handler. InitUI, SetSelectSelf and SetTitleText then use those
 * parts, switching the text styles and the background visibility together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeBtnItem : MonoBehaviour
{
    UIText _titleText;
    UIText _contentText;

    Image _bgImage;

    public long Id;

    public void InitComment(long _eventId, Action<long, ChallengeBtnItem> _callback = null)
    {
        Id = _eventId;

        UIComponents ui = this.gameObject.GetComponent<UIComponents>();
        _titleText = ui.texts[0] as UIText;
        _contentText = ui.texts[1] as UIText;
        _bgImage = ui.images[0] as Image;
        
        // Assigning onClick replaces any earlier handler, so calling InitComment again drops the
        // old callback. With no callback, a click does nothing. The handler reports the current Id
        // and this item.
        UIEventTriggerInScrollRect.Get(gameObject).onClick = delegate(GameObject go)
        {
            if(_callback != null)
                _callback(Id, this);
        };
    }

    public void InitUI(string title, string centent, bool bShow)
    {
        _titleText.text = title;
        _contentText.text = centent;
        _bgImage.gameObject.SetActive(bShow);

        var titleStyle = bShow ? UITextStyleType.TAB_SELECTED : UITextStyleType.TAB_NORMAL;
        _titleText.StyleType = titleStyle;
        var contentStyle = bShow ? UITextStyleType.TAB_INFO_SELECTED : UITextStyleType.TAB_INFO_UNSELECTED;
        _contentText.StyleType = contentStyle;
    }

    public void SetTitleText(string title)
    {
        _titleText.text = title;
    }

    public void SetSelectSelf(bool bYes)
    {
        var titleStyle = bYes ? UITextStyleType.TAB_SELECTED : UITextStyleType.TAB_NORMAL;
        _titleText.StyleType = titleStyle;
        var contentStyle = bYes ? UITextStyleType.TAB_INFO_SELECTED : UITextStyleType.TAB_INFO_UNSELECTED;
        _contentText.StyleType = contentStyle;
        _bgImage.gameObject.SetActive(bYes);
    }
}
