/*
 * Confirmation dialog with two text sets, chosen by the bool in its data. Confirm and cancel each
 * pass their choice to the stored callback, then close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChangeAccountView : BigDialog {

	public const string UI_RES_NAME = "ChangeAccountPanel";

	Action<bool> callBack;

	public ChangeAccountView() :base(){
	}

	public override void Init(){
		
		base.Init();

		UIButton btn = uiComponents.buttons[0] as UIButton;
		UIEventTrigger.Get(btn).onClick = Confirm;

		btn = uiComponents.buttons[1] as UIButton;
		UIEventTrigger.Get(btn).onClick = Cancel;

	}

	void Confirm(GameObject go){
		callBack (true);
		base.Close ();
	}

	void Cancel(GameObject go){
		callBack (false);
		base.Close ();
	}

	/// <summary>
	/// A no-op, so a generic close request leaves the dialog open. The two buttons dismiss it
	/// through base.Close only after the callback has run.
	/// </summary>
	public override void Close(GameObject closeBtnGo = null){}

	public override void RefreshData(object data){
		// Expects a Tuple<bool, Action<bool>>: true selects texts 001-005 and false selects
		// 006-010; the callback is kept for the buttons.
		Tuple<bool, Action<bool>> tuple = data as Tuple<bool,Action<bool>>; 
		callBack = tuple.Second;
		if (tuple.First) {
			uiComponents.texts [0].text = APIGame.LOC_TEXT("CHANGE_ACCOUNT_TEXT_001");
			uiComponents.texts [1].text = APIGame.LOC_TEXT("CHANGE_ACCOUNT_TEXT_002");
			uiComponents.texts [2].text = APIGame.LOC_TEXT("CHANGE_ACCOUNT_TEXT_003");
			uiComponents.texts [3].text = APIGame.LOC_TEXT("CHANGE_ACCOUNT_TEXT_004");
			uiComponents.texts [4].text = APIGame.LOC_TEXT("CHANGE_ACCOUNT_TEXT_005");
		} else {
			uiComponents.texts [0].text = APIGame.LOC_TEXT("CHANGE_ACCOUNT_TEXT_006");
			uiComponents.texts [1].text = APIGame.LOC_TEXT("CHANGE_ACCOUNT_TEXT_007");
			uiComponents.texts [2].text = APIGame.LOC_TEXT("CHANGE_ACCOUNT_TEXT_008");
			uiComponents.texts [3].text = APIGame.LOC_TEXT("CHANGE_ACCOUNT_TEXT_009");
			uiComponents.texts [4].text = APIGame.LOC_TEXT("CHANGE_ACCOUNT_TEXT_010");
		}
	}
}
