/// <summary>
/// A feature's module: the events it takes (InterestEvents, its *_events array in ModuleConstants) and what it
/// does with each (HandleEvents), mostly opening and closing the feature's views. ModuleManager keeps one of
/// each module under its class name.
/// </summary>
public class Module
{
    public virtual string[] InterestEvents()
    {
        return new string[0];
    }

    public virtual void HandleEvents(string type, object data)
    {
    }
}
