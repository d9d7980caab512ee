/*
 * Shows a battle replay shared by the local player. The fields named my hold the attacker and the
 * fields named others hold the defender, each with face, title frame, level, name and optional
 * guild. Refresh stores the message so that Click, fired later, picks the same two actors and
 * starts the replay. The button is disabled while a friendly battle match is in progress. Level
 * labels are hidden for two combat types, and row height is fixed at 151.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatCellMyShare : ChatCellBase {
	private Text time;

	private Image myHead;
	private Image myFrame;
	private Text myLevel;
	private Text myName;
	private Text myGuild;
	private Image myGuildIcon;

	private Image othersHead;
	private Image otherFrame;
	private Text othersLevel;
	private Text othersName;
	private Text othersGuild;
	private Image othersGuildIcon;

	private Button bt;

	/// <summary>
	/// Set by Refresh and read by GetFightActorBoth and Click, so Click depends on Refresh having
	/// run for this row's current message.
	/// </summary>
	private ChatViewModel.MessageDetail message;

	public void Init(){
		UIComponents components = this.GetComponent<UIComponents> ();

		Text txt = components.texts [0];
		txt.text = APIGame.LOC_TEXT ("CHAT_001");
		txt = components.texts [8];
		txt.text = APIGame.LOC_TEXT ("CHAT_006");

		time = components.texts [1];
		myHead = components.images [1];
		myFrame = components.images [3];
		myLevel = components.texts [2];
		myName = components.texts [4];
		myGuild = components.texts [5];

		othersHead = components.images [2];
		otherFrame = components.images [4];
		othersLevel = components.texts [3];
		othersName = components.texts [6];
		othersGuild = components.texts [7];

		myGuildIcon = components.images [5];
		othersGuildIcon = components.images [6];

		// texts[9] is hidden once here and never shown again by this view.
		components.texts [9].gameObject.SetActive (false);

		bt = components.buttons[0];
		UIEventTriggerInScrollRect.Get(bt).onClick = Click;
	}

	/// <summary>
	/// Uses the explicit attacker and defender only when both are present; if either is null, the
	/// sender becomes attacker and opponentData the defender.
	/// </summary>
	void GetFightActorBoth(out ActorInfoVO actorAttack, out ActorInfoVO actorDefend){
		if (message.messageVideo.actorInfos.actorInfoAttacker != null && message.messageVideo.actorInfos.actorInfoDefender != null) {
			actorAttack = message.messageVideo.actorInfos.actorInfoAttacker;
			actorDefend = message.messageVideo.actorInfos.actorInfoDefender;
		} else {
			actorAttack = message.senderData;
			actorDefend = message.messageVideo.opponentData;
		}
	}

	public override void Refresh(ChatViewModel.MessageDetail _message){
		message = _message;
		time.text = ChatCell.GetTimeStr (_message);
		ActorInfoVO actorAttack;
		ActorInfoVO actorDefend;
		GetFightActorBoth (out actorAttack,out actorDefend);
		string headIcon = DataHelper.GetFace (actorAttack.face).resource.icon;
		UIUtils.SetSprite (myHead, headIcon);
		string frameIcon = DataHelper.GetTitle (actorAttack.title).resource.icon;
		UIUtils.SetSprite (myFrame, frameIcon);

        // Re-read on every Refresh, so the button reflects matching status as of the last time the
        // row was drawn.
        UIUtils.SetButtonDisable(bt, APIGame.viewModelManager.friendlyBattleViewModel.isMatching);
		
		myLevel.text = actorAttack.level.ToString ();
		myName.text = actorAttack.name;
		// Guild name and icon are shown together only when the actor has a guild, and hidden
		// together otherwise.
		if (actorAttack.guild != null) {
			myGuild.gameObject.SetActive (true);
			myGuildIcon.gameObject.SetActive (true);
			myGuild.text = actorAttack.guild.name;
			UIUtils.SetSprite (myGuildIcon, actorAttack.guild.GuildIcon.icon);
		} else {
			myGuild.gameObject.SetActive (false);
			myGuildIcon.gameObject.SetActive (false);
		}

		headIcon = DataHelper.GetFace (actorDefend.face).resource.icon;
		UIUtils.SetSprite (othersHead, headIcon);
		frameIcon = DataHelper.GetTitle (actorDefend.title).resource.icon;
		UIUtils.SetSprite (otherFrame, frameIcon);
		
		othersLevel.text = actorDefend.level.ToString ();
		othersName.text = actorDefend.name;
		if (actorDefend.guild != null) {
			othersGuild.gameObject.SetActive (true);
			othersGuildIcon.gameObject.SetActive (true);
			othersGuild.text = actorDefend.guild.name;
			UIUtils.SetSprite (othersGuildIcon, actorDefend.guild.GuildIcon.icon);
		} else {
			othersGuild.gameObject.SetActive (false);
			othersGuildIcon.gameObject.SetActive (false);
		}

		// Ladder-basic and weekly-event replays hide both level labels; every other video type
		// shows them.
		if (message.messageVideo.videoType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC || message.messageVideo.videoType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT) {
			myLevel.gameObject.SetActive (false);
			othersLevel.gameObject.SetActive (false);
		} else {
			myLevel.gameObject.SetActive (true);
			othersLevel.gameObject.SetActive (true);
		}
	}

	public override float GetHeight(ChatViewModel.MessageDetail _message){

		return 151f;
	}

	void Click(GameObject _go){

		ActorInfoVO actorAttack;
		ActorInfoVO actorDefend;
		GetFightActorBoth (out actorAttack,out actorDefend);
		GameUtil.StartReplayCombat(actorAttack, actorDefend, message.messageVideo.videoId, message.messageVideo.videoType);
		APIGame.ddnaManager.SendUserAction("chat","watchreplay","","","");//行为统计
	}
}
