/*
 * Base class for UI widgets that read their parts from a UIComponents. Initialize runs
 * InitComponent only while uiComponents is still null, so repeated calls do not set the parts up
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustormComponent : MonoBehaviour
{
    protected UIComponents uiComponents;

    public virtual void Initialize()
    {
        if (uiComponents == null)
        {
            uiComponents = GetComponent<UIComponents>();
            InitComponent();
        }
    }

    protected virtual void InitComponent()
    {

    }

    public virtual void GreyImage(Image image)
    {
        UIUtils.GreyImage(image);
    }

    public virtual void UnGreyImage(Image image)
    {
        UIUtils.UnGreyImage(image);
    }

    protected void FlipImage(Image image)
    {
        if (image == null)
        {
            return;
        }
        var scale = image.transform.localScale;
        // Forcing x to be negative mirrors the image horizontally, and calling it again leaves the
        // image flipped rather than turning it back.
        image.transform.localScale = new Vector3(-Mathf.Abs(scale.x), scale.y, scale.z);
    }
}
