/*
 * Mercenary table row with parsed tags and origins, plus helpers for tag tests, the shapeshift
 * target and the hidden flag. Tags arrive as text and are turned into Tag objects in
 * SetValueForKey. mercenaryHidden lets data from GameData.initialBean override the table's own
 * hidden value.
 */
using System.Collections.Generic;

/// <summary>
/// Table: mercenary.
/// </summary>
public class Mercenary : CModel
{
    public int id { get; set; }
    public string name { get; set; }
    public int rarity { get; set; }
    public List<Tag> tags { get; set; }
    public int attackType { get; set; }
    public int damageType { get; set; }
    public string intro { get; set; }
    public string motto { get; set; }
    public int hidden { get; set; }
    public string resourceCode { get; set; }
    public int minActorLevel { get; set; }
    public string className { get; set; }
    public int shapeshift { get; set; }
    public List<MercenaryOrigin> origins { get; set; }

    public Resource resource
    {
        get { return DataHelper.GetResource(resourceCode); }
    }

    public Mercenary MercenaryShapeshift()
    {
        // A shapeshift of 0 means none. Otherwise the shapeshift table is tried first, then the
        // mercenary table with the same id.
        if (shapeshift == 0)
        {
            return null;
        }
        Mercenary mercenary = null;
        mercenary = DataHelper.GetMercenaryShapeshift(shapeshift);
        if (mercenary == null)
        {
            mercenary = DataHelper.GetMercenary(shapeshift);
        }
        return mercenary;
    }

    public bool HasTag(int tagId)
    {
        // Tag id 0 matches any mercenary, even one with no tags.
        if (tagId == 0)
        {
            return true;
        }

        if (tags == null)
        {
            return false;
        }
        foreach (Tag tag in tags)
        {
            if (tag.id == tagId)
            {
                return true;       
            }
        }

        return false;
    }

    public override void SetValueForKey(string key, object val)
    {
        if (key == "tags")
        {
            // A val that is not a string becomes null before it is transformed.
            tags = FieldTransform.TagsTransform(val as string);
            return;
        }
        base.SetValueForKey(key, val);
    }

    public int  mercenaryHidden()
    {
        // The initialBean entry wins when present; otherwise the table's hidden value is used.
        if (GameData.initialBean != null)
        {
            MercenaryVO mercenaryVo = GameData.initialBean.GetMercenaryVo(this.id);

            if (mercenaryVo != null)
            {
                return mercenaryVo.hidden;
            }
        }

        return this.hidden;
    }
}
