/// <summary>
/// Table: mahjong_card.
/// </summary>
public class MahjongCard : CModel
{
    /// <summary>
    /// The row fields are plain; the properties below derive lookups, image names and text styles
    /// from type, rarity, star and id.
    /// </summary>
    public int id { get; set; }
    public int type { get; set; }
    public string name { get; set; }
    public int rarity { get; set; }
    public int star { get; set; }
    public int hidden { get; set; }
    public string pokeNumber { get; set; }
    public int monsterId { get; set; }
    public string resourceCode { get; set; }

    /// <summary>
    /// Resolved through DataHelper on every read with nothing cached; resource below behaves the
    /// same way.
    /// </summary>
    public Monster monster
    {
        get { return DataHelper.GetMonster(monsterId); }
    }

    public string frameImg
    {
        // Appends rarity to a fixed prefix, so rarity 3 gives "auto_embattle_03" and rarity 10
        // would give "auto_embattle_010".
        get { return "auto_embattle_0" + rarity; }
    }

    public Resource resource
    {
        get { return DataHelper.GetResource(resourceCode); }
    }

    /// <summary>
    /// For king cards (bKing) this and the next two image names log a debug line and return null,
    /// so callers must handle null.
    /// </summary>
    public string frameImg1
    {
        get
        {
            if (bKing)
            {
                Log.Debug("king no frame!! id = " + id);
                return null;
            }
            return "auto_frame_0" + rarity;
        }
    }

    public string rarityTagImg
    {
        get
        {
            if (bKing)
            {
                Log.Debug("king no levelTagImg!! id = " + id);
                return null;
            }
            return "auto_level_tag_0" + rarity;
        }
    }

    /// <summary>
    /// Built from star rather than rarity, so star 5 gives "auto_level_05".
    /// </summary>
    public string levelImg
    {
        get
        {
            if (bKing)
            {
                Log.Debug("king no levelImg!! id = " + id);
                return null;
            }
            return "auto_level_0" + star;
        }
    }

    /// <summary>
    /// Only type 2 counts as king; bBigKing and bSmallKing additionally require ids 103 and 102.
    /// </summary>
    public bool bKing
    {
        get{ return type == 2; }
    }

    public bool bBigKing
    {
        get{ return type == 2 && id == 103; }
    }

    public bool bSmallKing
    {
        get{ return type == 2 && id == 102; }
    }

    /// <summary>
    /// True only for rarity 4, the highest value the style properties below map explicitly.
    /// </summary>
    public bool bMaxRarity
    {
        get{ return rarity == 4; }
    }

    /// <summary>
    /// Rarities 1 to 4 each pick their own name style; any other value, including 0, falls back to
    /// the normal style.
    /// </summary>
    public UITextStyleType nameTextStyle
    {
        get
        {
            if (rarity == 1)
            {
                return UITextStyleType.MAHJONG_NAME_NOMAL;
            }
            else if (rarity == 2)
            {
                return UITextStyleType.MAHJONG_NAME_RARE;
            }
            else if (rarity == 3)
            {
                return UITextStyleType.MAHJONG_NAME_EPIC;
            }
            else if (rarity == 4)
            {
                return UITextStyleType.MAHJONG_NAME_LEGEND;
            }
            else
            {
                return UITextStyleType.MAHJONG_NAME_NOMAL;
            }
        }
    }

    /// <summary>
    /// Uses the same rarity mapping as nameTextStyle but returns the detail variants, including the
    /// fallback.
    /// </summary>
    public UITextStyleType nameTextStyleDetail
    {
        get
        {
            if (rarity == 1)
            {
                return UITextStyleType.MAHJONG_NAME_NORMAL_DETAIL;
            }
            else if (rarity == 2)
            {
                return UITextStyleType.MAHJONG_NAME_RARE_DETAIL;
            }
            else if (rarity == 3)
            {
                return UITextStyleType.MAHJONG_NAME_EPIC_DETAIL;
            }
            else if (rarity == 4)
            {
                return UITextStyleType.MAHJONG_NAME_LEGEND_DETAIL;
            }
            else
            {
                return UITextStyleType.MAHJONG_NAME_NORMAL_DETAIL;
            }
        }
    }

    /// <summary>
    /// Maps rarity to the styles ending in _GUIDE, with the same fallback to the normal one.
    /// </summary>
    public UITextStyleType nameTextStyleReport
    {
        get
        {
            if (rarity == 1)
            {
                return UITextStyleType.MAHJONG_NAME_NORMAL_GUIDE;
            }
            else if (rarity == 2)
            {
                return UITextStyleType.MAHJONG_NAME_RARE_GUIDE;
            }
            else if (rarity == 3)
            {
                return UITextStyleType.MAHJONG_NAME_EPIC_GUIDE;
            }
            else if (rarity == 4)
            {
                return UITextStyleType.MAHJONG_NAME_LEGEND_GUIDE;
            }
            else
            {
                return UITextStyleType.MAHJONG_NAME_NORMAL_GUIDE;
            }
        }
    }
}
