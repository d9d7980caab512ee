/// <summary>
/// A card of an auto-chess battle: an instance (id) of a mahjong card (prototypeId), its place on the board (x, y).
/// </summary>
public class BattleCardVO
{
    public const int PROPOSAL_NONE = 0;
    public const int PROPOSAL_COMBINABLE = 1;
    public const int PROPOSAL_COMBINABLE_JOKER = 2;

    public int id { get; set; }

    // Id of the mahjong_card row.
    public int prototypeId { get; set; }

    public int x { get; set; }

    public int y { get; set; }

    // True when the same hero already stands in the formation: the card does not fight.
    public bool forbidden { get; set; }

    // Set by the client (BattlePlayerVO.SetCardsProposal): what the card can do in a combination.
    public int proposalStatus { get; set; }

    public MahjongCard mahjongCard
    {
        get { return DataHelper.GetMahjongCard(prototypeId); }
    }

    public string name
    {
        get { return mahjongCard.name; }
    }

    public string pokeNumber
    {
        get { return mahjongCard.pokeNumber; }
    }

    public int star
    {
        get { return mahjongCard.star; }
    }

    public bool isJoker
    {
        get { return mahjongCard.type == AutoChessViewModel.CARD_TYPE_JOKER; }
    }

    public string headImg
    {
        get { return mahjongCard.resource.icon; }
    }

    public string frameImg
    {
        get { return mahjongCard.frameImg1; }
    }

    public string cardFrameImg
    {
        get { return mahjongCard.frameImg; }
    }

    public string levelImg
    {
        get { return mahjongCard.levelImg; }
    }

    public string rarityTagImg
    {
        get { return mahjongCard.rarityTagImg; }
    }

    public UITextStyleType nameTextStyleReport
    {
        get { return mahjongCard.nameTextStyleReport; }
    }

    // The worth of the card for sorting the hand (the highest first): jokers, then rarity, star, prototype.
    public int GetEstimation()
    {
        var card = mahjongCard;
        if (card == null)
        {
            return 0;
        }
        var estimation = (card.rarity * 10 + card.star) * 1000 + prototypeId % 1000;
        return isJoker ? estimation + 1000000 : estimation;
    }

    // A copy of the card standing on the opposite side of the board of the current battle (turned by half a turn).
    public BattleCardVO Rotate()
    {
        var result = (BattleCardVO)MemberwiseClone();
        var status = APIGame.viewModelManager.autoChessViewModel.autoChessStatusVo;
        var map = status == null || status.battle == null ? null : DataHelper.GetSiteMap(status.battle.siteMapId);
        if (map != null)
        {
            result.x = map.width - 1 - x;
            result.y = map.height - 1 - y;
        }
        return result;
    }
}
