/// <summary>
/// Acquisition.targetType of a resource; RES_GOODS are the actor attributes (food, tickets ...).
/// </summary>
public enum ResourceType
{
    RES_GOODS = 2
}
