// Stand-in for the Helpshift support SDK's example script: each call shows nothing and keeps what it was given, readable through LastCall and LastCallArguments.
using System;
using System.Collections.Generic;

public class HelpshiftExampleScript
{
    private static HelpshiftExampleScript _instance;

    public static HelpshiftExampleScript Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HelpshiftExampleScript();
            }
            return _instance;
        }
    }

    // Called with the unread message count; no help desk is reachable, so it is never raised here.
    public Action<string> didReceiveUnreadMessageCountCallBack;

    // Stand-in only: the name of the last call and the arguments it was given (dictionaries copied as they were then).
    public string LastCall { get; private set; }

    public object[] LastCallArguments { get; private set; }

    public void SetLanguage(string language)
    {
        Record("SetLanguage", language);
    }

    public void Login(string identifier, string name)
    {
        Record("Login", identifier, name);
    }

    public void UpdateMetaData(Dictionary<string, object> metaData)
    {
        Record("UpdateMetaData", Copy(metaData));
    }

    public void onShowFAQsClick()
    {
        Record("onShowFAQsClick");
    }

    public void onShowConversationClick()
    {
        Record("onShowConversationClick");
    }

    public void onShowFAQSectionClick(int sectionPublishId)
    {
        Record("onShowFAQSectionClick", sectionPublishId);
    }

    public void registerForPush(string id)
    {
        Record("registerForPush", id);
    }

    public void registerDeviceToken(string token)
    {
        Record("registerDeviceToken", token);
    }

    public void handlePushNotification(Dictionary<string, object> pushData)
    {
        Record("handlePushNotification", Copy(pushData));
    }

    private void Record(string call, params object[] arguments)
    {
        LastCall = call;
        LastCallArguments = arguments;
    }

    private static Dictionary<string, object> Copy(Dictionary<string, object> data)
    {
        return data == null ? null : new Dictionary<string, object>(data);
    }
}
