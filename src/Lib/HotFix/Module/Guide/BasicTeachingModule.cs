/*
 * Links two event names to the BasicTeachingView: one shows it and one hides it. The show case
 * passes null rather than the event data, and any other event name is only logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicTeachingModule : Module
{
    public BasicTeachingModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.BasicTeachingModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case "BasicTeachingModule_show":
                APIGame.viewManager.ShowView<BasicTeachingView>(null);
                break;
            case "BasicTeachingModule_hide":
                APIGame.viewManager.HideView<BasicTeachingView>();
                break;
            default:
                UnityEngine.Debug.Log("nothing to do");
                break;
        }
    }
}
