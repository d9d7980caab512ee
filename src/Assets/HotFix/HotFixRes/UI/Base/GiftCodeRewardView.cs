/*
 * Reuses the claim-reward dialog for gift code rewards, replacing its title and claim button
 * labels with localized text after base initialization.
 */
using UnityEngine;

public class GiftCodeRewardView : ClaimRewardView
{
    public const string UI_RES_NAME = "ExpeditionRewardPanel";

    public GiftCodeRewardView()
    {

    }

    public override void Init()
    {
        base.Init();
        _titleText.text = APIGame.LOC_TEXT("SHOP_TEXT_12");
        _claimText.text = APIGame.LOC_TEXT("BUTTON_011");
    }
}
