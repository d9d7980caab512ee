/// <summary>
/// 竞技场天梯赛结束宝箱（按阶位
/// </summary>
public class LadderSeasonGradeChest : CModel
{
/// <summary>
/// LadderSeasonGradeChest的无参数构造函数。
/// </summary>
public LadderSeasonGradeChest()
{
}

///<summary>阶位</summary>
public int grade { get; set; }
///<summary>宝箱编码</summary>
public string chestCode { get; set; }
///<summary>描述</summary>
public string desc
{
get
{
// This assumes a ladder grade entry exists for grade. There is no null check on the lookup.
return DataHelper.GetLadderGrade(grade).name;
}
}
///<summary>宝箱</summary>
public Chest chest
{
get
{
return DataHelper.GetChest(chestCode);
}
}
}
