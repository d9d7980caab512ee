/*
 * Rule dialog that, after base init, runs the inherited component, content and label setup in that
 * order.
 */
using UnityEngine;

public class GuildChestRuleView : RuleView
{
    public const string UI_RES_NAME = "RulePanel";

    public GuildChestRuleView()
    {
    }

    public override void Init()
    {
        base.Init();

        InitCompnent();
        UpdateSelectedContent();
        UpdateStaticalLabel();
    }
}
