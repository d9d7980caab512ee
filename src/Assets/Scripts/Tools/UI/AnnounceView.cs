/*
 * Shows a server announcement in a dialog and decides when it may close. Init must run first,
 * because it binds the text and button fields by fixed index from uiComponents. RefreshData then
 * takes a Tuple of the announcement and a close callback, fills the title and body, and keeps both
 * for later. Pressing OK, or any Close call, goes through OnClickOk: an unlocked announcement
 * closes at once, while a locked one is checked again with the server and closes only if the reply
 * is no longer locked. Two hidden digit buttons and a confirm button give a second way to close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AnnounceView : BigDialog
{
    public const string UI_RES_NAME = "AnnouncePanel";
    public UIButton _okButton;
    public UIButton _helpButton;
    public UIText _title;
    public UIText _content;
    public UIText _okText;
    /// <summary>
    /// Kept between RefreshData and OnClickOk; when null, OK closes straight away with no server
    /// check.
    /// </summary>
    private Announce _announce = null;
    /// <summary>
    /// Run by CloseAnnouce before the dialog closes, and passed on again when a locked announcement
    /// is refreshed so the same callback survives.
    /// </summary>
    private Action _onCloseCallback = null;

    #region author passward
    private Button passWard1;
    private Button passward2;
    private Button confirmButton;
    /// <summary>
    /// Digits entered so far through the two hidden buttons; cleared after every confirm press,
    /// whether it matched or not.
    /// </summary>
    private string passward_announce;
    #endregion
    public AnnounceView() : base()
    {
    }

    public override void Init()
    {
        base.Init();
        // Indexes follow the panel layout: texts 0 to 2 are the OK label, the content and the
        // title, and buttons 0 to 4 are OK, the two digit buttons, confirm and help.
        _title = uiComponents.texts[2] as UIText;
        _content = uiComponents.texts[1] as UIText;
        _okText = uiComponents.texts[0] as UIText;
        _okButton = uiComponents.buttons[0] as UIButton;

        passWard1 = uiComponents.buttons[1];
        passward2 = uiComponents.buttons[2];
        confirmButton = uiComponents.buttons[3];
        _helpButton = uiComponents.buttons[4] as UIButton;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // data is expected to be a Tuple<Announce, Action>, where First is the announcement and
        // Second is the close callback.
        var sourceData = data as Tuple<Announce, Action>;
        _okText.text = APIGame.LOC_TEXT("BASIC_TEACHING_006");
        _announce = sourceData.First;
        _onCloseCallback = sourceData.Second;

        // A null announcement still stores the callback but leaves the title and content text as
        // they were.
        if (_announce != null)
        {
            _title.text = _announce.title;
            _content.text = _announce.content;
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_okButton).onClick = OnClickOk;

        UIEventTrigger.Get(passWard1).onClick = OnClickPassWard1;
        UIEventTrigger.Get(passward2).onClick = OnClickPassWard2;
        UIEventTrigger.Get(confirmButton).onClick = OnClickconfirmButton;
        UIEventTrigger.Get(_helpButton).onClick = OnHelpButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_okButton).onClick = null;
        UIEventTrigger.Get(_helpButton).onClick = null;
        UIEventTrigger.Get(passWard1).onClick = null;
        UIEventTrigger.Get(passward2).onClick = null;
        UIEventTrigger.Get(confirmButton).onClick = null;
    }
    #region author passward interaction
    private void OnClickPassWard1(GameObject go)
    {
        if (string.IsNullOrEmpty(passward_announce))
            passward_announce = string.Empty;
        // Adding an int to a string appends its digit, so pressing the first button and then the
        // second builds "12".
        passward_announce += 1;
        Log.Debug("passward_announce_currentInput", passward_announce);
    }
    private void OnClickPassWard2(GameObject go)
    {
        if (string.IsNullOrEmpty(passward_announce))
            passward_announce = string.Empty;
        passward_announce += 2;
        Log.Debug("passward_announce_currentInput", passward_announce);
    }

    private void OnClickconfirmButton(GameObject go)
    {
        // Closes only when the collected digits equal the fixed sequence exactly, and this skips
        // the server lock check that OK applies.
        if (!string.IsNullOrEmpty(passward_announce) && passward_announce.Equals("1212"))
        {
            Log.Debug("passward_announce_correct:", passward_announce);
            CloseAnnouce();
        }
        // Reset happens on both outcomes, so a wrong attempt starts over from empty.
        passward_announce = string.Empty;
    }

    #endregion
    private void OnClickOk(GameObject obj)
    {
        // A locked announcement is not dismissed locally, and the server is asked again to decide.
        if (_announce != null && _announce.locked)
        {
            // The HUD shown here is removed first thing in the callback, whatever the response.
            HUDView.Show();
            GameService.CheckAnnounce(response =>
            {
                HUDView.Remove();
                Announce announce = null;
                try
                {
                    // A failed response, or a body that throws while decoding (logged below),
                    // leaves announce null.
                    announce = response.ok ? JSON.Decode<Announce>(response.dataAsText) : null;
                }
                catch (Exception e)
                {
                    Log.Error("CheckAnnounce exception:", e);
                }

                // A null result counts as unlocked, so a network or decode failure lets the dialog
                // close.
                if (announce == null || !announce.locked)
                {
                    CloseAnnouce();
                }
                else
                {
                    Toast.Show(APIGame.LOC_TEXT("ANNOUNCE_LOCK_STATUS"));
                    // While still locked, the dialog stays open and shows the newest announcement
                    // from the server, keeping the original callback.
                    RefreshData(Tuple.Create(announce, _onCloseCallback));
                }
            });
        }
        else
        {
            CloseAnnouce();
        }
    }

    private void OnHelpButton(GameObject go)
    {
        UIUtils.ShowHelpShift();
    }

    private void CloseAnnouce()
    {
        // The callback runs before the base dialog close.
        Utils.SafeInvoke(_onCloseCallback);
        base.Close();
    }

    public override void Close(GameObject closeBtnGo = null)
    {
        // Every close path, including a close button, is routed through the lock check, and
        // base.Close is reached only through CloseAnnouce.
        OnClickOk(closeBtnGo);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
