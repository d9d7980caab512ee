/// <summary>
/// 天梯赛结束宝箱（按排名
/// </summary>
public class LadderSeasonChest : CModel
{
/// <summary>
/// LadderSeasonChest的无参数构造函数。
/// </summary>
public LadderSeasonChest()
{
}

///<summary>排名</summary>
public int ranking { get; set; }
///<summary>宝箱编码</summary>
public string chestCode { get; set; }
///<summary>宝箱</summary>
public Chest chest
{
get
{
// The chest is looked up from chestCode on every access and is not cached.
return DataHelper.GetChest(chestCode);
}
}
}
