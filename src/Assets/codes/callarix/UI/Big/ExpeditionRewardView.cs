/*
 * Sets the claim-reward dialog's title and button text to the expedition's localized strings.
 */
using UnityEngine;

public class ExpeditionRewardView : ClaimRewardView
{
	public const string UI_RES_NAME = "ExpeditionRewardPanel";

	public override void Init()
	{
		base.Init();
		_titleText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_001");
		_claimText.text = APIGame.LOC_TEXT("BUTTON_011");
	}
}
