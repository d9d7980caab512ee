/*
 * Sends form-encoded POST requests and hands the outcome to a callback on a later frame. POST
 * copies the dictionary into a WWWForm, sets the timeout and starts WaitForRequest as a coroutine
 * on APIGame's instance. The coroutine waits for the transfer, then fills a ResponseResult with
 * the status and body bytes. On failure it logs the error and reports it to analytics. It disposes
 * the request and finally calls the handler, whether the request succeeded or failed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Form POSTs (application/x-www-form-urlencoded); the answer is handed over on a later frame.
/// </summary>
public class HttpManager
{
    /// <summary>
    /// Seconds, as UnityWebRequest.timeout counts them.
    /// </summary>
    public const int DEFAULT_TIME_OUT = 15;

    public void POST(string url, Dictionary<string, string> post, ResponseHandler handler, int timeout = DEFAULT_TIME_OUT)
    {
        WWWForm form = new WWWForm();
        // A null dictionary sends an empty form.
        if (post != null)
        {
            foreach (KeyValuePair<string, string> pair in post)
            {
                form.AddField(pair.Key, pair.Value);
            }
        }

        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.timeout = timeout;
        APIGame.Instance().StartCoroutine(WaitForRequest(request, handler));
    }

    private IEnumerator WaitForRequest(UnityWebRequest www, ResponseHandler handler)
    {
        yield return www.Send();

        ResponseResult result = new ResponseResult();
        result.statusCode = (int)www.responseCode;
        result.data = www.downloadHandler != null ? www.downloadHandler.data : null;
        if (www.isError || www.responseCode != 200)
        {
            result.ok = false;
            // When Unity gives no error text, the status stands in, e.g. a 204 answer yields "HTTP
            // 204".
            result.errorMessage = !string.IsNullOrEmpty(www.error) ? www.error : "HTTP " + www.responseCode;
            Log.Error("HttpManager POST got error:", www.url, www.responseCode, result.errorMessage);
            SendErrorMessageToDDNA(result.statusCode.ToString(), result.errorMessage, www.url);
        }
        else
        {
            result.ok = true;
        }
        // The body bytes were copied into the result above, before the request and its download
        // handler are released here.
        www.Dispose();

        // A null handler makes the request fire-and-forget.
        if (handler != null)
        {
            handler(result);
        }
    }

    // Reports a failed HTTP transfer (status code, error text, url) to the analytics.
    public static void SendErrorMessageToDDNA(string code, string error, string url)
    {
        if (APIGame.ddnaManager != null)
        {
            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_HTTP_ERROR", code, error, url);
        }
    }
}
