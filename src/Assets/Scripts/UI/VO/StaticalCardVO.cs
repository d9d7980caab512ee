/// <summary>
/// Card display data behind ICardVO, with one Initialize overload per source: monsters,
/// mercenaries, site drops, acquisitions, awards, check-ins, bare images, and a fixed card. Each
/// overload fills only the fields its source provides and leaves the rest at their defaults.
/// </summary>
public class StaticalCardVO : ICardVO {

	public StaticalCardVO() {
	}

	public int id { get; set; }
	public string headerImage { get; set; }

	public string borderImage { get; set; }
	public long amount { get; set; }

	public string name { get; set; }

	public string attackTypeImage { get; set; }

	public int cardType { get; set; }

	public int currencyId { get; set; }

	public int rarity { get; set; }
	public string GetHeaderImage() {
		return headerImage;
	}

	public string GetBorderImage() {
		return borderImage;
	}

	public string GetName() {
		return name;
	}

	public int GetId() {
		return id;
	}

    public int GetRarity() {
        return rarity;
    }

    public static StaticalCardVO Initialize(Monster monster) {
        StaticalCardVO vo = new StaticalCardVO();
        vo.id = monster.id;
        vo.headerImage = monster.resource.icon;
        // The border sprite name carries the rarity, so rarity 3 gives hero_card_border_3. Monster
        // cards get no name or attack type image.
        vo.borderImage = string.Format("hero_card_border_{0}", monster.rarity);
        vo.rarity = monster.rarity;
        return vo;
    }

    public static StaticalCardVO Initialize(Mercenary mercenary) {
		StaticalCardVO vo = new StaticalCardVO();
		vo.id = mercenary.id;
		vo.headerImage = mercenary.resource.icon;
		vo.borderImage = string.Format("hero_card_border_{0}", mercenary.rarity);
		vo.rarity = mercenary.rarity;
		vo.attackTypeImage = string.Format("icon_attack_type_{0}", mercenary.attackType);
		vo.name = mercenary.name;
		return vo;
	}

	/// <summary>
	/// Delegates to the mercenary overload with the drop's mercenary.
	/// </summary>
	public static StaticalCardVO Initialize(SiteStepDropping dropping) {
		return StaticalCardVO.Initialize(dropping.mercenary);
	}

	/// <summary>
	/// Both id and currencyId take targetId. Border and attack type image are taken as already
	/// computed on the acquisition, and rarity stays 0.
	/// </summary>
	public static StaticalCardVO Initialize(Acquisition acquisition) {
		StaticalCardVO vo = new StaticalCardVO();
		vo.id = acquisition.targetId;
		vo.amount = acquisition.amount;
		vo.name = acquisition.targetName;
		vo.headerImage = acquisition.resource.icon;
		vo.borderImage = acquisition.border;
		vo.attackTypeImage = acquisition.attackTypeImage;
		vo.cardType = acquisition.targetType;
		vo.currencyId = acquisition.targetId;
		return vo;
	}

	/// <summary>
	/// Mirrors the acquisition overload field for field, reading from the award.
	/// </summary>
	public static StaticalCardVO Initialize(Award award) {
		StaticalCardVO vo = new StaticalCardVO();
		vo.id = award.targetId;
		vo.amount = award.amount;
		vo.name = award.targetName;
		vo.headerImage = award.resource.icon;
		vo.borderImage = award.border;
		vo.attackTypeImage = award.attackTypeImage;
		vo.cardType = award.targetType;
		vo.currencyId = award.targetId;
		return vo;
	}

	/// <summary>
	/// Unlike the award overload, this one derives border, icon, attack type image and name through
	/// Acquisition's static helpers from the award's type and id. It copies rarity and leaves
	/// currencyId at 0.
	/// </summary>
	public static StaticalCardVO Initialize(CheckIn checkIn) {
		Award award = checkIn.award;
	    StaticalCardVO vo = new StaticalCardVO() {
	        amount = award.amount,
	        borderImage = Acquisition.GetBorder(award.targetType, award.targetId),
	        headerImage = Acquisition.GetResource(award.targetType, award.targetId, award.targetCode).icon,
	        attackTypeImage = Acquisition.GetAttackTypeImage(award.targetType, award.targetId),
	        name = Acquisition.GetName(award.targetType, award.targetId),
	        id = award.targetId,
	        cardType = award.targetType,
	        rarity = award.rarity
	    };
	    return vo;
	}

    /// <summary>
    /// Card with only its images set; id and amount are 0 and name is empty.
    /// </summary>
    public static StaticalCardVO Initialize(string headerImage, string borderImage) {
        StaticalCardVO vo = new StaticalCardVO() {
            borderImage = borderImage,
            headerImage = headerImage,
            id = 0,
            amount = 0,
            name = string.Empty
        };
        return vo;
    }


	/// <summary>
	/// Card with hard-coded values; RaidVO.GetCards builds its five cards from it.
	/// </summary>
	public static StaticalCardVO Initialize() {
		StaticalCardVO vo = new StaticalCardVO() {
			id = 1010212,
			headerImage = "touxiang",
			borderImage = "hero_card_border_2",
			amount = 2
		};
		return vo;
	}
}
