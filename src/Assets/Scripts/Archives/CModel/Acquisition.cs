/*
 * Describes a reward as targetType, targetId, targetCode and amount. Static helpers turn these
 * values into a Resource, a border sprite name, a display name or an attack-type icon name through
 * DataHelper lookups. The instance properties forward their own fields to those helpers, so every
 * property read repeats the lookup. Target types that a switch does not handle yield null.
 */
using UnityEngine;
using SQLite4Unity3d;

public class Acquisition : CModel {

    public long id
    {
        get; set;
    }

    public int targetType
    {
        get; set;
    }

    public int targetId
    {
        get; set;
    }

    public long amount
    {
        get; set;
    }

	public string targetCode {
		get;
		set;
	}

    /// <summary>
    /// Mercenary, actor attribute and currency are looked up by targetId, and chest by targetCode.
    /// Any other type returns null. The amount is used only for the title and face cases.
    /// </summary>
    public static Resource GetResource(int targetType, int targetId, string targetCode, long amount = 0)
    {
        switch (targetType)
        {
            case (int)AcquisitionType.MERCENARY:
                Mercenary m = DataHelper.GetMercenary(targetId);
                return m.resource;
            case (int)AcquisitionType.ACTOR_ATTRIBUTE:
                // Title and face attributes use amount as the id of the title or face, not
                // targetId. For example, targetId TITLE with amount 5 returns title 5's resource.
                // Other attribute ids fall through to GetActorAttribute(targetId).
                if(targetId == (int)ActorAttributeTargetId.TITLE)
                {
                    Title title = DataHelper.GetTitle((int)amount);
                    return title.resource;
                }
                else if(targetId == (int)ActorAttributeTargetId.FACE)
                {
                    Log.Debug("asdfsadfffffffffffffffffff", amount);
                    Face face = DataHelper.GetFace((int)amount);
                    return face.resource;
                }

                ActorAttribute a = DataHelper.GetActorAttribute(targetId);
                return a.resource;
            case (int)AcquisitionType.CURRENCY:
                Currency c = DataHelper.GetCurrency(targetId);
                return c.resource;
            case (int)AcquisitionType.CHEST:
                Chest chest = DataHelper.GetChest(targetCode);
                return chest.resource;
        }

        return null;
    }

    /// <summary>
    /// Mercenaries append their rarity, so rarity 3 gives "hero_card_border_3". Attributes and
    /// currencies share border 0, and chests and other types get null.
    /// </summary>
    public static string GetBorder(int targetType, int targetId)
    {
        switch (targetType)
        {
            case (int)AcquisitionType.MERCENARY:
                Mercenary m = DataHelper.GetMercenary(targetId);
                return "hero_card_border_" + m.rarity;
            case (int)AcquisitionType.ACTOR_ATTRIBUTE:
                return "hero_card_border_0";
            case (int)AcquisitionType.CURRENCY:
                return "hero_card_border_0";
        }

        return null;
    }

    /// <summary>
    /// Has no chest case, so chests return null. Titles and faces are not special-cased here, so
    /// their name comes from GetActorAttribute(targetId).
    /// </summary>
    public static string GetName(int targetType, int targetId)
    {
        switch (targetType)
        {
            case (int)AcquisitionType.MERCENARY:
                Mercenary m = DataHelper.GetMercenary(targetId);
                return m.name;
            case (int)AcquisitionType.ACTOR_ATTRIBUTE:
                ActorAttribute a = DataHelper.GetActorAttribute(targetId);
                return a.name;
            case (int)AcquisitionType.CURRENCY:
                Currency c = DataHelper.GetCurrency(targetId);
                return c.name;
        }

        return null;
    }

    /// <summary>
    /// Only mercenaries have an attack-type icon.
    /// </summary>
    public static string GetAttackTypeImage(int targetType, int targetId)
    {
        switch (targetType)
        {
            case (int)AcquisitionType.MERCENARY:
                Mercenary m = DataHelper.GetMercenary(targetId);
                return "icon_attack_type_" + m.attackType;
        }

        return null;
    }

    /// <summary>
    /// 获取资源信息
    /// </summary>
    public Resource resource
    {
        get
        {
            return GetResource(targetType, targetId, targetCode, amount);
        }
    }

    /// <summary>
    /// 获取名字
    /// </summary>
    public string targetName
    {
        get
        {
            return GetName(targetType, targetId);
        }
    }

    /// <summary>
    /// 获取框
    /// </summary>
    public string border
    {
        get
        {
            return GetBorder(targetType, targetId);
        }
    }

    public string attackTypeImage
    {
        get
        {
            return GetAttackTypeImage(targetType, targetId);
        }
    }

    /// <summary>
    /// Non-mercenary targets report rarity 0.
    /// </summary>
    public int rarity
    {
        get
        {
            if (targetType == (int)AcquisitionType.MERCENARY)
            {
                return DataHelper.GetMercenary(targetId).rarity;
            }

            return 0;
        }
    }

    /// <summary>
    /// Reads the upgrade requirement from the player's own copy of the mercenary through
    /// GameData.actor, not from the static mercenary data. Other types return null.
    /// </summary>
    public RarityLevel rarityLevel
    {
        get
        {
            if (targetType == (int)AcquisitionType.MERCENARY)
            {
                return GameData.actor.GetActorMercenary(targetId).GetUpgradeRequired();
            }

            return null;
        }
    }

}
