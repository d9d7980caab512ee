/*
 * Wraps a Helpshift support helper singleton. Init maps the game language to a Helpshift locale
 * and subscribes to unread-count updates, Login identifies the current actor, and Click refreshes
 * user metadata before opening either the FAQ list or the conversation. Unread counts arrive
 * through ReceiveCount, are stored as a string, and are forwarded to every UI callback registered
 * with SetDidReceiveUnreadMessageCountCallBack. metaData is one shared dictionary that keeps every
 * key ever set, so values added through AdddMetaData are sent again with each later update. Init
 * and Login return early when the channel disables Helpshift; the other entry points do not check
 * that flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class HelpShiftUtil
{
	/// <summary>
	/// Game language codes mapped to Helpshift locale codes; any language not listed falls back to
	/// the "en-US" entry.
	/// </summary>
	private static readonly Dictionary<string, string> languageList = new Dictionary<string, string>()
	{
		{"en-US","en"},
		{"zh-CN","zh-Hans"},
		{"zh-TW","zh-Hant"},
		{"de-DE","de"},
		{"fr-FR","fr"},
		{"ru-RU","ru"},
		{"it-IT","it"},
		{"es-ES","es"},
		{"pt-PT","pt"},
		{"ko-KR","ko"},
		{"ja-JP","ja"},
		{"th-TH","th"},
		{"id-ID","id"},
		{"ar-SA","ar"},
		{"tr-TR","tr"},
	};

	public static void Init()
	{
		if (GameConfig.Channel.disabledHelpShift)
		{
			return;
		}

		// Appends ReceiveCount to the existing delegate instead of replacing it, so other
		// subscribers keep receiving counts.
		HelpshiftExampleScript.Instance.didReceiveUnreadMessageCountCallBack = HelpshiftExampleScript.Instance.didReceiveUnreadMessageCountCallBack + ReceiveCount;
		if (languageList.ContainsKey(APIGame.languageManager.language)) {
			HelpshiftExampleScript.Instance.SetLanguage(languageList[APIGame.languageManager.language]);
		} else {
			HelpshiftExampleScript.Instance.SetLanguage(languageList["en-US"]);
		}
	}

	public static void Login()
	{
		if (GameConfig.Channel.disabledHelpShift)
		{
			return;
		}
		HelpshiftExampleScript.Instance.Login(GameData.actor.id.ToString(), GameData.actor.name);
	}

	public static void Click()
	{
		UpdateTag();

		// A "0" count means nothing is unread, so the FAQs open; otherwise the count is first
		// reset to "0" (which notifies listeners and clears the badge) and then the conversation
		// opens.
		if (count == "0")
		{
			HelpshiftExampleScript.Instance.onShowFAQsClick();
		}
		else
		{
			count = "0";
			HelpshiftExampleScript.Instance.onShowConversationClick();
		}
	}

	/// <summary>
	/// tagArr has one more entry than topupPointArr; its last tag "rx" covers totals at or above
	/// the final threshold.
	/// </summary>
	private static readonly string[] tagArr = new string[]{"r1", "r2", "r3", "r4", "r5", "r6", "r7", "r8", "rx"};
	private static readonly int[] topupPointArr = new int[]{20, 100, 200, 500, 1000, 2000, 5000, 20000};

	private static void UpdateTag()
	{
		metaData[ddnaUserId] = DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.UserID;
		metaData[memory_size] = SystemInfo.systemMemorySize;
		if (GameData.actor != null)
		{
			int topupPoints = GameData.actor.topupPoints;
			// Actors with no top-up get no tag here, and a tag set by an earlier call stays in
			// metaData.
			if (topupPoints > 0)
			{
				string curtag = string.Empty;
				// Picks the first threshold the total is below: 150 points is not below 20 or 100
				// but is below 200, giving index 2 and tag "r3"; 20000 or more matches nothing and
				// falls through to "rx".
				for (int i = 0; i < topupPointArr.Length; ++i)
				{
					if (topupPoints < topupPointArr[i])
					{
						curtag = tagArr[i];
						break;
					}
				}
				if (string.IsNullOrEmpty(curtag))
				{
					curtag = tagArr[tagArr.Length - 1];
				}
				metaData["hs-tags"] = new string[] {curtag};
			}

			metaData[createTime] = GameData.actor.createTime;
			metaData[serverId] = GameData.currentServer.id;
		}

		HelpshiftExampleScript.Instance.UpdateMetaData (metaData);
	}

	private static Dictionary<string,object> metaData = new Dictionary<string,object>();

	public static void AdddMetaData(string _key, object _data) {
		metaData[_key] = _data;
		HelpshiftExampleScript.Instance.UpdateMetaData (metaData);
	}

	public static string count
	{
		get{ return m_count; }
		// Only ReceiveCount and Click change the count, and each change notifies the callbacks
		// synchronously, even when the value is unchanged.
		private set
		{
			m_count = value;
			if (getCountCallBack !=null)
			{
				getCountCallBack(m_count);
			}
		}
	}

	private static string m_count = "0";

	private static Action<string> getCountCallBack;

	//获取按钮显示数字回调
	public static void SetDidReceiveUnreadMessageCountCallBack(Action<string> _action)
	{
		// Uses += so each call adds a listener; passing the same action twice makes it run twice
		// per update.
		getCountCallBack += _action;
	}

	private static void ReceiveCount(string _count)
	{
		count = _count;
	}

	public static void RegisterForPush(string _id)
	{
		HelpshiftExampleScript.Instance.registerForPush(_id);
	}

	public static void RegisterDeviceToken(string _token)
	{
		HelpshiftExampleScript.Instance.registerDeviceToken(_token);
	}

	public static void HandlePushNotification(Dictionary<string, object> hsPushData)
	{
		HelpshiftExampleScript.Instance.handlePushNotification(hsPushData);
	}

	private const string createTime = "create_time";
	private const string serverId = "server_id";

	private const string ddnaUserId = "ddna_user_id";
	private const string memory_size = "memory_size";
}
