// Stand-in for UnityEngine: WWWForm, form fields sent as application/x-www-form-urlencoded UTF-8.
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        /// <summary>
        /// Fixed in this stub, which takes no binary fields; Unity's WWWForm switches to
        /// multipart/form-data once binary data is added.
        /// </summary>
        internal string ContentType
        {
            get { return "application/x-www-form-urlencoded"; }
        }

        // The encoded body: name=value pairs joined by '&', both sides URL-encoded.
        internal byte[] Encode()
        {
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> field in m_Fields)
            {
                if (body.Length > 0)
                {
                    body.Append('&');
                }
                body.Append(WebUtility.UrlEncode(field.Key));
                body.Append('=');
                body.Append(WebUtility.UrlEncode(field.Value));
            }
            return Encoding.UTF8.GetBytes(body.ToString());
        }
    }
}
