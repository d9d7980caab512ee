/*
 * Dialog listing the configured languages in a table and switching the game language on
 * confirmation. Init gets the current Android activity, wires the close button and sets up the
 * table with this view as its data source; nowIndex finds the current language's position in the
 * config list each time it is read. Picking a different row asks for confirmation, then stores the
 * new language, updates the label and table, notifies PlayerInfoModule and calls Restart on the
 * activity after a short wait.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChooseLanguageView : MiddleDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "ChooseLanguagePanel";

    private ScrollRect scrollRect;
    private TableView tableView;

    private GameObject recPrefab;
    private ChooseLanguageCell recCell;

	/// <summary>
	/// Current Android activity, used later to call Restart after a language change.
	/// </summary>
	private AndroidJavaObject jo;
    private LayoutElement layoutElement;

    /// <summary>
    /// Becomes true once the table builds its first cell; RefreshData resets scroll only after
    /// that.
    /// </summary>
    private bool initOver = false;

    const string tf_format = "{0}: {1}";

    /// <summary>
    /// Linear search over the config list; -1 when the current language is not in the list.
    /// </summary>
    private int nowIndex 
    {
        get
        {
            for(int i=0; i < APIGame.languageManager.config.languages.Count; i++)
            {
                var data = APIGame.languageManager.config.languages[i];
                if (data.language == APIGame.languageManager.language)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public override void Init()
	{
		base.Init();

		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jo = up.GetStatic<AndroidJavaObject>("currentActivity");

		var btClose = this.uiComponents.buttons[0] as UIButton;
        UIEventTrigger.Get(btClose).onClick = Close;

        scrollRect = this.uiComponents.scrollRects [0];
        tableView = scrollRect.gameObject.AddComponent<TableView>();
        recPrefab = this.uiComponents.objs [0];
        // The template cell is hidden under the view; visible cells are clones of it.
        recCell = recPrefab.AddComponent<ChooseLanguageCell>();
        recCell.transform.SetParent(this.transform);
        recCell.gameObject.SetActive(false);
        layoutElement = recPrefab.GetComponent<LayoutElement>();

        tableView.dataSource = this;

        Log.Debug("init over!");
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return APIGame.languageManager.config.languages.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return layoutElement.minHeight;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        var tvc = tableView.GetReusableCell("ChooseLanguageCell") as ChooseLanguageCell;
        if (tvc == null)
        {
            tvc = GameObject.Instantiate(recCell);
            tvc.transform.localScale = Vector3.one;
            tvc.gameObject.SetActive(true);
        }
        tvc.name = "ChooseLanguageCell" + row;

        // Only the row matching the current language is drawn as selected.
        var b = (row == nowIndex);

        tvc.Refresh(b, row, APIGame.languageManager.config.languages[row].name);

        // fix 位移的情况
        if(!initOver)
        {
            initOver = true;
            this.FixY();
        }
        return tvc;
    }

    public void Click(int _index)
    {
        // Choosing the language already in use does nothing and shows no dialog.
        if (_index == this.nowIndex)
        {
            return;
        }


        var tips = TipContent.CreateTodoTip(DataHelper.GetLocalTexts()["CHOOSE_LANGUAGE_002"].text,
                                                  DataHelper.GetLocalTexts()["CHOOSE_LANGUAGE_003"].text,
                                                  DataHelper.GetLocalTexts()["CHOOSE_LANGUAGE_004"].text);

        // Only the OK result applies the change; any other dialog result leaves the language as it
        // is.
        System.Action<AlertDialog> _call = (_diag) =>
        {
            if (_diag == AlertDialog.OK)
            {
                APIGame.languageManager.language = APIGame.languageManager.config.languages[_index].language;

                this.uiComponents.texts[0].text = string.Format(tf_format,
                                                                DataHelper.GetLocalTexts()["CHOOSE_LANGUAGE_001"].text,
                                                                APIGame.languageManager.config.languages[_index].name);

                this.tableView.ReloadData();

                APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "PlayerInfoModule_change_language", null);

                HUDView.Show(null);

                // The HUD stays up until the timeout, then the activity's Restart is called with
                // 200.
                Utils.SetTimeout(() => 
                {
                    HUDView.Remove();
					jo.Call("Restart",200);
                }, 3);
            }
        };

        SmallWindowView.Show(tips, _call);
    }

    /// <summary>
    /// RefreshData skips the base call; it resets scroll once cells exist and shows the current
    /// language name in the header label.
    /// </summary>
    public override void RefreshData(object data)
    {
        if(initOver)
        {
            this.FixY();
        }
        this.uiComponents.texts[0].text = string.Format(tf_format,
                                                        DataHelper.GetLocalTexts()["CHOOSE_LANGUAGE_001"].text,
                                                        APIGame.languageManager.config.languages[nowIndex].name);

    }

    private void FixY()
    {
        this.tableView.scrollY = 0f;
    }
}
