/*
 * Shows the local player's mercenary donation as an award card with count and send time. Tapping
 * the button closes the chat view and opens the guild main view. Row height is fixed at 111.6.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatCellMyDonate : ChatCellBase {
	private Button bt;
	private Text time;
	private AwardHeroCard card;

	public void Init(){
		UIComponents components = this.GetComponent<UIComponents> ();

		Text txt = components.texts [0];
		txt.text = APIGame.LOC_TEXT ("CHAT_001");

		time = components.texts [1];

		txt = components.texts [2];
		txt.text = APIGame.LOC_TEXT ("CHAT_008");

		card = components.objs [0].AddComponent<AwardHeroCard> ();
		card.Initialize ();

		bt = components.buttons[0];
		UIEventTriggerInScrollRect.Get(bt).onClick = Click;
	}

	void Click(GameObject _go){
		APIGame.viewManager.GetView<ChatView> ().Close ();
		APIGame.viewManager.ShowView<GuildMainView> ();
	}

	public override void Refresh(ChatViewModel.MessageDetail _message){
		time.text = ChatCell.GetTimeStr (_message);

		StaticalCardVO vo = StaticalCardVO.Initialize (DataHelper.GetMercenary (_message.messageDonate.mercenearyId));
		// The card is drawn as type 1 with the donated count, at a 0.4 scale.
		vo.cardType = 1;
		vo.amount = _message.messageDonate.num;
		card.UpdateAwardPrefab (vo, 0.4f);
	}

	public override float GetHeight(ChatViewModel.MessageDetail _message){

		return 111.6f;
	}

}
