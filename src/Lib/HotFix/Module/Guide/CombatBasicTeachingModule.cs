/*
 * Links two event names to the CombatBasicTeachingView, showing it with the event's data or hiding
 * it. Other event names only produce a debug log line and change no view state.
 */
using UnityEngine;

public class CombatBasicTeachingModule : Module
{
    public CombatBasicTeachingModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.CombatBasicTeachingModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case "CombatBasicTeachingModule_show":
                APIGame.viewManager.ShowView<CombatBasicTeachingView>(data);
                break;
            case "CombatBasicTeachingModule_hide":
                APIGame.viewManager.HideView<CombatBasicTeachingView>();
                break;
            default:
                Debug.Log("nothing to do");
                break;
        }
    }
}
