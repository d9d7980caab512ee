/*
 * Builds the rule panel on Init by running the inherited component setup, then filling the
 * selected content and the static labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class MineRuleView : MineBaseRuleView
{
    public const string UI_RES_NAME = "MineRulePanel";
    public override void Init()
    {
        base.Init();
        InitCompnent();
        UpdateSelectedContent();
		UpdateStaticalLabel();
    }
}
