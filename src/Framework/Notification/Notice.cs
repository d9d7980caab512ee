/// <summary>
/// A notification posted through NotificationCenter: its name and the data sent with it.
/// </summary>
public class Notice
{
    public Notice(string name, object body)
    {
        Name = name;
        Body = body;
    }

    public string Name { get; private set; }

    public object Body { get; private set; }
}
