/*
 * Monster table row holding combat stats, tags, skills and a loot amount. SetValueForKey
 * intercepts three text columns and converts them into Tag, Skill and Money objects, passing every
 * other column to the base class. The remaining helpers classify roleType and reshape skills and
 * stats into numbered dictionaries.
 */
using System.Collections.Generic;

/// <summary>
/// Table: avatar.
/// </summary>
public class Monster : IdName
{
    public int roleType { get; set; }
    public int attackType { get; set; }
    public int damageType { get; set; }
    public int rarity { get; set; }
    public int level { get; set; }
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
    public Money lootMoney { get; set; }
    public string resourceCode { get; set; }

    public Resource resource
    {
        get { return DataHelper.GetResource(resourceCode); }
    }

    /// <summary>
    /// Only tags, skills and lootMoney are converted here, each from val.ToString(); every other
    /// key goes to the base class.
    /// </summary>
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

            case "lootMoney":
                lootMoney = FieldTransform.MoneyTransform(val.ToString());
                break;

            default:
                base.SetValueForKey(key, val);
                break;
        }
    }

    public bool isBoss()
    {
        // Compared against CombatConstant values; a roleType matching neither is neither boss nor
        // mini.
        return this.roleType == CombatConstant.COMBAT_ROLE_TYPE_BOSS;
    }

    public bool isMini()
    {
        return this.roleType == CombatConstant.COMBAT_ROLE_TYPE_MINI;
    }

    public string GetTinyIcon()
    {
        // Requires resourceCode to resolve to a Resource row, because the lookup result is
        // dereferenced directly.
        return this.resource.tinyIcon;
    }

    public Dictionary<int, Skill> GetSkillDic()
    {
        // Keys are list positions 0..n-1, matching how MercenaryLevel stores its skills; three
        // skills give keys 0, 1, 2.
        Dictionary<int, Skill> skillDic = new Dictionary<int, Skill>();
        for (int i = 0; i < this.skills.Count; i++)
        {
            skillDic[i] = this.skills[i];
        }
        return skillDic;
    }

    public Dictionary<int, float> GetAttributes()
    {
        // Uses the same 21 to 31 key layout as MercenaryLevel.GetAttributes, so the two can be
        // compared key by key.
        Dictionary<int, float> result = new Dictionary<int, float>();
        result[21] = this.hp;
        result[22] = this.dmg;
        result[23] = this.defPhy;
        result[24] = this.defMag;
        result[25] = this.speed;
        result[26] = this.move;
        result[27] = this.apInit;
        result[28] = this.crit;
        result[29] = this.dodge;
        result[30] = this.hit;
        result[31] = this.pierceDef;
        return result;
    }
}
