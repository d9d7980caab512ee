/*
 * Lays out one chapter's training sites as a snaking grid inside a table cell. InitComponent must
 * run first: it binds the UIComponents slots and clones a TrainItem onto the item template.
 * SetTrainingLevelCell then works out the row count from the site count and column count. It
 * instantiates one grid row per line from the hidden row template, fills the rows with TrainItem
 * copies and sizes the cell height. Rows alternate their start corner, so sites read left to right
 * and then right to left, with arrow images marking each turn. ClearTrainingLevelCell destroys the
 * instantiated rows.
 */
using superTween;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TrainingLevelCell : TableViewCell
{
    public UIText titleText;
    public Image titleImage;
    public GameObject trainItems;
    public GameObject trainItemsList;
    public TrainItem trainItem;
    public List<TrainItem> trainItemList;
    private UIComponents uiComponents;
    private ActorChapter _actorChapter;
    private Dictionary<int, ActorSite> _actorsites;
    private GameObject[] trainItemsArr;

    private GameObject _lockStartObj;
    private GameObject _lockHeadObj;

    private Image _titleImgBg;
    /// <summary>
    /// Chapter status value that means locked; it drives both the chapter lock icons and each
    /// item's lock state.
    /// </summary>
    private const int LOCK_STATUS = -1;

    private int _cellRow = 1;//TrainingLevelCell中行数
    private int _column = 6;//TrainItems中的一行有几个
    private float _trainItemsHeight = 148;//TrainItems的高度
    private float _offsetHeight = 139;//TrainItems随着行数变多，高度增加的值
    /// <summary>
    /// Subtracted from half the measured row width when the head lock icon is placed; see
    /// SetLockImgShow.
    /// </summary>
    private float _width = 481;

    /// <summary>
    /// Stored as the LayoutElement's minWidth so the parent layout sizes the cell from it; this
    /// object needs a LayoutElement.
    /// </summary>
    public float width
    {
        get { return GetComponent<LayoutElement>().minWidth; }
        set { GetComponent<LayoutElement>().minWidth = value; }
    }

    /// <summary>
    /// Stored as minHeight; SetTrainingLevelCell also copies the value into preferredHeight.
    /// </summary>
    public float height
    {
        get { return GetComponent<LayoutElement>().minHeight; }
        set
        {
            GetComponent<LayoutElement>().minHeight = value;
        }
    }

    /// <summary>
    /// Items per row. It shares its backing field with _column, which SetTrainItems reads directly.
    /// </summary>
    public int column
    {
        get
        {
            return _column;
        }

        set
        {
            _column = value;
        }
    }

    public int CellRow
    {
        get
        {
            return _cellRow;
        }

        set
        {
            _cellRow = value;
        }
    }

    /// <summary>
    /// Expects UIComponents slots in this order: texts[0] is the title, images[0] the title icon
    /// and images[1] its background, objs[0] the row template, objs[1] the row container, objs[2]
    /// the item template, and objs[3] and objs[4] the lock icons.
    /// </summary>
    public void InitComponent()
    {
        uiComponents = gameObject.GetComponent<UIComponents>();
        titleText = uiComponents.texts[0] as UIText;
        UIUtils.SetFixFontSize(titleText);
        titleImage = uiComponents.images[0];
        trainItems = uiComponents.objs[0];
        trainItemsList = uiComponents.objs[1];
        trainItemsList.GetComponent<VerticalLayoutGroup>().enabled = true;
        trainItems.GetComponent<GridLayoutGroup>().constraintCount = _column;
        trainItem = uiComponents.objs[2].AddComponent<TrainItem>();
        trainItem.InitComponent();
        trainItemList = new List<TrainItem>();
        _lockStartObj = uiComponents.objs[3];
        _lockHeadObj = uiComponents.objs[4];
        _titleImgBg = uiComponents.images[1];

        UIEventTriggerInScrollRect.Get(_lockStartObj).onClick = OnClickLock;
        UIEventTriggerInScrollRect.Get(_lockHeadObj).onClick = OnClickLock;
    }

    /// <summary>
    /// Also passed to every TrainItem, so a tap on any lock shows the same short localized toast.
    /// </summary>
    void OnClickLock(GameObject go)
    {
        Toast.Show(APIGame.LOC_TEXT("HERO_DETAIL_VIEW_003"), 0.5f, UITextStyleType.StyleBold19whiteStrock1px);
    }


    /// <summary>
    /// 设置有没有锁图标展示
    /// </summary>
    private void SetLockImgShow(bool bShow)
    {
        _lockStartObj.SetActive(bShow);

        // x is half of (title background width plus one item width per site) minus _width. For
        // example, a title of 200 and five sites of 120 give wid 800, so x is 400 − 481 = −81. The
        // full site count is used even when the sites wrap onto several rows.
        float wid = _titleImgBg.GetComponent<RectTransform>().GetWidth() + _actorsites.Count * trainItem.GetComponent<RectTransform>().GetWidth();
        _lockHeadObj.transform.localPosition = new Vector3(wid / 2 - _width, _lockHeadObj.transform.localPosition.y, _lockHeadObj.transform.localPosition.z);
        _lockHeadObj.SetActive(bShow);
    }

    public void SetTrainingLevelCell(ActorChapter actorChapter)
    {
        // Each call instantiates new rows without removing earlier ones; ClearTrainingLevelCell
        // removes them.
        _actorChapter = actorChapter;
        _actorsites = actorChapter.sites;

        // Only 6 or 7 columns set a width; any other count keeps the current width.
        SetTrainingLevelCellWidth(_column);
        // Ceiling of sites over columns: 13 sites in 6 columns give 3 rows, and 0 sites still give
        // 1 row.
        CellRow = (int)GetCellRow(_actorsites.Count);
        // Sized before SetTrainItemsList fills it, because SetTrainItems picks each site's parent
        // row from this array.
        trainItemsArr = new GameObject[(int)GetCellRow(_actorsites.Count)];
        trainItems.GetComponent<GridLayoutGroup>().constraintCount = column;
        SetTrainItemsList((int)GetCellRow(_actorsites.Count));
        SetLockImgShow(actorChapter.status == LOCK_STATUS);
        SetTrainItems();
        // Base height plus one step for each extra row; 3 rows give 148 + 139 × 2 = 426.
        height = _trainItemsHeight + _offsetHeight * (CellRow - 1);
        GetComponent<LayoutElement>().preferredHeight = height;

        // The name is read when the callback runs, so if the cell is set twice in one frame, the
        // later chapter's name is shown.
        SuperTween.Instance.NextFrameCall(() =>
        {
            titleText.text = _actorChapter.chapter.name;
        });

        // Falls back to the basic icon only when the icon equals string.Empty; a null icon is
        // passed on as is.
        UIUtils.SetSprite(titleImage, _actorChapter.chapter.resource.icon != string.Empty ? _actorChapter.chapter.resource.icon : "icon_training_level_basic");
    }

    public void ClearTrainingLevelCell()
    {
        // Destroy is deferred to the end of the frame, so childCount does not shrink while this
        // loop runs.
        for (var i = 0; i < trainItemsList.transform.childCount; i++)
        {
            var go = trainItemsList.transform.GetChild(i).gameObject;
            GameObject.Destroy(go);
        }
        trainItemList.Clear();
    }

    /// <summary>
    /// Decimal ceiling division; zero sites map to one row so the cell keeps its base height.
    /// </summary>
    private decimal GetCellRow(int siteCount)
    {
        if (siteCount == 0)
        {
            return 1;
        }
        return System.Math.Ceiling((decimal)siteCount / (decimal)column);
    }

    /// <summary>
    /// Fixed widths for the two supported column counts.
    /// </summary>
    private void SetTrainingLevelCellWidth(int column)
    {
        if (column == 6)
        {
            width = 962;
        }
        else if (column == 7)
        {
            width = 1092;
        }
    }

    private void SetTrainItemsList(int row)
    {
        // The template is switched on so its clones start active, then hidden again after the
        // loop.
        trainItems.SetActive(true);

        for (var i = 0; i < row; i++)
        {
            var objTrainItems = Instantiate(trainItems, trainItemsList.transform);
            // Rows 0, 2, … fill from the upper left and rows 1, 3, … from the upper right, which
            // makes the grid snake.
            if (i % 2 == 0)
            {
                objTrainItems.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
                objTrainItems.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperLeft;
            }
            else
            {
                objTrainItems.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperRight;
                objTrainItems.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperRight;
            }
            trainItemsArr[i] = objTrainItems;
        }

        trainItems.SetActive(false);
    }

    private void SetTrainItems()
    {
        trainItem.gameObject.SetActive(true);
        // Site keys are read as 1 to Count, so the dictionary must hold exactly those consecutive
        // keys; a gap throws KeyNotFoundException.
        for (var siteId = 1; siteId <= _actorsites.Count; siteId++)
        {
            // A 1-based row; site 7 with 6 columns gives row 2, so it goes into trainItemsArr[1].
            var row = System.Math.Ceiling((decimal)siteId / (decimal)_column);
            var objTrainItem = Instantiate(trainItem, trainItemsArr[(int)row - 1].transform);

            objTrainItem.numText.text = siteId.ToString();
            objTrainItem.actorSite = _actorsites[siteId];
            objTrainItem.gameObject.name = "TrainItem" + objTrainItem.actorSite.siteId;
            
            objTrainItem.SetTrainItemBG(objTrainItem.actorSite.status);
            // Arguments: whether the chapter is locked, whether the sites span more than one row,
            // and whether this is the last site.
            objTrainItem.SetLockImgShow(_actorChapter.status == LOCK_STATUS, _actorsites.Count > column, siteId == _actorsites.Count, OnClickLock);
            trainItemList.Add(objTrainItem);
            //1,3,5隐藏左边,2,4隐藏右边
            if (siteId % _column == 0 && row % 2 != 0)
            {
                // The last item of an odd 1-based row shows the right-hand turn arrow; the last
                // item of an even row shows the left-hand one.
                objTrainItem.rowRightImage.gameObject.SetActive(true);
            }
            else if (siteId % _column == 0 && row % 2 == 0)
            {
                objTrainItem.rowLeftImage.gameObject.SetActive(true);
            }

            //最后一个TrainItem隐藏左右流线箭头
            if (siteId == _actorsites.Count)
            {
                // The final site drops any turn arrow and shows an end arrow that points the way
                // its row runs, left when the row count is even.
                objTrainItem.rowRightImage.gameObject.SetActive(false);
                objTrainItem.rowLeftImage.gameObject.SetActive(false);
                if (CellRow % 2 == 0)
                {
                    objTrainItem.leftImage.gameObject.SetActive(true);
                }
                else
                {
                    objTrainItem.rightImage.gameObject.SetActive(true);
                }
            }

        }
        // The template is hidden again so that only its clones show.
        trainItem.gameObject.SetActive(false);
    }

}
