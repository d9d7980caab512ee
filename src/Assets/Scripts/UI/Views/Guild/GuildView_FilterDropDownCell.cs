/// <summary>
/// Wraps one filter dropdown item: it finds the "Item Label" child and, on each click, dispatches
/// the given event (GUILD_MEMBER_FILTER_SORT_CHANGE by default) with the cell's type as read at
/// click time.
/// </summary>
public class FilterDropDownCell
{
    public UIText _ItemLabel;
    public int type;
    public UnityEngine.GameObject obj;

    public FilterDropDownCell(UnityEngine.GameObject obj, EventNotifyType eventName = EventNotifyType.GUILD_MEMBER_FILTER_SORT_CHANGE)
    {
        this.obj = obj;
        _ItemLabel = obj.transform.Find("Item Label").GetComponent<UIText>();

        UIEventTriggerInScrollRect.Get (obj).onClick = delegate(UnityEngine.GameObject go) {
            APIGame.eventManager.Dispatcher (eventName, type);
        };
    }
}
