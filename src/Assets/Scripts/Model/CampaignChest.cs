using UnityEngine;

/// <summary>
/// 关卡宝箱
/// </summary>
public class CampaignChest : CModel
{
	//所属于的章节
	public int chapterId {
		get; set;
	}
	//需要的星星
	public int requiredStar {
		get; set;
	}
	//排序
	public int sn {
		get; set;
	}
	//规则代码
	public string chestCode {
		// Holds the chest code as text; it is not resolved to a Chest here.
		get; set;
	}
}
