/*
 * Shows the newest chat lines in a small strip, one per text slot, and keeps them in step with the
 * chat view model. Init must run first: it fetches the text slots, subscribes Refresh to the
 * model's change event, and draws once. Refresh scans the shared message list from newest to
 * oldest, so slot 0 always holds the latest player chat.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatSmallScroll : MonoBehaviour
{
    private Text[] texts;

    public void Init()
    {
		texts = this.GetComponent<UIComponents> ().texts;
        // Removing before adding keeps repeated Init calls from subscribing Refresh twice.
        APIGame.viewModelManager.chatViewModel.ChangeHandler -= Refresh;
        APIGame.viewModelManager.chatViewModel.ChangeHandler += Refresh;
        Refresh();
    }

    private void OnDestroy()
    {
        // Unsubscribing here stops the view model from calling Refresh on a destroyed component.
        APIGame.viewModelManager.chatViewModel.ChangeHandler -= Refresh;
    }

    public void Refresh()
    {
        // 从最大的index，往小的开始查找3条消息
        int nextIndex = APIGame.viewModelManager.chatViewModel.messages.Count - 1;
        for (int i = 0; i < texts.Length; i++)
        {
            ChatViewModel.MessageDetail detail = null;
            // Each slot resumes the scan below the last match and skips any message that is not
            // MY_CHAT or OTHER_CHAT; e.g. messages [chat A, system, chat B] with two slots give
            // slot 0 = B, then index 1 is skipped and slot 1 = A.
            for (int j = nextIndex; j > -1; j--)
            {
                if (APIGame.viewModelManager.chatViewModel.messages[j].messageType == ChatViewModel.MessageType.MY_CHAT
                    || APIGame.viewModelManager.chatViewModel.messages[j].messageType == ChatViewModel.MessageType.OTHER_CHAT)
                {
                    detail = APIGame.viewModelManager.chatViewModel.messages[j];
                    nextIndex = j - 1;
                    break;
                }
            }

            // With an empty list nextIndex starts at -1, the inner loop never runs and every slot
            // is hidden.
            if (detail != null)
            {
                // 有可用的聊天记录
                texts[i].text = detail.senderData.name + ": " + detail.messageChat.data;
                texts[i].gameObject.SetActive(true);
            }
            else
            {
                // 找不到可用的记录，则隐藏当前text
                texts[i].gameObject.SetActive(false);
            }
        }
    }
}
