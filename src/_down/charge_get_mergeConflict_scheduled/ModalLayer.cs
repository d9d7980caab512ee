/*
 * Full-screen modal backdrop view. Init takes the Image on the same object, and touching it closes
 * the view at the top of the view manager's stack when that view is a Dialog.
 */
using UnityEngine;
using UnityEngine.UI;


public class ModalLayer : BaseView
{
	#region constain
	public const string UI_RES_NAME = "ModalLayer";
	#endregion
	
	#region component
	private Image _modalImage;
	#endregion
	
	#region methods
	public ModalLayer ()
	{
		
	}
	
	public override void Show ()
	{
	}

	public override void Hide ()
	{
	}

	public override void Init ()
	{
		base.Init ();

		_modalImage = GetComponent<Image>();
		
		UIEventTrigger.Get (_modalImage).onClick = OnModalTouched;
	}
	
	private void OnModalTouched (GameObject go)
	{
		Log.Debug ("OnModalTouched");
		BaseView topView = APIGame.viewManager.GetStackTopView();
		// A top view that is not a Dialog is left open, so the backdrop dismisses only dialogs.
		if(topView is Dialog)
		{
			(topView as Dialog).Close();
		}

	}
	#endregion
}
