using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Times in milliseconds since 1970-01-01 UTC: the device's now, the server's now (the device's corrected by
/// GameData.dtTime, set at login from the server's systemTime), conversions to dates, and the texts of
/// countdowns and dates. Server dates are shown in the device's time zone.
/// </summary>
public static class TimeUtil
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private static long _origin = -1;
    private static long _lastRealtime;

    /// <summary>
    /// Now on the device, in ms since 1970. The clock is read once; after that it moves with the player
    /// loop's real time (Time.realtimeSinceStartup), so a run that drives the frames drives this clock too.
    /// </summary>
    public static long Milliseconds
    {
        get
        {
            long realtime = (long)(Time.realtimeSinceStartup * 1000d);
            if (_origin < 0)
            {
                _origin = (long)(DateTime.UtcNow - Epoch).TotalMilliseconds - realtime;
            }
            else if (realtime < _lastRealtime)
            {
                // Engine.Reset started the real time again: the clock carries on from where it was
                _origin += _lastRealtime - realtime;
            }
            _lastRealtime = realtime;
            return _origin + realtime;
        }
    }

    /// <summary>
    /// Now on the server, in ms since 1970.
    /// </summary>
    public static long ServerMilliseconds
    {
        get { return Milliseconds + GameData.dtTime; }
    }

    public static DateTime ServerUtcDate
    {
        get { return Epoch.AddMilliseconds(ServerMilliseconds); }
    }

    public static DateTime ServerDate
    {
        get { return MillisecondsToServerDate(ServerMilliseconds); }
    }

    public static DateTime MillisecondsToServerDate(long milliseconds)
    {
        return Epoch.AddMilliseconds(milliseconds).ToLocalTime();
    }

    public static DateTime MillisecondsToDate(long milliseconds)
    {
        return Epoch.AddMilliseconds(milliseconds).ToLocalTime();
    }

    /// <summary>
    /// The date in ms since 1970 (a date of unspecified kind is taken as local).
    /// </summary>
    public static long DateToMilliseconds(DateTime date)
    {
        return (long)(date.ToUniversalTime() - Epoch).TotalMilliseconds;
    }

    /// <summary>
    /// The same day as date at hour:minute:second.
    /// </summary>
    public static DateTime ChangeDateTime(DateTime date, int hour, int minute, int second)
    {
        return date.Date.AddHours(hour).AddMinutes(minute).AddSeconds(second);
    }

    /// <summary>
    /// How long ago, from a span in ms: "45s ago", "12m ago", "3h ago", "2d ago".
    /// </summary>
    public static string Format(long milliseconds)
    {
        long seconds = Math.Max(0L, milliseconds) / 1000L;
        if (seconds < 60L)
        {
            return seconds + "s ago";
        }
        if (seconds < 3600L)
        {
            return seconds / 60L + "m ago";
        }
        if (seconds < 86400L)
        {
            return seconds / 3600L + "h ago";
        }
        return seconds / 86400L + "d ago";
    }

    /// <summary>
    /// ms since 1970 (or a span in ms) with a DateTime format. Unless local is set, the time is read as
    /// UTC, so a span under a day shows as itself ("HH:mm:ss", "mm:ss").
    /// </summary>
    public static string Format(long milliseconds, string format, bool local = false)
    {
        DateTime date = Epoch.AddMilliseconds(Math.Max(0L, milliseconds));
        return Format(local ? date.ToLocalTime() : date, format, false);
    }

    public static string Format(DateTime date, string format, bool local = false)
    {
        return (local ? date.ToLocalTime() : date).ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// ms since 1970 as a date in the device's time zone.
    /// </summary>
    public static string FormatLocalTime(long milliseconds, string format)
    {
        return MillisecondsToDate(milliseconds).ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A countdown in its two largest units: "2d 5h", "5h 12m", "12m 30s", "30s".
    /// </summary>
    public static string FormatCountdown(long milliseconds)
    {
        long total = Math.Max(0L, milliseconds) / 1000L;
        long days = total / 86400L;
        long hours = total % 86400L / 3600L;
        long minutes = total % 3600L / 60L;
        long seconds = total % 60L;
        if (days > 0)
        {
            return string.Format("{0}d {1}h", days, hours);
        }
        if (hours > 0)
        {
            return string.Format("{0}h {1}m", hours, minutes);
        }
        if (minutes > 0)
        {
            return string.Format("{0}m {1}s", minutes, seconds);
        }
        return string.Format("{0}s", seconds);
    }

    /// <summary>
    /// A countdown in whole days ("3d") while a day or more is left, then as hh:mm:ss.
    /// </summary>
    public static string FormatCountdownDay(long milliseconds)
    {
        long total = Math.Max(0L, milliseconds) / 1000L;
        long days = total / 86400L;
        if (days > 0)
        {
            return string.Format("{0}d", days);
        }
        return FormatHhmmss(milliseconds);
    }

    /// <summary>
    /// A countdown in whole seconds: "20".
    /// </summary>
    public static string FormatCountdownSeconds(long milliseconds)
    {
        return (Math.Max(0L, milliseconds) / 1000L).ToString();
    }

    /// <summary>
    /// A span in ms as "1d 02:03:04" (the days only when there are some).
    /// </summary>
    public static string FormatDdHhmmss(long milliseconds)
    {
        long total = Math.Max(0L, milliseconds) / 1000L;
        long days = total / 86400L;
        string hhmmss = string.Format("{0:00}:{1:00}:{2:00}", total % 86400L / 3600L, total % 3600L / 60L, total % 60L);
        return days > 0 ? string.Format("{0}d {1}", days, hhmmss) : hhmmss;
    }

    /// <summary>
    /// A span in ms as "hh:mm:ss", the hours counting past 24.
    /// </summary>
    public static string FormatHhmmss(long milliseconds)
    {
        long total = Math.Max(0L, milliseconds) / 1000L;
        return string.Format("{0:00}:{1:00}:{2:00}", total / 3600L, total % 3600L / 60L, total % 60L);
    }

    /// <summary>
    /// A span in whole seconds as "mm:ss", the minutes counting past 60.
    /// </summary>
    public static string FormatSeconds(long seconds)
    {
        long total = Math.Max(0L, seconds);
        return string.Format("{0:00}:{1:00}", total / 60L, total % 60L);
    }
}
