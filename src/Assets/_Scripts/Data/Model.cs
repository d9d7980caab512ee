/// <summary>
/// Base of the data models: a change is announced to the observers of its name (view models, views) through NotificationCenter.
/// </summary>
public class Model
{
    public void Notify(string name, object body = null)
    {
        NotificationCenter.GetInstance().Notify(name, body);
    }
}
