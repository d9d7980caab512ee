using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The endless war's rules and chapter chests (EndlessWarRuleModule_show; data: the chests, the rules text,
/// the ranking label, the title and the tab to open).
/// </summary>
public class EndlessWarRuleView : EndlessRuleBaseView
{
    public const string UI_RES_NAME = "EndlessWarRulePanel";

    public override void Init()
    {
        // Base setup runs first. The content and labels are filled only after InitCompnent.
        base.Init();
        InitCompnent();
        UpdateSelectedContent();
        UpdateStaticalLabel();
    }
}
