public class FormationModule : Module
{
    public FormationModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.FormationModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
        }
        // Left out until their views exist (the issue that adds a view maps its events here):
        // FormationModule_show / FormationModule_hide: FormationView is not in src/ yet.

        base.HandleEvents(type, data);
    }
}
