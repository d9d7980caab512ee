/*
 * Base for the per-type chat views; by default they render nothing and report zero height.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatCellBase : MonoBehaviour {
    public virtual void Refresh(ChatViewModel.MessageDetail _message)
    {
    }

	public virtual float GetHeight(ChatViewModel.MessageDetail _message)
	{
		return 0f;
	}
}
