
/// <summary>
/// Trial stage settings: chapter, stage index, monster level, rarity limit, number of sites and a
/// chest code.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class Trial : CModel
{
	public Trial() {}
	public int chapterId { get; set; }
	public int level { get; set; } // 关卡序号
	public int monsterLevel { get; set; }
	public int rarityLimit { get; set; }
	public int siteAmount { get; set; }
	public string chestCode { get; set; }
}
