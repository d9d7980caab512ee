/*
 * Dialog that shows two strings from its data tuple and captures the screen on its first
 * LateUpdate. It then closes itself and shows an alert whose button runs the tuple's Action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CaptureScreenView : BigDialog {
	public const string UI_RES_NAME = "CaptureScreenPanel";

	Text username;
	Text password;

	public CaptureScreenView():base(){
	}


	public override void Init(){

		base.Init();

		username = uiComponents.texts[0];
		password = uiComponents.texts[1];

	}

	public override void OnEnter(){
		Tuple<string,string, Action> p = data as Tuple<string,string,Action>;
		username.text = p.First;
		password.text = p.Second;
	}

	void LateUpdate(){
		CaptureScreen ();
	}


	void CaptureScreen(){
		Rect rect = new Rect(0,0, Screen.width, Screen.height);
		Camera c = APIGame.viewManager.FrontUICamera;
		int originalMask = c.cullingMask;
		// The UITap layer is removed from the front UI camera's mask only for this capture, since
		// the assignment sits inside the array initializer. The saved mask is restored on the next
		// line.
		GameUtil.CaptureScreen (Screen.width, Screen.height, 24, new Camera[]{c},new int[]{c.cullingMask = c.cullingMask & ~LayerMask.GetMask("UITap")}, Screen.width, Screen.height, rect, 0,0);
		c.cullingMask = originalMask;
		Close ();

		string text = APIGame.LOC_TEXT("CAPTURE_SCREEN_1");
		TipContent windowData = TipContent.CreateAlertTip (text, APIGame.LOC_TEXT("BUTTON_010"));
		SmallWindowView.Show (windowData, (AlertDialog type2) => {
			Tuple<string,string,Action> p = data as Tuple<string,string,Action>;
			p.Third.Invoke();
		});

	}
}
