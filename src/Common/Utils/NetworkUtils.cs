using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;

/// <summary>
/// Network helpers: finds the fastest of several mirrors of one service.
/// </summary>
public static class NetworkUtils
{
    private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    /// <summary>
    /// Asks every url at once and calls back, on the main thread, with the first that answers.
    /// No callback when none answers.
    /// </summary>
    public static void CheckUrlsAccessSpeed(List<string> urls, Action<string> callback)
    {
        bool answered = false;
        object sync = new object();
        foreach (string url in urls)
        {
            if (string.IsNullOrEmpty(url))
                continue;
            string candidate = url;
            Loom.RunAsync(() =>
            {
                Stopwatch watch = Stopwatch.StartNew();
                try
                {
                    using (HttpResponseMessage response = _client.GetAsync(candidate).Result)
                    {
                        if (!response.IsSuccessStatusCode)
                            return;
                    }
                }
                catch (Exception e)
                {
                    Log.Debug("URL not reached:", candidate, e.Message);
                    return;
                }
                lock (sync)
                {
                    if (answered)
                        return;
                    answered = true;
                }
                Log.Debug("URL fastest:", candidate, watch.ElapsedMilliseconds);
                Loom.QueueOnMainThread(() => callback(candidate));
            });
        }
    }
}
