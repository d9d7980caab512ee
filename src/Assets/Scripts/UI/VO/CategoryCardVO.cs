/// <summary>
/// 带攻击类型的卡牌显示数据（专属奖励卡、无尽BOSS卡）
/// </summary>
public class CategoryCardVO
{
    public CategoryCardVO()
    {
    }

    public int id { get; set; }
    public string headerImage { get; set; }
    public string borderImage { get; set; }
    public string attackTypeImage { get; set; }

    /// <summary>
    /// Builds the card for a mercenary. A null mercenary gives null, and a mercenary without a
    /// resource keeps a null headerImage. The border and attack-type sprite names append the raw
    /// rarity and attackType values, so rarity 3 gives "hero_card_border_3".
    /// </summary>
    public static CategoryCardVO Initialize(Mercenary mercenary)
    {
        if (mercenary == null)
        {
            return null;
        }

        CategoryCardVO vo = new CategoryCardVO();
        vo.id = mercenary.id;
        vo.headerImage = mercenary.resource == null ? null : mercenary.resource.icon;
        vo.borderImage = string.Format("hero_card_border_{0}", mercenary.rarity);
        vo.attackTypeImage = string.Format("icon_attack_type_{0}", mercenary.attackType);
        return vo;
    }

    /// <summary>
    /// Maps a monster the same way, from its own id, resource, rarity and attackType.
    /// </summary>
    public static CategoryCardVO Initialize(Monster monster)
    {
        if (monster == null)
        {
            return null;
        }

        CategoryCardVO vo = new CategoryCardVO();
        vo.id = monster.id;
        vo.headerImage = monster.resource == null ? null : monster.resource.icon;
        vo.borderImage = string.Format("hero_card_border_{0}", monster.rarity);
        vo.attackTypeImage = string.Format("icon_attack_type_{0}", monster.attackType);
        return vo;
    }
}
