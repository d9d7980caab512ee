/*
 * Previews a shareable task. RefreshData loads the task and shows the icon of the resource named
 * by the last entry of its path. The preview award is shown only when the player's copy of the
 * task is in the accepted state. The share button either closes the view and opens a web page
 * chosen by language, or runs ShareTool.Share behind a loading overlay. Both routes end by posting
 * NOTICE_SHARE_FINISHED with the task id and a success flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SharePreviewView : MiddleDialog
{
	public const string UI_RES_NAME = "SharePreviewPanel";
	
	private Text _titleText;
	private Button _closeButton;
	private Button _shareButton;
	private Text _shareButtonText;
	
	private Text _rewardText;
	private Text _rewardTipsText;
	private DroppingCard _awardItem;

	private Image _rightContainer;
	private Image _previewImage;
	
	private Task _task;
	private Resource _taskResource;

	public override void Init ()
	{
		base.Init ();
		
		_titleText = this.uiComponents.texts [0];
		_closeButton = this.uiComponents.buttons [0];
		_shareButton = this.uiComponents.buttons [1];
		_shareButtonText = this.uiComponents.texts [1];
		
		_rewardText = this.uiComponents.texts [2];
		_rewardTipsText = this.uiComponents.texts [3];
		_rightContainer = this.uiComponents.images[0];
		_previewImage= this.uiComponents.images[1];
		var awardObj = this.uiComponents.objs [0];
		_awardItem = awardObj.GetComponent<DroppingCard> ();
		if (_awardItem == null)
			_awardItem = awardObj.AddComponent<DroppingCard> ();
		_awardItem.Initialize ();
		
		
		_titleText.text = APIGame.LOC_TEXT ("SHARE_TITLE");
		_shareButtonText.text = APIGame.LOC_TEXT ("COMMON_SHARE");
		
		_rewardText.text = APIGame.LOC_TEXT ("TASK_TEXT_009");
		_rewardTipsText.text = APIGame.LOC_TEXT ("SHARE_REWARD_TIPS");
	}
	
	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get (_closeButton).onClick = this.Close;
		UIEventTrigger.Get (_shareButton).onClick = OnShareButton;
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_closeButton).onClick = null;
		UIEventTrigger.Get (_shareButton).onClick = null;
	}
	
	public override void RefreshData (object data)
	{
		base.RefreshData(data);
		
		var taskId = Utils.CheckInt (data);
		_task = DataHelper.GetTask (taskId);
		// The path is split on ';' and only the last entry is used as the resource id, so "a;b;c"
		// gives "c".
		var paths = FieldTransform.StringArrayTransform (_task.path, ';');
		_taskResource =DataHelper.GetResource (Utils.Last (paths));

		UIUtils.SetSprite (_previewImage, _taskResource.icon);
		
		//分享任务是，用战役任务的完成情况作为是否展示分享奖励，是否可以领取的依据
		var actorTask = GameData.actor.GetActorTask (taskId);
		// If there is no actor task, the status differs, or the preview award is null, the reward
		// area and its tips are hidden.
		var acquisition = (actorTask != null && actorTask.status == GameConstant.TASK_STATUS_ACCEPT) ? actorTask.GetPreviewAward () : null;
		if (acquisition != null)
		{
			_rightContainer.gameObject.SetActive (true);
			_rewardTipsText.gameObject.SetActive (true);
			var vo = StaticalCardVO.Initialize (acquisition);
			_awardItem.UpdatePrafab (vo);
		}
		else
		{
			_rightContainer.gameObject.SetActive (false);
			_rewardTipsText.gameObject.SetActive (false);
		}
	}

	private void ShareWithWebUrl ()
	{
		Close ();
		// The language code picks which page opens; any language other than zh-CN and ru-RU falls
		// through to the last page.
		if (APIGame.languageManager.language == "zh-CN") {
			Application.OpenURL ("http://www.game.example/share.html");	
		} else if (APIGame.languageManager.language == "ru-RU") {
			Application.OpenURL ("https://vk.com/examplegame");	
		}else{
			Application.OpenURL("https://www.facebook.com/examplegame");
		}
		// The web route always reports true, since opening a page returns no result.
		NotificationCenter.GetInstance().Notify("NOTICE_SHARE_FINISHED", Tuple.Create(_task.id,true));
	}
	
	private void OnShareButton (GameObject go)
	{
		Log.Debug("ShareButton");
		if (GameConfig.Channel.isGoogle)
		{
			ShareWithWebUrl ();
			return;
		}
		
		HUDView.Show();
		// The callback closes the view, removes the overlay shown above, and forwards the share
		// result in the notification.
		ShareTool.Share (_taskResource.image, (Boolean isSucceed) => {
			Close();
			HUDView.Remove();
			Log.Debug("ShareResult:",isSucceed);
			NotificationCenter.GetInstance().Notify("NOTICE_SHARE_FINISHED", Tuple.Create(_task.id,isSucceed));
		});
	}
}
