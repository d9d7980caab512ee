/*
 * Rename dialog that limits names to a weighted length of 4 to 14, where any char above 127 counts
 * 2 and others count 1. Typing is filtered twice: the validator rejects a char that would push the
 * length past 14, and the change listener strips surrogate units and line breaks. Rename submits
 * for free, or for a price after a balance check, or else opens a shortfall tip. A finished rename
 * notifies the player info module and the guide system, then closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;
using superFunction;

public class ChangeNameView : MiddleDialog
{
	public const string UI_RES_NAME = "ChangeNamePanel";
	const int MIN_LENGTH = 4;
	const int MAX_LENGTH = 14;

	public ChangeNameView() :base(){
	}

	public override void Init(){

		base.Init();

		UIButton btn = uiComponents.buttons[0] as UIButton;
		UIEventTrigger.Get(btn).onClick = Close;

		btn = uiComponents.buttons[1] as UIButton;
		UIEventTrigger.Get(btn).onClick = Rename;
		btn = uiComponents.buttons[2] as UIButton;
		UIEventTrigger.Get(btn).onClick = Rename;

		uiComponents.texts[0].text = DataHelper.GetLocalTexts()["CHANGE_NAME_001"].text;
		uiComponents.texts[1].text = DataHelper.GetLocalTexts()["CHANGE_NAME_002"].text;
		uiComponents.texts[2].text = DataHelper.GetLocalTexts()["CHANGE_NAME_003"].text;
		uiComponents.texts[3].text = DataHelper.GetLocalTexts()["CHANGE_NAME_004"].text;
		Money cost = ConfigValue.GetChangeNameCost ();
		// Builds the price label as the cost amount at size 34, followed by the currency's tiny
		// icon scaled 0.8.
		uiComponents.texts [4].text = StringUtils.fmt ("<size=34>$<1></size><img src=$<2> scale=0.8 />", cost.amount, cost.currency.resource.tinyIcon);
		((UIText)(uiComponents.texts [4] as IconText)).SetStyle (UITextStyleType.Style_player_money);
		uiComponents.texts[5].text = DataHelper.GetLocalTexts()["CHANGE_NAME_005"].text;
		uiComponents.texts[6].text = DataHelper.GetLocalTexts()["CHANGE_NAME_006"].text;

		uiComponents.inputs[0].onValidateInput += OnValidateInput;
		uiComponents.inputs [0].onValueChanged.AddListener (OnInputValue);


	}

	void OnInputValue(string text){
		string input = uiComponents.inputs [0].text;

		// \p{Cs} removes UTF-16 surrogate halves, so characters outside the Basic Multilingual
		// Plane cannot stay in the name.
		string filtered = System.Text.RegularExpressions.Regex.Replace (input, @"\p{Cs}", string.Empty);
		string str = filtered.Replace ("\r", string.Empty).Replace ("\n", string.Empty);
		uiComponents.inputs [0].text = str;
	}

	char OnValidateInput(string text, int charIndex, char addedChar)
	{
		int length = GetStringLength (text);
		int fix;
		if(addedChar>127) {
			fix = 2;
		} else {
			fix = 1;
		}

		int newLength = length + fix;

		if (newLength > MAX_LENGTH) {
			// Returning '\0' makes the InputField drop the char, e.g. 13 ASCII chars plus one char
			// above 127 would reach 15 and be rejected.
			return Convert.ToChar("\0");
		}

		return addedChar;

	}

	int GetStringLength (string _str)
	{
		char[] chars = _str.ToCharArray ();

		int length = 0;
		for (int i = 0; i < chars.Length; i++) {
			// E.g. "ab" followed by two chars above 127 measures 1 + 1 + 2 + 2 = 6.
			if (chars [i] > 127) {
				length += 2;
			} else {
				length++;
			}
		}
		return length;
	}

	void Rename(GameObject go){
		string text = uiComponents.inputs [0].text;
		int lenth = GetStringLength (text);
		if (lenth < MIN_LENGTH || lenth > MAX_LENGTH) {
			Toast.Show (APIGame.LOC_TEXT("CHANGE_NAME_003"),0.8f,UITextStyleType.Style_red);
		} else {
			if (GameData.actor.freeNameChange) {
				GameData.actor.Rename (text, GetRenameResult);
			} else {
				// Checks the actor's balance in the cost currency against the cost amount. On a
				// shortfall, the tip's action closes both this dialog and the player info view.
				if (GameData.actor.GetMoney (ConfigValue.GetChangeNameCost ().currency.id).amount < ConfigValue.GetChangeNameCost ().amount)
				{
					Action action = () => {
						Close();
						APIGame.viewManager.GetView<PlayerInfoView>().Close();
					};
					UIUtils.ShowCrystalNotEnoughTipWindow( ConfigValue.GetChangeNameCost ().amount, action );
				}
				else
				{
					GameData.actor.Rename (text, GetRenameResult);
					// Spend analytics are sent right after the rename request is issued, without
					// waiting for GetRenameResult.
					APIGame.ddnaManager.SendUserAction("money", "changename", ConfigValue.GetChangeNameCost ().amount.ToString(), GameData.actor.level.ToString(), string.Empty);
					FBAnalytics.LogSpentCreditsEvent(2, "0", "changename", (int) ConfigValue.GetChangeNameCost ().amount);
				}
			}
		}
	}

	void GetRenameResult(){
		APIGame.moduleManager.DispaterEventToModule ("PlayerInfoModule", EventConst.PlayerInfoModule_change_name, null);
		SuperFunction.Instance.DispatchEvent (GuideManager.eventGo, "renameSuccessEvent");
		Close ();
	}

	public override void RefreshData (object data)
	{
		// A free rename shows objs[1] and hides objs[0]; a paid rename does the reverse. The input
		// is cleared on each refresh.
		if (GameData.actor.freeNameChange) {
			uiComponents.objs [0].SetActive (false);
			uiComponents.objs [1].SetActive (true);
		} else {
			uiComponents.objs [0].SetActive (true);
			uiComponents.objs [1].SetActive (false);
		}
		uiComponents.inputs [0].text = string.Empty;
	}

}
