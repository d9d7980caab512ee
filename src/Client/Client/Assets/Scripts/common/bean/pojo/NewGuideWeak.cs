/// <summary>
/// Table: new_guide_weak.
/// </summary>
public class NewGuideWeak : CModel
{
    public int id { get; set; }
    public int serverId { get; set; }
    /// <summary>
    /// Declared bool here, while NewGuide declares updateServerId as an int.
    /// </summary>
    public bool updateServerId { get; set; }

    /// <summary>
    /// Has no click type or map coordinates, only a UI target.
    /// </summary>
    public string clickUITarget { get; set; }
    public string dispatchEventName { get; set; }
    public int dispatchEventData { get; set; }
    public float showMaskDelay { get; set; }
    public float maskRotation { get; set; }
}
