/*
 * Full-screen view that, when the view manager reports an iPhone X, insets its left and right
 * edges by 72 units on entering.
 */
using UnityEngine;

public class HeaderFullScreenWindowView : BaseView
{
    private float _offset;
    public override void OnEnter()
    {
        base.OnEnter();

        if (APIGame.viewManager.isIphoneX)
        {
            _offset = 72f;
            RectTransform rect = GetComponent<RectTransform>();

            // A negative x on offsetMax pulls the right edge in, and a positive x on offsetMin
            // pushes the left edge in; when the flag is false, the offsets are left unchanged.
            rect.offsetMax = new Vector2(-_offset, 0);
            rect.offsetMin = new Vector2(_offset, 0);
        }
    }

}
