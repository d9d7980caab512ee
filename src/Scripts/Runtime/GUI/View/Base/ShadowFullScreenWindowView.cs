/*
 * On devices the view manager flags as iPhone X, the window is inset by 72 units on the left and
 * right, and a stretched top image is added that reaches back to the parent's edges. Init builds
 * that image and sets `_offset`, and OnEnter applies the offsets, so Init must run before OnEnter.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 不透明有阴影的模块窗口
/// </summary>
public class ShadowFullScreenWindowView : BaseView
{
	public Image topImage;
	/// <summary>
	/// Horizontal inset in canvas units; it stays 0 unless the iPhone X branch of Init sets it.
	/// </summary>
	float _offset = 0;
	
	public override void Init()
	{
		base.Init();

		if (APIGame.viewManager.isIphoneX )
		{
			_offset = 72f;

			GameObject imgObj = new GameObject();
			topImage = imgObj.AddComponent<Image>();
			topImage.name = "TopImageiphoneX";
			topImage.raycastTarget = false;
			// The image stays hidden until the sprite callback sets it to Sliced and shows it.
			topImage.gameObject.SetActive(false);

			RectTransform imgTrans = topImage.GetComponent<RectTransform>();
			imgTrans.SetParent(transform, false);

			// Stretch anchors tie the image to the window's rect, so the offsets set in OnEnter
			// are measured from the window's edges.
			imgTrans.anchorMax = Vector2.one ;
			imgTrans.anchorMin = Vector2.zero ;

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

        if(APIGame.viewManager.isIphoneX )
        {
			RectTransform rectTransform = GetComponent<RectTransform>();
			// Example with an offset of 72: offsetMin.x = 72 moves the left edge in, and
			// offsetMax.x = -72 moves the right edge in.
			rectTransform.offsetMax = new Vector2(-_offset, 0f);
			rectTransform.offsetMin = new Vector2(_offset, 0f);

            RectTransform imgTrans = topImage.GetComponent<RectTransform>();
            // As the last sibling, the image draws above the window's other children.
            imgTrans.SetAsLastSibling();

            // The signs are the opposite of the window's, so the image extends 72 units past each
            // side of the inset window and spans the parent's full width.
            imgTrans.offsetMax = new Vector2(_offset, 0f);
            imgTrans.offsetMin = new Vector2(-_offset, 0f);
        }
    }
}
