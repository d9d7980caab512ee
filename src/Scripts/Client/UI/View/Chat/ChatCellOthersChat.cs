/*
 * Shows another player's chat text with their name and send time. Refresh at once resizes the text
 * to its preferred height and the row to that height plus heightFix. GetHeight predicts the same
 * value with the shared measuring Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatCellOthersChat : ChatCellBase {
	private const float heightFix = 80;//上下fix
	private Text playerName;
	private Text time;
	private Text text;

	private Text testText;

	public void Init(Text _testText){
		UIComponents components = this.GetComponent<UIComponents> ();
		playerName = components.texts[0];
		time = components.texts[1];
		text = components.texts[2];
		testText = _testText;
	}

	public override void Refresh(ChatViewModel.MessageDetail _message){
		text.text = _message.messageChat.data;
		float height = text.preferredHeight;
		text.rectTransform.sizeDelta = new Vector2 (text.rectTransform.sizeDelta.x, height);
		(this.transform as RectTransform).sizeDelta = new Vector2 ((this.transform as RectTransform).sizeDelta.x, height + heightFix);

		playerName.text = _message.senderData.name;
		time.text = ChatCell.GetTimeStr (_message);
	}

	public override float GetHeight(ChatViewModel.MessageDetail _message){
		testText.text = _message.messageChat.data;
		// E.g. a measured preferredHeight of 56 yields a row height of 136.
		return testText.preferredHeight + heightFix;
	}
}
