/*
 * Draws one row of the mail list and opens that mail when its button is pressed. UpdatePrefab
 * fills the row from an ActorMail and remembers the row index, which RemoveSelf later hands to
 * MailMainView.DeleteCellByRow. Opening calls the server, writes the returned mail back into the
 * parent's list through ChangeCellDetail, redraws the row and asks MailModule to show the detail
 * panel. The isRemoving flag stops a row that is being removed from starting another open.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class MailMainView
{
    internal class MailMainCell : TableViewCell
    {
        private UIComponents _components;

        private Button _openButton;

        private Image _background;
        private Image _type;
        private Text _desc;
        private Text _time;
        private Text _destoryTime;
        private RectTransform _elementRectTransform;
        private LayoutElement _layoutElement;

        private MailMainView _mailMainView;
        private RectTransform _containerRectTransform;

        private int _row;
        /// <summary>
        /// Public so that MailMainView.OnMailDetailChange can match cells to mails by id.
        /// </summary>
        public ActorMail _actorMail;

        private bool isRemoving = false;

        /// <summary>
        /// Called once per new cell by MailMainView.GetCellForRowInTableView, before any
        /// UpdatePrefab.
        /// </summary>
        public void Initialize(GameObject go, MailMainView mailMainView)
        {
            _components = go.GetComponent<UIComponents>();
            _mailMainView = mailMainView;
            InitComponets();
            InitStaticalLabels();
        }

        private void InitComponets()
        {
            _desc = _components.texts[0];
            _time = _components.texts[1];
            _destoryTime = _components.texts[2];
            _background = _components.images[0];
            _type = _components.images[1];
            _openButton = _components.buttons[0];
            this._elementRectTransform = this.GetComponent<RectTransform>();
            this._layoutElement = this.GetComponent<LayoutElement>();
            // Expects a child named obj_container; its scale is reset on every update.
            this._containerRectTransform = this._elementRectTransform.Find("obj_container").GetComponent<RectTransform>();
            _openButton.onClick.AddListener(OpenMailOnClick);
        }

        private void InitStaticalLabels()
        {
        }

        /// <summary>
        /// Cells are reused across rows, so each update overwrites the state, including isRemoving
        /// and the container scale. Attachment state wins over read state: a mail with claimable
        /// attachments shows the new-chest icon whether or not it has been read.
        /// </summary>
        public void UpdatePrefab(ActorMail actorMail, int row)
        {
            this.isRemoving = false;
            string icon = string.Empty;
            string bg = string.Empty;
            if (actorMail.attachmentStatus == ActorMail.AttachmentStatus.HAS)//附件  未读
            {
                icon = "mail_chest_new";
                bg = "bg_language_2";
            }
            else if (actorMail.attachmentStatus == ActorMail.AttachmentStatus.RECEIVED)//附件 已读
            {
                icon = "mail_chest_old";
                bg = "bg_language_1";
            }
            else
            {
                if (actorMail.status == ActorMail.Status.NEW)//邮件 未读
                {
                    icon = "mail_mail_new";
                    bg = "bg_language_2";
                }
                else if (actorMail.status == ActorMail.Status.READ)//邮件 已读
                {
                    icon = "mail_mail_old";
                    bg = "bg_language_1";
                }
            }

            UIUtils.SetSprite(this._background, bg);
            UIUtils.SetSprite(this._type, icon);
            this._desc.text = actorMail.mail.GetLocalSubject();
            UIUtils.FixTextLength(this._desc, 500);
            this._time.text = TimeUtil.Format(actorMail.receiveTime, "yyyy-MM-dd");
            _row = row;

            this._containerRectTransform.localScale = Vector3.one;
            this._actorMail = actorMail;
        }

        /// <summary>
        /// 点击邮件打开按钮
        /// </summary>
        private void OpenMailOnClick()
        {
            // Ignores taps after RemoveSelf so a row that is being deleted isn't opened.
            if (this.isRemoving)
            {
                return;
            }
            HUDView.Show();
            GameService.OpenMail(this._actorMail.mail.id, delegate(ServiceResponse response)
            {
                HUDView.Remove();
                if (GameUtil.CheckResponse(response, true, true))
                {
                    Result<ActorMail> result = response.message as Result<ActorMail>;
                    ActorMail actorMail = result.result;
                    // Keeps the parent's list in step with the mail the server returned before the
                    // row is redrawn.
                    this._mailMainView.ChangeCellDetail(actorMail);
                    UpdatePrefab(actorMail, _row);
                    APIGame.moduleManager.DispaterEventToModule("MailModule", "MailModule_MailDetail_show", actorMail);
                }
            });
        }

        /// <summary>
        /// Marks the cell as removing, drops its row from the parent's list and table, then hides
        /// the cell.
        /// </summary>
        public void RemoveSelf()
        {
            this.isRemoving = true;
            Sequence sequence = DOTween.Sequence();
            this._mailMainView.DeleteCellByRow(_row);
            _elementRectTransform.gameObject.SetActive(false);
        }
    }
}
