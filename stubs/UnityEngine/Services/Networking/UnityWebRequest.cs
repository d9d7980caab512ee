// Stand-in for UnityEngine.Networking: UnityWebRequest, real HTTP through HttpClient; the response is published on a later frame.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private readonly HttpTransfer m_Transfer = new HttpTransfer();
        private UnityWebRequestAsyncOperation m_Operation;
        private DownloadHandler m_DownloadHandler;
        private bool m_Done;

        private UnityWebRequest(string url, string method)
        {
            m_Transfer.Url = url;
            m_Transfer.Method = method;
        }

        // A POST of the form's fields, urlencoded, with a buffer for the response.
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST");
            if (formData != null)
            {
                request.m_Transfer.Body = formData.Encode();
                request.m_Transfer.ContentType = formData.ContentType;
            }
            request.m_DownloadHandler = new DownloadHandler();
            return request;
        }

        public string url
        {
            get { return m_Transfer.Url; }
        }

        // Seconds before the request gives up; 0 waits for ever.
        public int timeout
        {
            get { return m_Transfer.TimeoutSeconds; }
            set
            {
                if (m_Transfer.Started)
                {
                    throw new InvalidOperationException("UnityWebRequest has already been sent; its timeout cannot change.");
                }
                m_Transfer.TimeoutSeconds = Math.Max(0, value);
            }
        }

        public DownloadHandler downloadHandler
        {
            get { return m_DownloadHandler; }
        }

        public bool isDone
        {
            get { return m_Done; }
        }

        // The response status (0 until a response arrives or when none could be had).
        public long responseCode
        {
            get { return m_Done ? m_Transfer.StatusCode : 0; }
        }

        // What went wrong: a connection or timeout failure, or the status line of an HTTP error (>= 400); else null.
        public string error
        {
            get { return m_Done ? m_Transfer.Error : null; }
        }

        // True when the request failed without a usable response (no connection, timeout, abort).
        public bool isError
        {
            get { return m_Done && m_Transfer.IsNetworkError; }
        }

        // Starts the request on a background task; the returned operation is done once the response is published.
        public UnityWebRequestAsyncOperation Send()
        {
            if (m_Operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent.");
            }
            m_Operation = new UnityWebRequestAsyncOperation();
            m_Transfer.Start();
            FramePump.Add(Publish);
            return m_Operation;
        }

        private bool Publish()
        {
            if (!m_Transfer.Arrived)
            {
                m_Operation.Report(m_Transfer.Progress);
                return false;
            }
            if (m_DownloadHandler != null)
            {
                m_DownloadHandler.Fill(m_Transfer.Data);
            }
            m_Done = true;
            m_Operation.Finish();
            return true;
        }

        public void Dispose()
        {
            if (!m_Transfer.Arrived)
            {
                m_Transfer.Abort();
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }

        internal void Report(float progress)
        {
            SetProgress(progress);
        }

        internal void Finish()
        {
            SetDone();
        }
    }

    // Keeps the response body: bytes as received, text decoded as UTF-8.
    public class DownloadHandler
    {
        private byte[] m_Data;
        private string m_Text;

        internal void Fill(byte[] data)
        {
            m_Data = data;
            m_Text = null;
        }

        public byte[] data
        {
            get { return m_Data; }
        }

        public string text
        {
            get
            {
                if (m_Data == null)
                {
                    return null;
                }
                if (m_Text == null)
                {
                    m_Text = HttpTransfer.DecodeText(m_Data);
                }
                return m_Text;
            }
        }
    }
}
