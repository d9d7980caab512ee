/// <summary>
/// Arena rule panel. Init builds components, then fills the selected content and the static labels
/// in that order.
/// </summary>
public class ArenaRuleView : RuleView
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
