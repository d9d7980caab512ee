/*
 * Shows or hides HeroBornView for its two event names, passing the event data on show. Every
 * event, whether matched or not, is then handed on to the base Module handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroBornModule : Module
{
    public HeroBornModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.HeroBornModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case "HeroBornModule_show":
                APIGame.viewManager.ShowView<HeroBornView>(data);
                break;
            case "HeroBornModule_hide":
                APIGame.viewManager.HideView<HeroBornView>();
                break;
        }

        base.HandleEvents(type, data);
    }
}
