/*
 * A rule panel whose Init builds its components, fills the selected content and then sets the
 * static labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class LadderGroupRuleView : RuleView
{
    public const string UI_RES_NAME = "RulePanel";

    public override void Init()
    {
        base.Init();
        InitCompnent();
        UpdateSelectedContent();
        UpdateStaticalLabel();
    }
}
