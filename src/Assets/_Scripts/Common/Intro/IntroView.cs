/*
 * Modal panel that shows one entry of the intro table. Init caches the table and the panel's
 * widgets, RefreshData looks an entry up by integer id and fills the tint, picture, title and
 * body, and the single button closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UTween;

public class IntroView : MiddleDialog
{
	public const string UI_RES_NAME = "IntroPanel";

    private Image background;
    private Text title;
    private Text text;
    private Text btText;
    private Image img;

    private Dictionary<int, Intro> dataDic;
    

    public IntroView()
	{

	}

	public override void Init()
	{
        base.Init();

        dataDic = DataHelper.GetIntroDic();

        // Widget order in uiComponents is fixed: images[1] is the backdrop and images[0] the
        // picture.
        background = this.uiComponents.images[1];
        img = this.uiComponents.images[0];
        title = this.uiComponents.texts[0];
        text = this.uiComponents.texts[1];
        btText = this.uiComponents.texts[2];
        Button bt = this.uiComponents.buttons[0];
        UIEventTrigger.Get(bt).onClick = Click;

        this.viewParams.enterAction = ViewActions.BaseViewEnterAction();
    }

    public override void RefreshData(object data)
    {
        int dataId = (int)data;
        // The id must be a key of the intro table; an unknown id throws KeyNotFoundException.
        Intro info = dataDic[dataId];

        // Only alpha comes from the data, so the backdrop is always black with a per-entry
        // transparency.
        background.color = new Color(0, 0, 0, info.backgroundAlpha);
        UIUtils.SetSprite(img, info.image);
        title.text = APIGame.LOC_TEXT(info.title);
        text.text = APIGame.LOC_TEXT(info.text);
    }

    private void Click(GameObject _go)
    {
        Close(null);
    }

}
