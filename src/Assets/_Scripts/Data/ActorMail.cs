/*
 * Mail holds a message's content, and ActorMail holds its per-player delivery record with read and
 * attachment status. A FullSerializer converter maps the JSON key "params" onto parameters and
 * hands every other key to the base converter. Subject and content may be plain text or a JSON
 * object keyed by language. GetLocalSubject and GetLocalContent resolve the current language
 * first, then the configured default language.
 */
using System;
using System.Collections.Generic;
using FullSerializer;


[Serializable]
[fsObject(Converter = typeof(Mail.JsonConverter))]
public class Mail {

	/// <summary>
	/// This converter is needed because the wire name "params" differs from the property name
	/// parameters, so the default mapping would miss it.
	/// </summary>
	private class JsonConverter : ModelConverter<Mail> {

		protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref Mail model, string propName) {
			
			var result = fsResult.Success;
			
			fsData valueData = null;
			// A key that is missing, maps to null, or holds JSON null returns success untouched,
			// so the property keeps its default value.
			if (!data.TryGetValue(propName, out valueData) || valueData == null || valueData.IsNull) {
				return result;
			}
			
			switch (propName) {
				case "params":
					model.parameters = valueData.AsString;
					break;
				
				default:
					result += base.DeSerializeProperty(data, ref model, propName);
					break;
			}
			
			return result;
		}

	}

	public long id { get; set; }
	
	public int type { get; set; }

	public string code { get; set; }

	public string subject { get; set; }

	public string content { get; set; }

	public int iconUnreadType { get; set; }

	public int iconUnreadId { get; set; }

	public int iconReadType { get; set; }

	public int iconReadId { get; set; }

	public IdName sender { get; set; }

	public long createTime { get; set; }

	public string parameters { get; set; }

	public bool autoDelete { get; set; }

	public List<MailAttachment> attachments { get; set; }

	/// <summary>
	/// Returns empty for null or empty input. Returns the input unchanged when it is not valid JSON
	/// or not a JSON object. Otherwise returns the localized entry.
	/// </summary>
	private static string GetLocalValue (string str) {
		if (String.IsNullOrEmpty (str)) {
			return String.Empty;
		}
		fsData fsData;
		// Text that fails to parse is treated as already localized.
		var r = fsJsonParser.Parse (str, out fsData);
		if (r.Failed) {
			return str;
		}
		if (!fsData.IsDictionary) {
			return str;
		}
		// Example: with the current language "x", the input {"x":"Hello"} yields Hello. If that
		// entry is missing or empty, the default language's entry is tried next.
		var local = JSON.StringForKeyFromData (fsData, APIGame.languageManager.language);
		if (!String.IsNullOrEmpty(local)) {
			return local;
		}
		var defaultStr = JSON.StringForKeyFromData (fsData, APIGame.languageManager.config.defaultLanguage);
		if (!String.IsNullOrEmpty(defaultStr)) {
			return defaultStr;
		}
		// A JSON object with neither entry gives empty, not the raw string.
		return String.Empty;
	}

	public string GetLocalSubject() {
		return GetLocalValue (subject);
	}

	public string GetLocalContent() {
		return GetLocalValue (content);
	}
}


public class MailAttachment : Acquisition
{
	public long mailId { get; set; }
}


public class ActorMail
{
	/// <summary>
	/// 邮件状态 (status): unread, read.
	/// </summary>
	public static class Status
	{
		public const int NEW = 0;
		public const int READ = 1;
	}

	/// <summary>
	/// 附件状态 (attachmentStatus): no attachment, attachment to collect, attachment collected.
	/// </summary>
	public static class AttachmentStatus
	{
		public const int NONE = 0;
		public const int HAS = 1;
		public const int RECEIVED = 2;
	}

	public long id { get; set; }

	public long actorId { get; set; }

	public Mail mail { get; set; }

	public long receiveTime { get; set; }

	public int status { get; set; }

	public int attachmentStatus { get; set; }

}
