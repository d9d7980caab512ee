using UnityEngine;

/// <summary>
/// 游戏出品: the game's producer notice, shown once on each entry into the main city (LoginModule
/// GameProduceView_show); what it shows is its prefab's own art, and its button closes it.
/// </summary>
public class GameProduceView : BigDialog
{
    public const string UI_RES_NAME = "GameProducePanel";

    private GameObject _closeButton;

    public override void Init()
    {
        base.Init();
        _closeButton = uiComponents.buttons[0].gameObject;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = OnClickClose;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    private void OnClickClose(GameObject go)
    {
        Close(null);
    }
}
