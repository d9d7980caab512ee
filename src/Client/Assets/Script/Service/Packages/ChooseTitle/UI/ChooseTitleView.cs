/*
 * Fills a scrolling list of title rows from an ActorFaceTitleList. RefreshData gathers the
 * collected titles and then the locked ones into _titles, marks the worn one, and hands off to
 * RefreshItems. RefreshItems lays the titles onto pooled copies of a hidden template row. A click
 * finds the row's position in the pool and uses it to pick the title at the same index. Init must
 * run before RefreshData, since the view model and the template come from it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选择称号: the actor's titles (ActorTitles): the collected ones (the one worn marked), then the locked ones
/// greyed with their progress. Choosing a collected title that is not worn puts it on (MainCityViewModel.ChangeTitle).
/// </summary>
public class ChooseTitleView : MiddleDialog
{
    public const string UI_RES_NAME = "ChooseTitlePanel";

    private MainCityViewModel _viewModel;
    private Button _closeButton;
    private ScrollRect _scrollRect;
    private GameObject _titleItem;
    /// <summary>
    /// Pool of row instances, kept across refreshes; entry i always shows _titles[i].
    /// </summary>
    private readonly List<GameObject> _titleItems = new List<GameObject>();
    private readonly List<PlayerTitleVO> _titles = new List<PlayerTitleVO>();

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.mainCityViewModel;
        _closeButton = uiComponents.buttons[0];
        uiComponents.texts[0].text = APIGame.LOC_TEXT("PLAYERINFO_023");
        _scrollRect = uiComponents.scrollRects[0];
        _titleItem = uiComponents.objs[0];
        _titleItem.SetActive(false);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Cleared first, so data that is not an ActorFaceTitleList leaves an empty list and every
        // pooled row is hidden.
        _titles.Clear();
        ActorFaceTitleList titles = data as ActorFaceTitleList;
        if (titles != null)
        {
            if (titles.unlocked != null)
            {
                _titles.AddRange(_viewModel.GetCollectedTitles(titles.unlocked));
            }
            if (titles.locked != null)
            {
                _titles.AddRange(_viewModel.GetUncollectedTitle(titles.locked));
            }
        }
        // With no worn title the id is 0, so no title is marked unless a collected one has id 0.
        int wornId = GameData.actor.title != null ? GameData.actor.title.id : 0;
        foreach (PlayerTitleVO title in _titles)
        {
            // A locked title is never marked worn, even when its id matches.
            title.isEquip = !title.isLock && title.id == wornId;
        }
        RefreshItems();
    }

    private void RefreshItems()
    {
        for (int i = 0; i < _titles.Count; i++)
        {
            // Rows are created only when the pool is too small. For example, after 7 titles and
            // then 4, rows 4 to 6 stay in the pool and are hidden by the loop below.
            if (i >= _titleItems.Count)
            {
                // The false argument keeps the template's local layout under the scroll content.
                GameObject item = Object.Instantiate(_titleItem, _scrollRect.content, false);
                _titleItems.Add(item);
            }
            GameObject titleItem = _titleItems[i];
            titleItem.SetActive(true);
            PlayerTitleVO title = _titles[i];
            UIComponents itemComponents = titleItem.GetComponent<UIComponents>();
            itemComponents.texts[0].text = title.name;
            // A locked row shows its progress and a collected one its description.
            itemComponents.texts[1].text = title.isLock ? title.progress : title.description;
            UIUtils.SetSprite(itemComponents.images[0], title.titleImageName);
            // Both branches are needed because a reused row may still be greyed from a previous
            // refresh.
            if (title.isLock)
            {
                UIUtils.GreyImage(itemComponents.images[0]);
            }
            else
            {
                UIUtils.UnGreyImage(itemComponents.images[0]);
            }
            itemComponents.objs[0].SetActive(title.isEquip);
            // Assignment replaces any earlier handler, so refreshing again does not stack clicks.
            UIEventTrigger.Get(titleItem).onClick = OnClickTitle;
        }
        for (int i = _titles.Count; i < _titleItems.Count; i++)
        {
            _titleItems[i].SetActive(false);
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = OnCloseButtonClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    private void OnCloseButtonClick(GameObject obj)
    {
        Close(null);
    }

    private void OnClickTitle(GameObject obj)
    {
        int index = _titleItems.IndexOf(obj);
        // The upper bound rejects hidden pool rows beyond the current titles.
        if (index < 0 || index >= _titles.Count)
        {
            return;
        }
        PlayerTitleVO title = _titles[index];
        if (title.isLock)
        {
            Toast.Show(title.progress, 2f);
            return;
        }
        if (title.isEquip)
        {
            return;
        }
        Close(null);
        _viewModel.ChangeTitle(title.id);
    }
}
