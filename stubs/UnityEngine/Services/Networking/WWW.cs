// Stand-in for UnityEngine: WWW, a download started at construction (HttpClient, or the disk for file://), finished on a later frame; a coroutine may yield it.
using System;
using System.Collections.Generic;
using System.Net;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly HttpTransfer m_Transfer = new HttpTransfer();
        private bool m_Done;
        private string m_Text;
        private AssetBundle m_AssetBundle;
        private Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url)
        {
            m_Transfer.Url = url;
            m_Transfer.Method = "GET";
            m_Transfer.Start();
            FramePump.Add(Publish);
        }

        private bool Publish()
        {
            if (!m_Transfer.Arrived)
            {
                return false;
            }
            m_Headers = new Dictionary<string, string>(m_Transfer.ResponseHeaders, StringComparer.OrdinalIgnoreCase);
            m_Done = true;
            return true;
        }

        public override bool keepWaiting
        {
            get { return !m_Done; }
        }

        public string url
        {
            get { return m_Transfer.Url; }
        }

        public bool isDone
        {
            get { return m_Done; }
        }

        public float progress
        {
            get { return m_Done ? 1f : m_Transfer.Progress; }
        }

        // Null on success; the failure (connection, missing file, HTTP status line for >= 400) otherwise.
        public string error
        {
            get { return m_Done ? m_Transfer.Error : null; }
        }

        public byte[] bytes
        {
            get { return m_Done ? m_Transfer.Data : new byte[0]; }
        }

        public string text
        {
            get
            {
                if (!m_Done)
                {
                    return string.Empty;
                }
                if (m_Text == null)
                {
                    m_Text = HttpTransfer.DecodeText(m_Transfer.Data);
                }
                return m_Text;
            }
        }

        // The response headers, plus "STATUS" holding the status line.
        public Dictionary<string, string> responseHeaders
        {
            get { return m_Headers; }
        }

        // Puts the downloaded image into the texture; nothing is drawn here, so its pixels are not decoded.
        public void LoadImageIntoTexture(Texture2D texture)
        {
        }

        // The bundle behind the URL: for file:// the bundle folder on disk (see AssetBundle.LoadFromFile),
        // otherwise the downloaded bytes read as a zip of the bundle's files. Loaded once; null until done.
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Done)
                {
                    return null;
                }
                if (m_AssetBundle == null)
                {
                    if (m_Transfer.LocalPath != null)
                    {
                        m_AssetBundle = AssetBundle.LoadFromFile(m_Transfer.LocalPath);
                    }
                    else
                    {
                        m_AssetBundle = AssetBundle.FromBytes(m_Transfer.Data, LastSegment(url));
                    }
                }
                return m_AssetBundle;
            }
        }

        private static string LastSegment(string address)
        {
            Uri uri;
            if (Uri.TryCreate(address, UriKind.Absolute, out uri) && uri.Segments.Length > 0)
            {
                return Uri.UnescapeDataString(uri.Segments[uri.Segments.Length - 1].TrimEnd('/'));
            }
            return address;
        }

        public void Dispose()
        {
            if (!m_Transfer.Arrived)
            {
                m_Transfer.Abort();
            }
        }

        // URL-encodes UTF-8 text, spaces as '+'.
        public static string EscapeURL(string s)
        {
            if (s == null)
            {
                return null;
            }
            return WebUtility.UrlEncode(s);
        }
    }
}
