/// <summary>
/// Table: new_guide.
/// </summary>
public class NewGuide : CModel
{
    /// <summary>
    /// Row of settings with no logic. Values are kept as loaded, so any checks or defaults happen
    /// where the row is read.
    /// </summary>
    public int id { get; set; }
    public int serverId { get; set; }
    public int updateServerId { get; set; }
    public string checkDispatchEvent { get; set; }

    public bool skip { get; set; }
    // Event by order.
    public int clickType { get; set; }

    public string clickUITarget { get; set; }
    /// <summary>
    /// A map coordinate pair stored separately from clickUITarget.
    /// </summary>
    public int clickMapX { get; set; }
    public int clickMapY { get; set; }
    public string dispatchEventName { get; set; }
    public int dispatchEventData { get; set; }
    public float showMaskDelay { get; set; }
    public float maskRotation { get; set; }

}
