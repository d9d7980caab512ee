/// <summary>
/// Pairs a chest's AwardVO with a ranking string, and sometimes a label, for reward lists. Each
/// Initialize overload reads the chest from a different reward source and picks what the ranking
/// shows: the bosses slain, a ranking number, a grade description, a mine name, a guild chest
/// level, a credit amount, or a string the caller passes in. Only the ladder group, season grade,
/// guild chest and event overloads set label, through localized text or the caller's type; the rest
/// leave it null. UpdateRanking replaces the ranking text afterwards.
/// </summary>
public class RankingAwardVO
{
	public RankingAwardVO ()
	{
	}

	public string ranking { get; set; }
	public string label { get; set; }
	public AwardVO awardVo { get; set; }

	public static RankingAwardVO Initialize(LadderWeeklyChest chest, string ranking)
	{
		var self = new RankingAwardVO ();
		self.ranking = ranking;
		self.awardVo = AwardVO.Initialize (chest.chest);

		return self;
	}

	public static RankingAwardVO Initialize(EndlessChest chest)
	{
		var self = new RankingAwardVO ();
		self.ranking = chest.bossSlain.ToString();
		self.awardVo = AwardVO.Initialize (chest.chest);

		return self;
	}

	public static RankingAwardVO Initialize(ArenaRankingChest chest)
	{
		var self = new RankingAwardVO ();
		self.ranking = chest.ranking.ToString();
		self.awardVo = AwardVO.Initialize (chest.chest);

		return self;
	}

	public static RankingAwardVO Initialize(LadderSeasonChest chest)
	{
		var self = new RankingAwardVO ();
		self.ranking = chest.ranking.ToString();
		self.awardVo = AwardVO.Initialize (chest.chest);

		return self;
	}

	public static RankingAwardVO Initialize(LadderGroupReward chest)
	{
		var self = new RankingAwardVO ();
		self.ranking = chest.ranking.ToString();
		self.label = APIGame.LOC_TEXT ("LADDER_TEXT_18");
		self.awardVo = AwardVO.Initialize (chest.chest);

		return self;
	}

	public static RankingAwardVO Initialize(LadderSeasonGradeChest chest)
	{
		var self = new RankingAwardVO ();
		self.ranking = chest.desc;
		self.label = APIGame.LOC_TEXT ("ARENA_TEXT_56", chest.grade );
		self.awardVo = AwardVO.Initialize (chest.chest);

		return self;
	}

	public static RankingAwardVO Initialize(Mine mine)
	{
		var self = new RankingAwardVO ();
		self.ranking = mine.name;
		self.awardVo = AwardVO.Initialize (mine.chest);

		return self;
	}

	public static RankingAwardVO Initialize(GuildChest chest)
	{
		var self = new RankingAwardVO ();
		self.ranking = chest.chestLevel.ToString();
		self.label = APIGame.LOC_TEXT("GUILD_CHEST_LEVEL");
		self.awardVo = AwardVO.Initialize (chest.chest);
	
		return self;
	}

	public static RankingAwardVO Initialize(PvpEventChest chest, string type)
	{
		var self = new RankingAwardVO ();
		self.ranking = chest.credit.ToString();
		self.label = type;
		self.awardVo = AwardVO.Initialize (chest.chest);

		return self;
	}


	public void UpdateRanking(string ranking)
	{
		this.ranking = ranking;
	}
}
