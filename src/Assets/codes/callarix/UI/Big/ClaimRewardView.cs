/*
 * Shows the acquisitions of an ActorChanges as a list of reward cards in a dialog. Init caches the
 * texts, the claim button, a hidden template card and the list parent. RefreshData passes the
 * acquisitions to UpdateRewards, which reuses pooled copies of the template, creates new ones only
 * as needed and hides the spare ones. The claim button closes the dialog; AddListener binds it and
 * RemoveListener clears it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows what the player has just received (data: the ActorChanges of a server answer): a card a reward
/// (its icon, border and amount) under a title, and a claim button that closes the dialog.
/// Subclasses set the title and the button label.
/// </summary>
public class ClaimRewardView : BigDialog
{
    public const string UI_RES_NAME = "ExpeditionRewardPanel";

    protected UIText _titleText;

    protected UIText _claimText;

    protected UIButton _claimButton;

    protected GameObject _rewardItem;

    protected GameObject _rewardList;

    /// <summary>
    /// Pool of template copies: it grows to the longest list shown and never shrinks.
    /// </summary>
    private readonly List<GameObject> _rewardObjs = new List<GameObject>();

    public ClaimRewardView()
    {
    }

    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _claimText = uiComponents.texts[1] as UIText;
        _claimButton = uiComponents.buttons[0] as UIButton;
        _rewardItem = uiComponents.objs[0];
        _rewardList = uiComponents.objs[1];
        // The template stays hidden, so only its copies appear in the list.
        _rewardItem.SetActive(false);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        ActorChanges changes = data as ActorChanges;
        // Data that is not an ActorChanges, or that has no acquisitions, leaves every card hidden.
        UpdateRewards(changes == null ? null : changes.acquisitions);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_claimButton).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_claimButton).onClick = null;
    }

    private void UpdateRewards(List<Acquisition> acquisitions)
    {
        // Hiding every card first clears leftovers: 5 rewards followed by 3 leave cards 3 and 4
        // hidden.
        foreach (GameObject go in _rewardObjs)
        {
            go.SetActive(false);
        }
        if (acquisitions == null)
        {
            return;
        }

        for (int i = 0; i < acquisitions.Count; i++)
        {
            if (i >= _rewardObjs.Count)
            {
                // A new copy goes under the list with worldPositionStays false, so it keeps the
                // template's local layout.
                _rewardObjs.Add(Instantiate(_rewardItem, _rewardList.transform, false));
            }
            GameObject item = _rewardObjs[i];
            item.SetActive(true);
            UpdateRewardItem(item.GetComponent<UIComponents>(), acquisitions[i]);
        }
    }

    private void UpdateRewardItem(UIComponents item, Acquisition acquisition)
    {
        Resource resource = acquisition.resource;
        // An acquisition without a resource gets an empty icon name.
        UIUtils.SetSprite(item.images[0], resource == null ? string.Empty : resource.icon);
        UIUtils.SetSprite(item.images[1], acquisition.border);
        // An amount of 3 reads "x3".
        item.texts[0].text = "x" + acquisition.amount;
    }
}
