/*
 * Shows the details of either one mail or the combined result of opening every mail, and lets the
 * player claim, delete or dismiss it. RefreshData picks the mode from the data's type and sets
 * _isAllOpen, which then steers both the attachment layout in RefreshView and CreateCellForRow and
 * what the bottom button does in OnClickReceiveOrDelete. Attachments are laid out two per row by
 * cloning a hidden row template and one element template per reward kind. Claiming calls the
 * server, walks any newly obtained heroes through SummonHeroView one at a time, then redraws the
 * panel, shows the reward popup and broadcasts MAIL_DETAIL_CHANGE so the mail list can update its
 * row.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using superFunction;
using UnityEngine;
using UnityEngine.UI;

public class MailDetailView : MiddleDialog
{
    public const string UI_RES_NAME = "MailDetailPanel";
    /// <summary>
    /// Event raised on this view's GameObject once every new-hero summon screen from a claimed mail
    /// has been closed; OnClickReceiveOrDelete waits for it before running its post-claim steps.
    /// </summary>
    public const string SUMMON_HERO_END_EVENT_NAME = "summonHeroEndEvent";

    /// <summary>
    /// Hidden row template; each clone holds up to two attachment elements.
    /// </summary>
    private GameObject _obj_cell;
    /// <summary>
    /// One template per reward kind; CreateCellForRow clones the one that matches an attachment's
    /// targetType and targetId into a row.
    /// </summary>
    private GameObject _obj_element_gold;
    private GameObject _obj_element_food;
    private GameObject _obj_element_diamond;
    private GameObject _obj_element_hero;
    private GameObject _content;
    private GameObject _emailContains;
    private GameObject _obj_element_guildpoint;
    private GameObject _obj_element_title;
    private GameObject _obj_element_guildticket;
    private GameObject _obj_element_chest;

    private ScrollRect _scrollRect;
    private Button _btn_close;
    private Button _btn_receive;
    private Text _text_title;
    private Text _text_time;
    private Text _text_desc;
    private Text _text_receive;
    private Text _text_emialContains;
    private Text _text_received;

    private ActorMail _actorMail;
    private ActorChanges _actorChanges;
    private Image _line;

    /// <summary>
    /// True while the panel shows an ActorChanges (open-all) result rather than one mail. In that
    /// mode the bottom button only closes the panel, and gold, diamond and guild-point elements
    /// send PRODUCT_DROP notifications.
    /// </summary>
    private bool _isAllOpen = false;
    /// <summary>
    /// Set by the OPEN_SELF_FORM_GUILD_CENTRE event and cleared by the next ActorChanges refresh,
    /// which uses it to pick the title.
    /// </summary>
    private bool _isOpenSelfFormGuildCentre = false;

    public override void Init()
    {
        base.Init();
        this.InitComponent();
    }

    private void InitComponent()
    {
        // The indexes follow the order of the arrays on the panel's UIComponents, so reordering
        // them in the prefab breaks these assignments.
        this._obj_cell = uiComponents.objs[0];
        this._obj_element_gold = uiComponents.objs[1];
        this._obj_element_food = uiComponents.objs[2];
        this._obj_element_diamond = uiComponents.objs[3];
        this._obj_element_hero = uiComponents.objs[4];
        this._content = uiComponents.objs[5];
        this._emailContains = uiComponents.objs[6];
        this._obj_element_guildpoint = uiComponents.objs[7];
        this._obj_element_title = uiComponents.objs[8];
        this._obj_element_guildticket = uiComponents.objs[9];
        this._obj_element_chest = uiComponents.objs[10];
        this._scrollRect = uiComponents.scrollRects[0];
        this._btn_close = uiComponents.buttons[0];
        this._btn_receive = uiComponents.buttons[1];
        this._text_title = uiComponents.texts[0];
        this._text_time = uiComponents.texts[1];
        this._text_desc = uiComponents.texts[2];
        this._text_receive = uiComponents.texts[3];
        this._text_emialContains = uiComponents.texts[4];
        this._text_received = uiComponents.texts[5];
        this._line = uiComponents.images[0];
        this._text_emialContains.text = APIGame.LOC_TEXT("MAIL_CONTAINS");
        this._text_received.text = APIGame.LOC_TEXT("MAIL_DETAIL_001");
    }

    /// <summary>
    /// Accepts an ActorMail for a single mail or an ActorChanges for an open-all result; any other
    /// data leaves the content as it was and only resets the scroll position. Time and body text
    /// are hidden in open-all mode because no single mail stands behind them.
    /// </summary>
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        if (data is ActorMail)
        {
            // Cleared so that an earlier open-all result doesn't leave the button in close-only
            // mode for this mail.
            this._isAllOpen = false;
            this._actorMail = data as ActorMail;
            this._text_desc.gameObject.SetActive(true);
            this._text_time.gameObject.SetActive(true);
            this.RefreshView(this._actorMail);
        }
        else if (data is ActorChanges)
        {
            this._isAllOpen = true;
            this._actorChanges = data as ActorChanges;
            this._text_desc.gameObject.SetActive(false);
            this._text_time.gameObject.SetActive(false);
            this.RefreshView(this._actorChanges);

            //判断 有没有新的武将获得, 从公会界面打开的
            if (_isOpenSelfFormGuildCentre)
            {
                foreach (var item in this._actorChanges.acquisitions)
                {
                    if (GameUtil.CheckHeroIsNew(item.targetId, item.amount))
                    {
                        StaticalCardVO vo = StaticalCardVO.Initialize(item);
                        APIGame.viewManager.ShowView<SummonHeroView>(vo);
                        return;
                    }
                }
            }
        }
        // Scrolls back to the top so the reused panel doesn't keep the offset of the previous
        // content; the early return above skips this.
        this._scrollRect.verticalNormalizedPosition = 1f;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Turns the scroll view off and back on 0.02 s after entering, so its components run their
        // disable and enable handling again once the panel is showing.
        Utils.SetTimeout(() => {
            this._scrollRect.gameObject.SetActive(false);
            this._scrollRect.gameObject.SetActive(true);
        }, 0.02f);
    }

    private void RefreshView(ActorMail actorMail)
    {
        // The view is reused between mails, so rows from the previous content are destroyed first.
        TransFormUtil.DestroyChildren(this._content.transform);
        this._text_title.text = actorMail.mail.GetLocalSubject();
        this._text_desc.text = APIGame.LOC_TEXT_N(actorMail.mail.GetLocalContent());
        this._text_time.text = TimeUtil.Format(actorMail.receiveTime, "yyyy-MM-dd");
        // The button label follows the same split as OnClickReceiveOrDelete: only HAS claims,
        // while NONE and already-received mails are deleted.
        if (actorMail.attachmentStatus == ActorMail.AttachmentStatus.NONE)
        {
            this._text_receive.text = APIGame.LOC_TEXT("MAIL_DELETE");
            this._line.gameObject.SetActive(false);
            this._emailContains.gameObject.SetActive(false);
        }
        else
        {
            this._line.gameObject.SetActive(true);
            this._emailContains.gameObject.SetActive(true);
            if (actorMail.attachmentStatus == ActorMail.AttachmentStatus.HAS)
            {
                List<MailAttachment> list = actorMail.mail.attachments;
                // Rows needed at two attachments per row, rounded up: 5 attachments give 5/2+1 = 3
                // rows, the last of which holds only index 4.
                int num = ((list.Count % 2 == 0) ? (list.Count / 2) : (list.Count / 2 + 1));

                for (int i = 0; i < num; i++)
                {
                    GameObject obj = UnityEngine.Object.Instantiate(this._obj_cell, this._content.transform);
                    obj.SetActive(true);
                    for (int j = 0; j < 2; j++)
                    {
                        // Skips the second slot of the final row when the count is odd.
                        if (2 * i + j < list.Count)
                        {
                            this.CreateCellForRow(obj.transform, list[2 * i + j]);
                        }
                    }
                }

                // texts[5] is the same Text as _text_received; that label is hidden while
                // attachments can still be claimed and shown once they have been taken.
                this.uiComponents.texts[5].gameObject.SetActive(false);
                this._text_receive.text = APIGame.LOC_TEXT("MAIL_RECEIVE");
            }
            else
            {
                this.uiComponents.texts[5].gameObject.SetActive(true);
                this._text_receive.text = APIGame.LOC_TEXT("MAIL_DELETE");
            }
        }
        // The coroutine is hosted by the APIGame instance rather than by this view.
        APIGame.Instance().StartCoroutine(NextFrameBehavior());
    }

    /// <summary>
    /// Lays out the acquisitions of an open-all result in the same two-per-row grid; only the title
    /// and button label differ from the single-mail layout.
    /// </summary>
    private void RefreshView(ActorChanges actorChanges)
    {
        TransFormUtil.DestroyChildren(this._content.transform);

        if (this._isOpenSelfFormGuildCentre)
        {
            // The guild-centre flag affects only one refresh: it is cleared here so the next
            // open-all result gets the default mail title.
            this._text_title.text = APIGame.LOC_TEXT("WELFARE_01");
            this._isOpenSelfFormGuildCentre = false;
        }
        else
        {
            this._text_title.text = APIGame.LOC_TEXT("MAIL_TITLE");
        }

        this._text_receive.text = APIGame.LOC_TEXT("BUTTON_010");
        List<Acquisition> list = actorChanges.acquisitions;
        int num = ((list.Count % 2 == 0) ? (list.Count / 2) : (list.Count / 2 + 1));

        for (int i = 0; i < num; i++)
        {
            GameObject obj = UnityEngine.Object.Instantiate(this._obj_cell, this._content.transform);
            obj.SetActive(true);
            for (int j = 0; j < 2; j++)
            {
                if (2 * i + j < list.Count)
                {
                    this.CreateCellForRow(obj.transform, list[2 * i + j]);
                }
            }
            this.uiComponents.texts[5].gameObject.SetActive(false);
        }
        APIGame.Instance().StartCoroutine(NextFrameBehavior());
    }

    /// <summary>
    /// Waits one frame after the title text is set, then applies FixTextLength with a limit of 450,
    /// so the new text has been in place for a frame first.
    /// </summary>
    private IEnumerator NextFrameBehavior()
    {
        yield return null;
        UIUtils.FixTextLength(this._text_title, 450);
    }

    /// <summary>
    /// Clones the element template for the attachment's targetType and targetId into the given row
    /// and shows "x" plus the amount. Most branches fill uiComponents so the shared code at the end
    /// writes the amount; the guild-ticket and title branches leave it null and write their own
    /// text, which keeps a title's name from being overwritten by the count.
    /// </summary>
    private void CreateCellForRow(Transform parent, Acquisition mailAttachment)
    {
        GameObject gameObject = null;
        UIComponents uiComponents = null;
        // These first two checks are separate ifs, not part of the else-if chain below: a type-2
        // attachment still enters the type-2 block, which does nothing for ids 12 and 4, so the
        // element created here is kept.
        if (mailAttachment.targetType == 2 && mailAttachment.targetId == 12)
        {
            gameObject = UnityEngine.Object.Instantiate(this._obj_element_guildticket, parent);
            UIComponents component = gameObject.GetComponent<UIComponents>();
            if (component != null)
            {
                component.texts[0].text = "x" + mailAttachment.amount;
            }
        }
        if (mailAttachment.targetType == 2 && mailAttachment.targetId == 4)
        {
            gameObject = UnityEngine.Object.Instantiate(this._obj_element_food, parent);
            uiComponents = gameObject.GetComponent<UIComponents>();
        }
        if (mailAttachment.targetType == 2)
        {
            if (mailAttachment.targetId == 7 || mailAttachment.targetId == 6)
            {
                gameObject = UnityEngine.Object.Instantiate(this._obj_element_title, parent);
                UIComponents component2 = gameObject.GetComponent<UIComponents>();
                if (component2 != null)
                {
                    UIUtils.SetSprite(component2.images[0], mailAttachment.resource.icon);

                    if (mailAttachment.targetId == 7)//称号
                    {
                        // For this id the amount carries the title's id, e.g. amount 3 looks up
                        // GetTitle(3), and the title's name is shown instead of a count.
                        Title titleValue = DataHelper.GetTitle((int)(mailAttachment.amount));
                        component2.texts[0].text = titleValue.name;
                    }
                    else//头像
                    {
                        // Always "x1", whatever the amount.
                        component2.texts[0].text = "x" + 1;
                    }
                }
            }
        }
        else if (mailAttachment.targetType == 4 && mailAttachment.targetId == 91)
        {
            gameObject = UnityEngine.Object.Instantiate(this._obj_element_gold, parent);
            uiComponents = gameObject.GetComponent<UIComponents>();

            // Only in open-all mode: after 0.2 s a PRODUCT_DROP notification carries this reward
            // and, as its start point, the world position of the element's first child, read when
            // the timer fires.
            if (this._isAllOpen)
            {
                Utils.SetTimeout(() =>
                    {
                        GamePruduct data = new GamePruduct()
                        {
                            startGO = gameObject.gameObject.transform.GetChild(0).transform.position,
                            data = new List<Acquisition>() { (Acquisition)mailAttachment }
                        };
                        GameData.actor.Notify("PRODUCT_DROP", data);
                    }, 0.2f);
            }
        }
        else if (mailAttachment.targetType == 4 && mailAttachment.targetId == 92)
        {
            gameObject = UnityEngine.Object.Instantiate(this._obj_element_diamond, parent);
            uiComponents = gameObject.GetComponent<UIComponents>();

            if (this._isAllOpen)
            {
                Utils.SetTimeout(() =>
                {
                    GamePruduct data = new GamePruduct()
                    {
                        startGO = gameObject.gameObject.transform.GetChild(0).transform.position,
                        data = new List<Acquisition>() { (Acquisition)mailAttachment }
                    };
                    GameData.actor.Notify("PRODUCT_DROP", data);
                }, 0.2f);
            }
        }
        else if (mailAttachment.targetType == 1)
        {
            gameObject = UnityEngine.Object.Instantiate(this._obj_element_hero, parent);
            uiComponents = gameObject.GetComponent<UIComponents>();
            if (uiComponents != null)
            {
                // images[1] takes the border sprite and images[0] the hero icon.
                UIUtils.SetSprite(uiComponents.images[1], mailAttachment.border);
                UIUtils.SetSprite(uiComponents.images[0], mailAttachment.resource.icon);
            }
        }
        else if (mailAttachment.targetType == 5)
        {
            gameObject = UnityEngine.Object.Instantiate(this._obj_element_guildpoint, parent);
            uiComponents = gameObject.GetComponent<UIComponents>();

            if (this._isAllOpen)
            {
                // Same as the gold case, except that the drop also gets an end point at
                // MainCityView's guild image.
                Utils.SetTimeout(() =>
                    {
                        GamePruduct data = new GamePruduct()
                        {
                            startGO = gameObject.gameObject.transform.GetChild(0).transform.position,
                            endGO = APIGame.viewManager.GetView<MainCityView>().GetGuildImage().transform.position,
                            data = new List<Acquisition>() { (Acquisition)mailAttachment }
                        };
                        GameData.actor.Notify("PRODUCT_DROP", data);
                    }, 0.2f);
            }
        }
        else if (mailAttachment.targetType == 8)
        {
            gameObject = UnityEngine.Object.Instantiate(this._obj_element_chest, parent);
            uiComponents = gameObject.GetComponent<UIComponents>();
            if (uiComponents != null)
            {
                // The chest shows the resource's image rather than its icon.
                UIUtils.SetSprite(uiComponents.images[0], mailAttachment.resource.image);
            }
        }
        gameObject.SetActive(true);
        if (uiComponents != null)
        {
            uiComponents.texts[0].text = "x" + mailAttachment.amount;
        }
    }

    /// <summary>
    /// The guild-centre listener only sets a flag; it takes effect at the next ActorChanges
    /// refresh.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(this._btn_close).onClick = Close;
        UIEventTrigger.Get(this._btn_receive).onClick = OnClickReceiveOrDelete;
        Game.AddEventListener("OPEN_SELF_FORM_GUILD_CENTRE", () => {
            this._isOpenSelfFormGuildCentre = true;
        });
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(this._btn_close).onClick = null;
        UIEventTrigger.Get(this._btn_receive).onClick = null;
    }

    /// <summary>
    /// In open-all mode the button just closes the panel. For a single mail, HAS claims its
    /// attachments through PickAttachment and any other status deletes the mail through DeleteMail;
    /// both show the HUD until the server answers and stop there if CheckResponse fails.
    /// </summary>
    private void OnClickReceiveOrDelete(GameObject obj)
    {
        if (this._isAllOpen)//打开全部了的
        {
            this._isAllOpen = false;
            this.Close(null);
            return;
        }

        if (this._actorMail.attachmentStatus == ActorMail.AttachmentStatus.HAS)
        {
            HUDView.Show();
            GameService.PickAttachment(this._actorMail.mail.id, delegate (ServiceResponse response)
            {
                HUDView.Remove();
                if (GameUtil.CheckResponse(response, true, true))
                {
                    Result<ActorMail> result = response.message as Result<ActorMail>;
                    ActorMail actorMail = result.result;
                    // Steps after a successful claim: redraw with the updated mail, show
                    // MailRewardView with the changes, keep the new mail, and broadcast
                    // MAIL_DETAIL_CHANGE with type 0 so the list redraws its row.
                    Action dele1 = () =>
                    {
                        this.RefreshView(actorMail);
                        APIGame.viewManager.ShowView<MailRewardView>(result.changes);
                        this._actorMail = actorMail;

                        MailNotify mail = new MailNotify();
                        mail.actorMail = actorMail;
                        mail.type = 0;
                        APIGame.eventManager.Dispatcher(EventNotifyType.MAIL_DETAIL_CHANGE, mail);
                    };
                    // If any attachment is a new hero, dele1 is deferred: a one-time listener for
                    // SUMMON_HERO_END_EVENT_NAME shows this panel again and runs dele1 after
                    // ShowSummonHero has gone through every new hero.
                    for (int i = 0; i < actorMail.mail.attachments.Count; i++)
                    {
                        MailAttachment _mailAttachment = actorMail.mail.attachments[i];
                        if (_mailAttachment.targetType == 1 && GameUtil.CheckHeroIsNew(_mailAttachment.targetId, _mailAttachment.amount))
                        {
                            SuperFunction.SuperFunctionCallBack0 _dele2 = (_index) =>
                            {
                                this.Show();
                                dele1();
                            };
                            SuperFunction.Instance.AddOnceEventListener(this.gameObject, SUMMON_HERO_END_EVENT_NAME, _dele2);
                            ShowSummonHero(actorMail, i);
                            return;
                        }
                    }

                    dele1();
                    List<Acquisition> acquisitions = result.changes.acquisitions;
                    if (!Utils.IsEmpty(acquisitions))
                    {
                        // 检查是否产出了金币
                        Acquisition acquisition = acquisitions.Find(entry => entry.targetType == 4 && entry.targetId == 91);

                        // Find yields null when no entry matches, and that value is passed on
                        // unchanged.
                        GameUtil.SendMoneyAcquiredEvent(acquisition, "acquire_from_mail");
                    }
                }
            });
        }
        else
        {
            HUDView.Show();
            GameService.DeleteMail(this._actorMail.mail.id, delegate (ServiceResponse response)
            {
                HUDView.Remove();
                if (GameUtil.CheckResponse(response, true, true))
                {
                    Result<ActorMail> result = response.message as Result<ActorMail>;
                    ActorMail actorMail = result.result;
                    // Type 1 tells MailMainView to remove the row for this mail.
                    this._actorMail = actorMail;

                    MailNotify mail = new MailNotify();
                    mail.actorMail = actorMail;
                    mail.type = 1;
                    APIGame.eventManager.Dispatcher(EventNotifyType.MAIL_DETAIL_CHANGE, mail);

                    this.Close(null);
                }
            });
        }
    }

    /// <summary>
    /// Shows SummonHeroView for the first new hero at or after _index and hides this panel; a
    /// one-time "eventClose" listener on the APIGame object resumes from the next index. When no
    /// new hero is left it raises SUMMON_HERO_END_EVENT_NAME on this view. Example: attachments
    /// [gold, heroA, heroB], both heroes new, start at 1: A is shown, closing it resumes at 2 and
    /// shows B, closing B resumes at 3 and the end event fires.
    /// </summary>
    private  void  ShowSummonHero(ActorMail _mail, int _index)
    {
        for (int i = _index; i < _mail.mail.attachments.Count; i++)
        {
            MailAttachment _mailAttachment1 = _mail.mail.attachments[i];
            if (_mailAttachment1.targetType == 1 && GameUtil.CheckHeroIsNew(_mailAttachment1.targetId, _mailAttachment1.amount))
            {
                SuperFunction.SuperFunctionCallBack0 _dele3 = (_tmpIndex) =>
                {
                    this.ShowSummonHero(_mail, i + 1);
                };
                SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, "eventClose", _dele3);
                StaticalCardVO vo = StaticalCardVO.Initialize(_mailAttachment1);
                APIGame.viewManager.ShowView<SummonHeroView>(vo);
                this.Hide();
                return;
            }
        }
        SuperFunction.Instance.DispatchEvent(this.gameObject, SUMMON_HERO_END_EVENT_NAME);
    }
}

/// <summary>
/// Payload of MAIL_DETAIL_CHANGE. MailMainView's handler removes the row when type is 1 and redraws
/// it for any other value; 0 is sent after opening or claiming.
/// </summary>
public class MailNotify
{
    public ActorMail actorMail;
    public int type;
}
