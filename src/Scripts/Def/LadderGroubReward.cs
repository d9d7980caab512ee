/// <summary>
/// 天梯分组奖励
/// </summary>
public class LadderGroupReward : CModel
{
/// <summary>
/// LadderGroupReward的无参数构造函数。
/// </summary>
public LadderGroupReward()
{
}

///<summary>天梯阶位</summary>
public int ladderGrade { get; set; }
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
