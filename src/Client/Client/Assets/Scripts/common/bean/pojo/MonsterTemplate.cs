/*
 * Monster template row with the same stat block as Monster, but without role type, level or loot.
 * SetValueForKey converts the tags and skills text columns into objects and defers the rest to the
 * base class. GetSkillDic re-keys skills by list position.
 */
using System.Collections.Generic;

/// <summary>
/// Table: monster_template.
/// </summary>
public class MonsterTemplate : IdName
{
    public int attackType { get; set; }
    public int damageType { get; set; }
    public int rarity { get; set; }
    public List<Tag> tags { get; set; }
    public List<Skill> skills { get; set; }
    public int hp { get; set; }
    public int dmg { get; set; }
    public int defPhy { get; set; }
    public int defMag { get; set; }
    public int speed { get; set; }
    public int move { get; set; }
    public int apInit { get; set; }
    public int crit { get; set; }
    public int dodge { get; set; }
    public int hit { get; set; }
    public int pierceDef { get; set; }
    public string intro { get; set; }
    public string resourceCode { get; set; }

    /// <summary>
    /// Looked up by resourceCode on every read.
    /// </summary>
    public Resource resource
    {
        get { return DataHelper.GetResource(resourceCode); }
    }

    public override void SetValueForKey(string key, object val)
    {
        switch (key)
        {
            case "tags":
                tags = FieldTransform.TagsTransform(val.ToString());
                break;

            case "skills":
                skills = FieldTransform.SkillsTransform(val.ToString());
                break;

            default:
                base.SetValueForKey(key, val);
                break;
        }
    }

    public Dictionary<int, Skill> GetSkillDic()
    {
        Dictionary<int, Skill> skillDic = new Dictionary<int, Skill>();
        // Keys are positions 0..n-1; skills must be set, since Count is read directly.
        for (int i = 0; i < this.skills.Count; i++)
        {
            skillDic[i] = this.skills[i];
        }
        return skillDic;
    }
}
