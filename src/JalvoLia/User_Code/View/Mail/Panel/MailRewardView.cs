/*
 * Reuses the claim-reward panel for mail rewards, only swapping its title and claim-button labels
 * for mail-specific localized text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailRewardView : ClaimRewardView
{
    public new const string UI_RES_NAME = "ExpeditionRewardPanel";

    public MailRewardView() : base()
    {

    }

    public override void Init()
    {
        base.Init();
        _titleText.text = APIGame.LOC_TEXT("SHOP_TEXT_12");
        _claimText.text = APIGame.LOC_TEXT("BUTTON_011");
    }
}
