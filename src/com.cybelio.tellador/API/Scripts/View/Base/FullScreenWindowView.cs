/*
 * Full-screen view that, when viewManager flags an iPhone X, insets itself by 72 units on the left
 * and right and covers those margins with a sliced "TopImageiphoneX" sprite. Init builds that
 * image as a hidden, non-raycast child stretched over the view and shows it only when the
 * UIUtils.SetSprite callback runs. OnEnter applies the insets each time the view enters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 继承这个类杂整个界面主要是因为iphoneX的适配问题，为了适应iPhoneX的适配这这个ui多了一个底部白条快，这个时候背景图镜像显示，要保证
///继承此类的游戏界面不会出现镜像的问题
/// </summary>
public class FullScreenWindowView : BaseView
{
    public Image topImage;
    private float _offset;
    public override void Init()
    {
        base.Init();
        if (APIGame.viewManager.isIphoneX)
        {
            _offset = 72;
            GameObject imageOb = new GameObject();
            topImage = imageOb.AddComponent<Image>();
            topImage.name = "TopImageiphoneX";
            topImage.raycastTarget = false;
            topImage.gameObject.SetActive(false);
            var topRT = topImage.GetComponent<RectTransform>();
            topRT.SetParent(transform, false);
            topRT.anchorMax = Vector2.one;
            topRT.anchorMin = Vector2.zero;
            UIUtils.SetSprite(topImage, "TopImageiphoneX", () =>
            {
                topImage.type = Image.Type.Sliced;
                topImage.gameObject.SetActive(true);
            });
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        if (APIGame.viewManager.isIphoneX)
        {
            var rect = GetComponent<RectTransform>();
            rect.offsetMax = new Vector2(-_offset, 0);
            rect.offsetMin = new Vector2(_offset, 0);
            var topRT = topImage.GetComponent<RectTransform>();
            // Drawn last so it covers the other children. Its offsets mirror the view's, so with
            // the view at offsetMin (72,0) the image at (-72,0) reaches back out to the original
            // edge.
            topRT.SetAsLastSibling();
            topRT.offsetMax = new Vector2(_offset,0);
            topRT.offsetMin = new Vector2(-_offset,0);
        }
    }
}
