/*
 * Shows a user's face icon from a boxed face id and hides itself when given null.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserLogoItem : MonoBehaviour
{
    public Image headImage;
    public Image headFrame;
    public int faceId;

    public Face face
    {
        get
        {
            return DataHelper.GetFace(this.faceId);
        }
    }

    public void InitComponent()
    {
        UIComponents comp = this.GetComponent<UIComponents>();
        this.headImage = comp.images[1];
        this.headFrame = comp.images[2];
    }

    public void Refresh(object data)
    {
        if (data == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);
        this.faceId = (int)data;
        // The face is looked up again on each access, and any exception while setting the sprite
        // is logged with the id instead of propagating.
        try
        {
            UIUtils.SetSprite(this.headImage, this.face.resource.icon);
        }
        catch (System.Exception)
        {
            Log.Error("face faceId :" + faceId);
        }
    }
}
