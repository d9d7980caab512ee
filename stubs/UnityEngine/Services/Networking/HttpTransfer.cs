// Stand-in for UnityEngine: the shared transfer behind WWW and UnityWebRequest (HttpClient on a background task, file:// read from disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class HttpTransfer
    {
        private static readonly HttpClient Client = CreateClient();

        private readonly object m_Sync = new object();
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private volatile bool m_Arrived;
        private long m_BytesReceived;
        private long m_BytesExpected = -1;

        public string Method;
        public string Url;
        public byte[] Body;
        public string ContentType;
        public readonly Dictionary<string, string> RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // Seconds; 0 means wait for ever.
        public int TimeoutSeconds;

        // Results, valid once Arrived is true.
        public long StatusCode;
        public string StatusLine;
        public byte[] Data = new byte[0];
        public string Error;
        public bool IsNetworkError;
        public bool IsHttpError;
        public readonly Dictionary<string, string> ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // The local path of a file:// request (null for http).
        public string LocalPath;

        public bool Started { get; private set; }
        public bool Arrived { get { return m_Arrived; } }

        private static HttpClient CreateClient()
        {
            HttpClientHandler handler = new HttpClientHandler();
            handler.AllowAutoRedirect = true;
            handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            HttpClient client = new HttpClient(handler);
            client.Timeout = Timeout.InfiniteTimeSpan;
            return client;
        }

        // Fraction of the body received so far (0 while unknown, 1 once arrived).
        public float Progress
        {
            get
            {
                if (m_Arrived)
                {
                    return 1f;
                }
                long expected = Interlocked.Read(ref m_BytesExpected);
                if (expected <= 0)
                {
                    return 0f;
                }
                return Math.Min(1f, (float)Interlocked.Read(ref m_BytesReceived) / expected);
            }
        }

        // UTF-8 text of a body, without a leading byte order mark.
        public static string DecodeText(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }

        public void Start()
        {
            lock (m_Sync)
            {
                if (Started)
                {
                    return;
                }
                Started = true;
            }
            Task.Run(Run);
        }

        public void Abort()
        {
            m_Cancel.Cancel();
        }

        private async Task Run()
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(Url, UriKind.Absolute, out uri))
                {
                    Fail("Malformed URL: " + Url);
                    return;
                }
                if (uri.IsFile)
                {
                    ReadFile(uri);
                    return;
                }
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                {
                    Fail("Unsupported protocol: " + uri.Scheme);
                    return;
                }
                await Fetch(uri);
            }
            catch (Exception e)
            {
                Fail(e.Message);
            }
            finally
            {
                m_Arrived = true;
            }
        }

        private void Fail(string error)
        {
            Error = error;
            IsNetworkError = true;
            StatusCode = 0;
        }

        private void ReadFile(Uri uri)
        {
            LocalPath = uri.LocalPath;
            if (File.Exists(LocalPath))
            {
                Data = File.ReadAllBytes(LocalPath);
                Interlocked.Exchange(ref m_BytesExpected, Data.Length);
                Interlocked.Exchange(ref m_BytesReceived, Data.Length);
            }
            else if (!Directory.Exists(LocalPath))
            {
                Fail("Couldn't open file " + LocalPath);
            }
        }

        private async Task Fetch(Uri uri)
        {
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(m_Cancel.Token))
            {
                if (TimeoutSeconds > 0)
                {
                    timeout.CancelAfter(TimeSpan.FromSeconds(TimeoutSeconds));
                }
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(Method ?? "GET"), uri))
                {
                    if (Body != null)
                    {
                        request.Content = new ByteArrayContent(Body);
                        if (ContentType != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", ContentType);
                        }
                    }
                    foreach (KeyValuePair<string, string> header in RequestHeaders)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    try
                    {
                        using (HttpResponseMessage response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, timeout.Token))
                        {
                            await ReadResponse(response, timeout.Token);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        Fail(m_Cancel.IsCancellationRequested ? "Request aborted" : "Request timeout");
                    }
                    catch (HttpRequestException e)
                    {
                        Fail(DescribeNetworkError(e));
                    }
                }
            }
        }

        private async Task ReadResponse(HttpResponseMessage response, CancellationToken token)
        {
            StatusCode = (long)response.StatusCode;
            StatusLine = "HTTP/" + response.Version.ToString(2) + " " + StatusCode + " " + response.ReasonPhrase;
            ResponseHeaders["STATUS"] = StatusLine;
            foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
            {
                ResponseHeaders[header.Key] = string.Join(", ", header.Value);
            }
            foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
            {
                ResponseHeaders[header.Key] = string.Join(", ", header.Value);
            }
            long? length = response.Content.Headers.ContentLength;
            if (length.HasValue)
            {
                Interlocked.Exchange(ref m_BytesExpected, length.Value);
            }
            using (Stream stream = await response.Content.ReadAsStreamAsync(token))
            using (MemoryStream buffer = new MemoryStream())
            {
                byte[] chunk = new byte[16384];
                int read;
                while ((read = await stream.ReadAsync(chunk, 0, chunk.Length, token)) > 0)
                {
                    buffer.Write(chunk, 0, read);
                    Interlocked.Add(ref m_BytesReceived, read);
                }
                Data = buffer.ToArray();
            }
            if (StatusCode >= 400)
            {
                IsHttpError = true;
                Error = StatusLine;
            }
        }

        private static string DescribeNetworkError(HttpRequestException e)
        {
            switch (e.HttpRequestError)
            {
                case HttpRequestError.NameResolutionError:
                    return "Cannot resolve destination host";
                case HttpRequestError.ConnectionError:
                    return "Cannot connect to destination host";
                case HttpRequestError.SecureConnectionError:
                    return "Unable to complete SSL connection";
                default:
                    return e.Message;
            }
        }
    }
}
