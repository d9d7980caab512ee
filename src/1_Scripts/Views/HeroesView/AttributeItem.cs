/*
 * Shows one hero attribute row: InitComponent must run before the other methods, taking the icon,
 * name text, value text and two objects from the UIComponents lists by index; setAttribute then
 * fills the row, and SetAttributeNumStyle restyles only the value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 英雄属性条目：属性图标、属性名、属性数值
/// </summary>
public class AttributeItem : MonoBehaviour
{
    public GameObject attributeItemObj;
    public GameObject effectPos;
    public Image attributeIcon;
    public Text attributeName;
    public Text attributeNum;

    public void InitComponent()
    {
        UIComponents uiData = GetComponent<UIComponents>();
        this.attributeIcon = uiData.images[0];
        this.attributeName = uiData.texts[0];
        this.attributeNum = uiData.texts[1];
        this.attributeItemObj = uiData.objs[0];
        this.effectPos = uiData.objs[1];
    }

    /// <summary>
    /// With a null attribute, the icon and name keep what they showed before, but the value text is
    /// still replaced.
    /// </summary>
    public void setAttribute(MercenaryAttribute attribute, string value)
    {
        if (attribute != null)
        {
            if (attribute.resource != null)
            {
                UIUtils.SetSprite(this.attributeIcon, attribute.resource.tinyIcon);
            }
            this.attributeName.text = attribute.name;
        }
        this.attributeNum.text = value;
    }

    public void SetAttributeNumStyle(UITextStyleType style)
    {
        this.attributeNum.SetStyle(style);
    }
}
