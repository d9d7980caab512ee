/*
 * Dialog that reports a new best arena ranking. Init binds the OK button and four texts by their
 * index in uiComponents, then sets the static labels. RefreshData takes the ranking, shows it in
 * the content text, and shows the award the arena view model gives for it as "x" plus the number.
 * AddListener and RemoveListener attach and clear the OK click, which closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * desc：竞技场历史最高排名视图
 */
public class ArenaHighestRankView : MiddleDialog
{
	public const string UI_RES_NAME = "ArenaHighestRankPanel";

	UIText _okText;
	UIText _titleText;
	UIText _awardNumText;
	UIText _contentText;
	Button _okBtn;

	ArenaViewModel _viewModel;

	/**
	 * 初始化
	 */
	public ArenaHighestRankView () : base ()
	{
		
	}

	/** 
	 *初始化元件 
	 **/
	public override void Init ()
	{
		base.Init ();
		InitCompnent ();
		InitstaticalLabel();
		_viewModel = APIGame.viewModelManager.arenaViewModel;
	}
		 
	/** 
	 * 初始化按钮和标签
	 **/
	private void InitCompnent ()
	{
		_okBtn = uiComponents.buttons [0];
		_okText = uiComponents.texts [0] as UIText;
		_titleText = uiComponents.texts [1] as UIText;
		_awardNumText = uiComponents.texts [2] as UIText;
		_contentText = uiComponents.texts [3] as UIText;
	}

	/** 
	 * 加载静态文本标签 
	 **/
	private void InitstaticalLabel ()
	{
		_titleText.text = APIGame.LOC_TEXT("ARENA_TEXT_24");
		_okText.text =	APIGame.LOC_TEXT("BUTTON_010");
	}

	/**显示元件数据 **/ 
	public override void RefreshData (object data)
	{
		base.RefreshData (data);
		// The payload must be a boxed int; any other type makes this cast throw.
		int oldRanking = (int)data;
		int rmb = _viewModel.GetUpRankingAward(oldRanking);
		_contentText.text = APIGame.LOC_TEXT("ARENA_TEXT_25",oldRanking);
		_awardNumText.text = "x" + rmb;
	}

	/**
	 * 关闭面板
	 */
	private void CloseThis (GameObject go)
	{
		Close (null);
	}
	/** 
	 * 添加事件监听 
	 **/
	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get (_okBtn).onClick = CloseThis;
	}

	/** 
	 * 移除事件监听 
	 **/
	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_okBtn).onClick = null;
	}
}
