/*
 * Lists the player's mails in a TableView and acts as its data source, with one row of the same
 * height per mail. RefreshData takes and sorts the mail list, but the table is only bound when the
 * entry animation completes. Open-all and delete-all call the server: open-all updates each
 * returned mail, merges the acquisitions and hands them to MailModule for the detail panel, while
 * delete-all replaces the whole list. Changes made elsewhere arrive as MAIL_DETAIL_CHANGE, which
 * redraws or removes the matching row.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class MailMainView : BigDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "MailMainPanel";

    private Button _close;
    private Button _openAll;
    private Button _deleteAll;

    private UIText _text_title;
    private UIText _text_receive_no_mail;
    private UIText _openAllText;
    private UIText _deleteAllText;

    private TableView _tableView;

    /// <summary>
    /// Cell component added to the hidden template object; live cells are clones of it.
    /// </summary>
    private MailMainCell _cell;
    private ScrollRect _scrollRect;
    private GameObject _cellItem;

    /// <summary>
    /// Backing list for the table; rows index straight into it, so a removal must also be reported
    /// to the table, as DeleteCellByRow does.
    /// </summary>
    private List<ActorMail> _actorMailList;

    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    private void InitComponent()
    {
        this._close = uiComponents.buttons[0];
        this._openAll = uiComponents.buttons[1];
        this._deleteAll = uiComponents.buttons[2];

        this._text_title = uiComponents.texts[0] as UIText;
        this._text_receive_no_mail = uiComponents.texts[1] as UIText;
        this._openAllText = uiComponents.texts[2] as UIText;
        this._deleteAllText = uiComponents.texts[3] as UIText;

        this._scrollRect = uiComponents.scrollRects[0];
        // The TableView is added to the scroll view at runtime.
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _cellItem = uiComponents.objs[0];
        _cell = _cellItem.AddComponent<MailMainCell>();
        // The template stays hidden; clones are activated in GetCellForRowInTableView.
        _cellItem.SetActive(false);
        InitStaticalLabels();
    }

    private void InitStaticalLabels()
    {
        this._text_title.text = APIGame.LOC_TEXT("MAIL_TITLE");
        this._text_receive_no_mail.text = APIGame.LOC_TEXT("MAIL_NOT_RECEIVE_ANY_MAIL");
        this._openAllText.text = APIGame.LOC_TEXT("MAIL_ALL_OPEN");
        this._deleteAllText.text = APIGame.LOC_TEXT("MAIL_ALL_DELETE");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Data that isn't a list leaves the list null, which shows the empty label and gives zero
        // rows.
        this._actorMailList = data as List<ActorMail>;
        SortActorMail(_actorMailList);
        if (_actorMailList == null || _actorMailList.Count <= 0)
        {
            this._text_receive_no_mail.gameObject.SetActive(true);
        }
        else
        {
            this._text_receive_no_mail.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Orders by status in enum order, then newer receiveTime first, then lower id. Example: two
    /// mails with equal status received at times 100 and 200 put 200 first. A null list is left
    /// alone.
    /// </summary>
    private void SortActorMail(List<ActorMail> list)
    {
        if (list == null)
        {
            return;
        }
        list.Sort(delegate (ActorMail a, ActorMail b)
        {
            if (a.status.CompareTo(b.status) != 0)
            {
                return a.status.CompareTo(b.status);
            }
            if (a.receiveTime.CompareTo(b.receiveTime) != 0)
            {
                return b.receiveTime.CompareTo(a.receiveTime);
            }
            return a.id.CompareTo(b.id);
        });
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        // The table is bound only after the entry animation; delete-all and DeleteCellByRow assign
        // dataSource again after changing the list.
        this._tableView.dataSource = this;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(this._close).onClick = OnClickClose;
        UIEventTrigger.Get(this._openAll).onClick = OnClickOpenAll;
        UIEventTrigger.Get(this._deleteAll).onClick = OnClickDeleteAll;
        APIGame.eventManager.Register(EventNotifyType.MAIL_DETAIL_CHANGE, this.OnMailDetailChange);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(this._close).onClick = null;
        UIEventTrigger.Get(this._openAll).onClick = null;
        UIEventTrigger.Get(this._deleteAll).onClick = null;
        // Unregisters by event type only.
        APIGame.eventManager.UnRegister(EventNotifyType.MAIL_DETAIL_CHANGE);
    }

    public override void OnExit()
    {
        base.OnExit();
        // Tells other views the mail window has closed; there is no payload.
        APIGame.eventManager.Dispatcher(EventNotifyType.MAIL_WINDOW_CLOSED, null);
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        if (_actorMailList != null)
        {
            return _actorMailList.Count;
        }
        else
        {
            return 0;
        }
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row uses the template's height.
        return (_cellItem.transform as RectTransform).sizeDelta.y;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuses a cell the table has released, or clones the template and initializes it once.
        MailMainCell cell = _tableView.GetReusableCell(_cell.reuseIdentifier) as MailMainCell;
        if (cell == null)
        {
            cell = Instantiate(_cell);
            cell.Initialize(cell.gameObject, this);
            cell.transform.localScale = Vector3.one;
        }

        cell.UpdatePrefab(_actorMailList[row], row);
        cell.gameObject.SetActive(true);
        return cell;
    }

    private void OnClickClose(GameObject obj)
    {
        Close(obj);
    }

    private void OnClickOpenAll(GameObject obj)
    {
        HUDView.Show();
        GameService.OpenAllMail((ServiceResponse response) =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true, true))
            {
                Result<List<ActorMail>> result = response.message as Result<List<ActorMail>>;
                List<ActorMail> list = result.result;
                ActorChanges changes = result.changes;
                // Each returned mail replaces its list entry and is broadcast as type 0, which
                // OnMailDetailChange uses to redraw a row that is on screen.
                for (int i = 0; i < list.Count; i++)
                {
                    ChangeCellDetail(list[i]);
                    MailNotify mail = new MailNotify();
                    mail.actorMail = list[i];
                    mail.type = 0;
                    APIGame.eventManager.Dispatcher(EventNotifyType.MAIL_DETAIL_CHANGE, mail);
                }

                // Acquisitions from all mails are merged before display: matching entries are
                // summed, e.g. gold 100 and gold 50 become one entry of 150, while for type 2 id 7
                // only entries with equal amounts are folded together and their amounts aren't
                // added. Summing writes into the first matching Acquisition object from the
                // response.
                if (changes.acquisitions != null)
                {
                    List<Acquisition> l = new List<Acquisition>();
                    for (int i = 0; i < changes.acquisitions.Count; i++)
                    {
                        Acquisition a = result.changes.acquisitions[i];
                        bool bHeadFrame = a.targetType == 2 && a.targetId == 7;//判断是否是头像框
                        int index = GetContainAcquisitionIndex(l, a, bHeadFrame);
                        if (index != -1)
                        {
                            if (!bHeadFrame)
                            {
                                l[index].amount = l[index].amount + a.amount;
                            }

                        }
                        else
                        {
                            l.Add(a);
                        }
                    }
                    changes.acquisitions = l;
                    // The detail panel is requested from CheckNewHero's callback, so it comes
                    // after that check for newly obtained heroes.
                    APIGame.viewModelManager.shopViewModel.CheckNewHero(changes.acquisitions, 0, delegate
                    {
                        APIGame.moduleManager.DispaterEventToModule("MailModule", "MailModule_MailDetail_show", changes);
                    });
                }
                else
                {
                    Log.Debug("mail change.acquisitions is null");
                }
            }
        });
    }

    private void OnClickDeleteAll(GameObject obj)
    {
        HUDView.Show();
        GameService.DeleteAllMail((ServiceResponse response) =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true, true))
            {
                Result<List<ActorMail>> result = response.message as Result<List<ActorMail>>;
                List<ActorMail> list = result.result;

                // The server returns the mails that remain, and they replace the current list.
                this._actorMailList = list;
                SortActorMail(_actorMailList);

                if (_actorMailList == null || _actorMailList.Count <= 0)
                {
                    this._text_receive_no_mail.gameObject.SetActive(true);
                }
                else
                {
                    this._text_receive_no_mail.gameObject.SetActive(false);
                }
                this._tableView.dataSource = this;
            }
        });
    }

    //判断Mail重复性
    private int GetContainAcquisitionIndex(List<Acquisition> acList, Acquisition ac, bool bHeadFrame)
    {
        // Returns the index of the first entry that ac should merge with, or -1. Entries match on
        // targetType and targetId; an entry with targetId 6 never matches and is always kept
        // separate, and when bHeadFrame is set the amounts must also be equal.
        for (int i = 0; i < acList.Count; i++)
        {
            if (ac.targetType == acList[i].targetType && ac.targetId == acList[i].targetId && ac.targetId != 6)
            {
                if (bHeadFrame)
                {
                    if (ac.amount == acList[i].amount)
                    {
                        return i;
                    }
                }
                else
                {
                    return i;
                }
            }
        }
        return -1;
    }

    private void OnMailDetailChange(object obj)
    {
        MailNotify mailNotify = obj as MailNotify;
        // Walks every row but only touches the cells the table returns; a null cell is skipped.
        int rows = this.GetNumberOfRowsForTableView(this._tableView);
        MailMainCell cell = null;
        for (int i = 0; i < rows; i++)
        {
            cell = this._tableView.GetCellAtRow(i) as MailMainCell;
            if (cell != null && cell._actorMail.id == mailNotify.actorMail.id)
            {
                this.ChangeCellDetail(mailNotify.actorMail);
                if (mailNotify.type == 1)//删除
                {
                    // RemoveSelf also removes the list entry through DeleteCellByRow.
                    cell.RemoveSelf();
                }
                else
                {
                    cell.UpdatePrefab(mailNotify.actorMail, i);
                }
            }
        }
    }

    /// <summary>
    /// Replaces every list entry with the same id; a mail that isn't in the list changes nothing.
    /// </summary>
    public void ChangeCellDetail(ActorMail actorMail)
    {
        for (int i = 0; i < _actorMailList.Count; i++)
        {
            if (_actorMailList[i].id == actorMail.id)
            {
                _actorMailList[i] = actorMail;
            }
        }
    }

    public void StartAnimationCellByRow()
    {
    }

    /// <summary>
    /// Removes the mail at row from the list, tells the table that row changed and assigns the data
    /// source again.
    /// </summary>
    public void DeleteCellByRow(int row)
    {
        _actorMailList.RemoveAt(row);
        _tableView.NotifyCellDimensionsChanged(row);
        _tableView.dataSource = this;
    }
}
