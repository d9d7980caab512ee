using UnityEngine;

/**
 * 免费能力获取视图模型
 */
public class PrizeFreeStaminaViewModel : ViewModel
{
	// 构造器
	public PrizeFreeStaminaViewModel()
	{
	}
}
