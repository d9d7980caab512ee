using System;
using System.Collections.Generic;

/// <summary>
/// Keeps every module under its class name ("PrizeModule", "LoginModule" …) and hands each event to the module it
/// is sent to.
/// </summary>
public class ModuleManager
{
    private readonly Dictionary<string, Module> _modules = new Dictionary<string, Module>();

    // One of each Module class of the game.
    public ModuleManager()
    {
        foreach (Type type in typeof(Module).Assembly.GetTypes())
        {
            if (type.IsSubclassOf(typeof(Module)) && !type.IsAbstract)
            {
                _modules[type.Name] = (Module)Activator.CreateInstance(type);
            }
        }
    }

    /// <summary>
    /// Sends the event to the named module: with no data it gets null, with one value that value, with more the
    /// values as an object[].
    /// </summary>
    public void DispaterEventToModule(string moduleName, string evt, params object[] data)
    {
        Module module;
        if (moduleName == null || !_modules.TryGetValue(moduleName, out module))
        {
            Log.Warn("ModuleManager: no module", moduleName, "for", evt);
            return;
        }
        // A module gets the events sent to it; one it does not list is let through with a warning.
        string[] events = module.InterestEvents();
        if (events == null || Array.IndexOf(events, evt) < 0)
        {
            Log.Warn("ModuleManager:", moduleName, "does not list", evt);
        }

        object payload = null;
        if (data != null && data.Length == 1)
        {
            payload = data[0];
        }
        else if (data != null && data.Length > 1)
        {
            payload = data;
        }
        module.HandleEvents(evt, payload);
    }
}
