
/*
 * Builds a display record for a mercenary card, using the actor's owned copy when there is one and
 * static mercenary data otherwise.
 */
namespace Assets.Scripts.game.views.vo
{
	public class CardAmountVO
	{
	    public string name { get; set; }
	    public UpgradeVO upgradeVo { get; set; }
	    public int rarity { get; set; }

	    public static CardAmountVO Initialize(int mercenaryId)
	    {
	        var vo = new CardAmountVO();

	        var actorMercenary = GameData.actor.GetActorMercenary(mercenaryId);
	        if (actorMercenary != null)
	        {
	            var mercenary = actorMercenary.GetMercenary();
	            vo.upgradeVo = UpgradeVO.Initialize(actorMercenary);
	            vo.name = mercenary.name;
                vo.rarity = mercenary.rarity;
            }
            else
	        {
	            // The actor does not own this mercenary, so name and rarity come from DataHelper
	            // and upgradeVo stays null.
	            var mercenary = DataHelper.GetMercenary(mercenaryId);
	            vo.name = mercenary.name;
	            vo.rarity = mercenary.rarity;
            }
            return vo;
	    }
	}
}
