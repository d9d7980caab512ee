/*
 * Opens the device's mail client with a prefilled message by building a mailto URL and passing it
 * to Application.OpenURL. SendSupportEmail gathers the support address, a localized subject and a
 * localized body of account and device details, and hands them to Send, which escapes the subject
 * and body first.
 */
using UnityEngine;
using System;

public static class SendEmail
{
    private const string STR_FORMAT = "mailto:{0}?subject={1}&body={2}";

    public static void Send(string _address, string _title, string _content)
    {
        // Only the subject and body are escaped; the address goes into the URL as given.
        _title = MyEscapeURL(_title);
        _content = MyEscapeURL(_content);
        string url = string.Format(STR_FORMAT, _address, _title, _content);
        Log.Debug(url);
        UnityEngine.Application.OpenURL(url);
    }

    public static string MyEscapeURL(string url)
    {
        string newurl = url.Replace("\n", "<br>");
        newurl = WWW.EscapeURL(newurl);
        newurl = newurl.Replace("+", "%20");
        return newurl;
    }

    public static void SendSupportEmail()
    {
        var curLan = string.Empty;
        // Finds the display name of the active language; curLan stays empty if no configured entry
        // matches.
        for (var i = 0; i < APIGame.languageManager.config.languages.Count; i++)
        {
            var lan = APIGame.languageManager.config.languages[i];
            if (lan.language == APIGame.languageManager.language)
            {
                curLan = lan.name;
                break;
            }
        }

        var body = APIGame.LOC_TEXT_N("EMAIL_002"
            , GameConfig.Channel.name
            , GameData.actor.id
            , GameData.actor.level
            , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            , TimeUtil.Format(TimeUtil.ServerDate, "yyyy-MM-dd HH:mm:ss", false)
            , GameConfig.Channel.showVersion
            , curLan
            , GameUtil.GetUDID());
        Send(GameConfig.Channel.supportEmailAddress, APIGame.LOC_TEXT("EMAIL_001"), body);
    }

}
