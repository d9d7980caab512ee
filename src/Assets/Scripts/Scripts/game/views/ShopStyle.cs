/// <summary>
/// The shop's crystal styles as the views name them: RalveLiaStyle shows a crystal's amount alone, without its bonus.
/// </summary>
public static class ShopStyle
{
    public const GameConfig.ShopCrystalStyle RalveLiaStyle = GameConfig.ShopCrystalStyle.UNIC;
}
