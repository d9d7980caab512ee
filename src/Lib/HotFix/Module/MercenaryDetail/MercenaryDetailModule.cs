/// <summary>
/// Opens MercenaryDetailVIew with either a bare role payload or a battle's role-and-estimate pair,
/// of which only the role is passed on, and closes the view on the hide event.
/// </summary>
public class MercenaryDetailModule : Module
{
    public MercenaryDetailModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.MercenaryDetailModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.MercenaryDetailModule_show:
                // A battle hands on its role with the role's estimate: the view takes the role.
                Tuple<CombatRoleData, CombatEstimateResultRoleVO> roleData = data as Tuple<CombatRoleData, CombatEstimateResultRoleVO>;
                // A payload of any other type, null included, goes to the view unchanged, and the
                // estimate half of a pair is dropped.
                APIGame.viewManager.ShowView<MercenaryDetailVIew>(roleData != null ? roleData.First : data);
                break;
            case ModuleConstants.MercenaryDetailModule_hide:
                APIGame.viewManager.HideView<MercenaryDetailVIew>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
