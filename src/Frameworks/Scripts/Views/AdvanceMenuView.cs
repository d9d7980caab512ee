using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 进阶菜单: the main city's menu of the later game modes (trial tower, endless war, expeditions, mine), each
/// with its name and whether it is open yet; a choice goes there the way the main city's own buttons do
/// (a locked one shows its unlock tip).
/// </summary>
public class AdvanceMenuView : MiddleDialog
{
    public const string UI_RES_NAME = "AdvanceMenuPanel";

    // The modes in the order of the menu's buttons (after the close button).
    private static readonly string[] FUNCTION_CODES = { "trial", "endless", "entrust", "mine" };

    private GameObject _closeButton;
    private GameObject[] _functionButtons;

    public override void Init()
    {
        base.Init();
        _closeButton = uiComponents.buttons[0].gameObject;
        _functionButtons = new GameObject[FUNCTION_CODES.Length];
        for (int i = 0; i < FUNCTION_CODES.Length; i++)
        {
            _functionButtons[i] = uiComponents.buttons[i + 1].gameObject;
        }
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        for (int i = 0; i < FUNCTION_CODES.Length; i++)
        {
            GameFunction function = DataHelper.GetGameFunction(FUNCTION_CODES[i]);
            bool active = GameUtil.GetFunctionActiveStatus(FUNCTION_CODES[i]);
            uiComponents.texts[i].text = function != null ? (active ? function.description : function.closeMessage) : string.Empty;
            Image icon = uiComponents.images[i];
            if (active)
            {
                UIUtils.UnGreyImage(icon);
            }
            else
            {
                UIUtils.GreyImage(icon);
            }
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = OnClickClose;
        foreach (GameObject button in _functionButtons)
        {
            UIEventTrigger.Get(button).onClick = OnClickFunction;
        }
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        foreach (GameObject button in _functionButtons)
        {
            UIEventTrigger.Get(button).onClick = null;
        }
    }

    private void OnClickClose(GameObject go)
    {
        Close(null);
    }

    private void OnClickFunction(GameObject go)
    {
        int index = System.Array.IndexOf(_functionButtons, go);
        if (index < 0)
        {
            return;
        }
        Close(null);
        MainCityView mainCity = APIGame.viewManager.GetView<MainCityView>();
        switch (FUNCTION_CODES[index])
        {
            case "trial":
                GameUtil.OpenTrialTower();
                break;
            case "endless":
                if (mainCity != null)
                {
                    mainCity.OpenEndlessWar(null);
                }
                break;
            case "entrust":
                if (mainCity != null)
                {
                    mainCity.OpenEntrust(null);
                }
                break;
            case "mine":
                if (mainCity != null)
                {
                    mainCity.OpenMine(null);
                }
                break;
        }
    }
}
