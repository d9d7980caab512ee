/*
 * Maps ten prize event names onto show and hide calls for five prize views. A shared lookup table
 * turns each name into a case number. Show events pass the event data to the view, and every call,
 * including a null or unknown type, ends with the base Module handler.
 */
using System.Collections.Generic;


public class PrizeModule : Module
{
    /// <summary>
    /// Static and built on first use, so every PrizeModule instance shares a single table. Even
    /// numbers show a view and the following odd number hides that same view.
    /// </summary>
    private static Dictionary<string, int> _Types;
    public PrizeModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.PrizeModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        if (type != null)
        {
            // Built lazily inside the null-type check, so the table is never created if only null
            // types ever arrive.
            if (_Types == null)
            {
                _Types = new Dictionary<string, int>(10) {
                    { "PrizeMainModule_show", 0 },{ "PrizeMainModule_hide", 1},
                    { "PrizeMonthCardAwardModule_show", 2},{ "PrizeMonthCardAwardModule_hide", 3},
                    { "PrizeFreeStaminaModule_show", 4},{ "PrizeFreeStaminaModule_hide", 5},
                    { "PrizeCheckInMainPageModule_show", 6},{ "PrizeCheckInMainPageModule_hide", 7},
                    { "PrizeCheckInNormalModule_show", 8},{ "PrizeCheckInNormalModule_hide",9}
                };
            }
            int num;
            // Unknown event names miss here and skip the switch, but they still reach the base
            // handler below.
            if (_Types.TryGetValue(type, out num))
            {

                switch (num)
                {
                    case 0: APIGame.viewManager.ShowView<PrizeMainView>(data); break;
                    case 1: APIGame.viewManager.HideView<PrizeMainView>(); break;
                    case 2: APIGame.viewManager.ShowView<PrizeMonthCardAwardView>(data); break;
                    case 3: APIGame.viewManager.HideView<PrizeMonthCardAwardView>(); break;
                    case 4: APIGame.viewManager.ShowView<PrizeFreeStaminaView>(data); break;
                    case 5: APIGame.viewManager.HideView<PrizeFreeStaminaView>(); break;
                    case 6: APIGame.viewManager.ShowView<PrizeCheckInMainPageView>(data); break;
                    case 7: APIGame.viewManager.HideView<PrizeCheckInMainPageView>(); break;
                    case 8: APIGame.viewManager.ShowView<PrizeCheckInNormalView>(data); break;
                    case 9: APIGame.viewManager.HideView<PrizeCheckInNormalView>(); break;

                }
            }
        }

        // Runs after the view call for every type, including null and unmatched names.
        base.HandleEvents(type, data);
    }
}
