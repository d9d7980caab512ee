/// <summary>
/// Builds the daily award view for an endless chapter from its endless chest: the number of bosses
/// slain, an AwardVO built from the chest, the chest's animation name, and a card for the chest's
/// special mercenary.
/// </summary>
public class EndlessWarChapterDailyAwardVO
{
	public EndlessWarChapterDailyAwardVO ()
	{
	}

	public int chapterId { get; set; }
	public int killAmount { get; set; }
	public string animationName { get; set; }
	public AwardVO awardVo { get; set; }
	public CategoryCardVO specialCardVo { get; set; }

	public static EndlessWarChapterDailyAwardVO Initialize (int chapterId, EndlessChest endlessChest)
	{
		var mercenary = endlessChest.chest.GetSpecialMercenary ();

		var self = new EndlessWarChapterDailyAwardVO ();
		self.chapterId = chapterId;
		self.killAmount = endlessChest.bossSlain;
		self.awardVo = AwardVO.Initialize (endlessChest.chest);
		self.animationName = endlessChest.chest.resource.animation;
		self.specialCardVo = CategoryCardVO.Initialize (mercenary);
		
		return self;
	}
}
