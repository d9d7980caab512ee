/*
 * Fills the level-up dialog: Init finds the close button, the two texts and a row template, and
 * hides the template, so it must run before RefreshData. RefreshData writes the actor's current
 * level, then builds one row for each code in the data that resolves to a GameFunction, cloning
 * the template as needed and reusing clones from earlier refreshes. AddListener and RemoveListener
 * set and clear the close button's click handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主角升级: the actor's new level and the game functions it opened (the codes MainCityView passes from the
/// actor's LEVEL_CHANGED notice), each with its icon and unlock message.
/// </summary>
public class ActorLevelUpView : MiddleDialog
{
    public const string UI_RES_NAME = "ActorLevelUpPanel";

    private GameObject _closeButton;
    private UIText _levelText;
    private UIText _functionTitleText;
    private GameObject _functionItem;
    /// <summary>
    /// Clones of the template, kept between refreshes; only the first functions.Count are shown
    /// each time.
    /// </summary>
    private readonly List<GameObject> _functionItems = new List<GameObject>();

    public override void Init()
    {
        base.Init();
        _closeButton = uiComponents.buttons[0].gameObject;
        _levelText = uiComponents.texts[0] as UIText;
        _functionTitleText = uiComponents.texts[1] as UIText;
        _functionItem = uiComponents.objs[0];
        // The template itself is never shown; rows are always clones of it.
        _functionItem.SetActive(false);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _levelText.text = GameData.actor.level.ToString();

        List<GameFunction> functions = new List<GameFunction>();
        // Data that is not a List<string>, null included, gives no rows and hides the title; codes
        // without a GameFunction are skipped.
        List<string> newFunctions = data as List<string>;
        if (newFunctions != null)
        {
            foreach (string code in newFunctions)
            {
                GameFunction function = DataHelper.GetGameFunction(code);
                if (function != null)
                {
                    functions.Add(function);
                }
            }
        }
        _functionTitleText.gameObject.SetActive(functions.Count > 0);

        for (int i = 0; i < functions.Count; i++)
        {
            if (i >= _functionItems.Count)
            {
                // Clones go under the template's parent; for example, 3 functions after a refresh
                // that made 2 rows clone one more.
                GameObject item = Object.Instantiate(_functionItem, _functionItem.transform.parent, false);
                _functionItems.Add(item);
            }
            GameObject functionItem = _functionItems[i];
            functionItem.SetActive(true);
            UIComponents itemComponents = functionItem.GetComponent<UIComponents>();
            itemComponents.texts[0].text = functions[i].unlockMessage;
            Resource resource = DataHelper.GetResource(functions[i].resourceCode);
            if (resource != null)
            {
                UIUtils.SetSprite(itemComponents.images[0], resource.icon);
            }
        }
        // Hides rows left over from an earlier refresh with more functions.
        for (int i = functions.Count; i < _functionItems.Count; i++)
        {
            _functionItems[i].SetActive(false);
        }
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
