using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using FullSerializer;
using UnityEngine;

/// <summary>
/// General helpers: timeouts and intervals on the player loop, lenient number checks,
/// null-safe collection helpers (some also as extension methods), MD5 and a few formatters.
/// </summary>
public static class Utils
{
    #region Timers

    private class Timer
    {
        public long id;
        public Action action;
        public float delay;
        public float elapsed;
        public bool repeat;
        public bool ignoreTimeScale;
        public int createdFrame;
        public bool cleared;
    }

    private static readonly Dictionary<long, Timer> _timers = new Dictionary<long, Timer>();
    private static readonly List<Timer> _running = new List<Timer>();
    private static long _nextTimerId = 1;
    private static Runner _runner;
    private static int _lastFrame;

    /// <summary>
    /// Calls action once, delay seconds from now. The delay runs on game time (scaled by Time.timeScale)
    /// unless ignoreTimeScale is set. Returns an id for ClearTimeout (never 0 or -1).
    /// </summary>
    public static long SetTimeout(Action action, float delay, bool ignoreTimeScale = false)
    {
        return AddTimer(action, delay, false, ignoreTimeScale);
    }

    /// <summary>
    /// Calls action every interval seconds of game time until ClearInterval. Returns an id (never 0 or -1).
    /// </summary>
    public static long SetInterval(Action action, float interval)
    {
        return AddTimer(action, interval, true, false);
    }

    public static void ClearTimeout(long id)
    {
        RemoveTimer(id);
    }

    public static void ClearInterval(long id)
    {
        RemoveTimer(id);
    }

    private static long AddTimer(Action action, float delay, bool repeat, bool ignoreTimeScale)
    {
        CheckEngineReset();
        if (_runner == null)
        {
            _runner = new GameObject("Utils").AddComponent<Runner>();
            UnityEngine.Object.DontDestroyOnLoad(_runner.gameObject);
        }
        Timer timer = new Timer();
        timer.id = _nextTimerId++;
        timer.action = action;
        // A negative delay is treated as 0.
        timer.delay = delay < 0f ? 0f : delay;
        timer.repeat = repeat;
        timer.ignoreTimeScale = ignoreTimeScale;
        // The creating frame is recorded so the timer does not run in the same frame that set it,
        // even with a zero delay.
        timer.createdFrame = Time.frameCount;
        _timers[timer.id] = timer;
        return timer.id;
    }

    private static void RemoveTimer(long id)
    {
        Timer timer;
        if (_timers.TryGetValue(id, out timer))
        {
            // The cleared flag stops copies already in the frame's snapshot from running.
            timer.cleared = true;
            _timers.Remove(id);
        }
    }

    // Engine.Reset starts the frame count again: the timers of the old scene go with it.
    private static void CheckEngineReset()
    {
        if (Time.frameCount < _lastFrame)
        {
            // Timers of the old scene are marked cleared, in case a snapshot still holds them.
            foreach (Timer timer in _timers.Values)
            {
                timer.cleared = true;
            }
            _timers.Clear();
        }
        _lastFrame = Time.frameCount;
    }

    private static void OnFrame(float deltaTime)
    {
        CheckEngineReset();
        if (_timers.Count == 0)
        {
            return;
        }
        _running.Clear();
        // This snapshot lets actions set or clear timers while they run; new timers wait for a
        // later frame.
        _running.AddRange(_timers.Values);
        int frame = Time.frameCount;
        foreach (Timer timer in _running)
        {
            // a timer starts counting on the frame after the one that set it
            if (timer.cleared || timer.createdFrame == frame)
            {
                continue;
            }
            timer.elapsed += timer.ignoreTimeScale ? Time.unscaledDeltaTime : deltaTime;
            if (!timer.repeat)
            {
                if (timer.elapsed >= timer.delay)
                {
                    // The timer is removed before its action runs, so ClearTimeout on its own id
                    // does nothing and SetTimeout inside it gets a new timer.
                    RemoveTimer(timer.id);
                    Run(timer);
                }
                continue;
            }
            // A repeating timer with no interval runs once a frame, not in a loop.
            if (timer.delay <= 0f)
            {
                Run(timer);
                continue;
            }
            // After a long frame, missed intervals are caught up. E.g. with a 0.5 s interval, a
            // 1.2 s frame calls it twice and leaves 0.2 s. ClearInterval inside the action stops
            // the loop.
            while (!timer.cleared && timer.elapsed >= timer.delay)
            {
                timer.elapsed -= timer.delay;
                Run(timer);
            }
        }
        _running.Clear();
    }

    private static void Run(Timer timer)
    {
        if (timer.action == null)
        {
            return;
        }
        try
        {
            timer.action();
        }
        catch (Exception e)
        {
            // An exception is logged so the remaining timers of the frame still run.
            Debug.LogError(e.ToString());
        }
    }

    #endregion

    #region Checks

    /// <summary>
    /// The value as an int: numbers are cast, strings parsed (integer or decimal), anything else
    /// (null, "-", text) gives 0.
    /// </summary>
    public static int CheckInt<T>(T value)
    {
        // The long is cast to int unchecked, so values outside the int range wrap.
        return (int)CheckLong(value);
    }

    public static int CheckInt(this string value)
    {
        return (int)ParseLong(value);
    }

    /// <summary>
    /// The value as a long, by the same rules as CheckInt.
    /// </summary>
    public static long CheckLong<T>(T value)
    {
        object obj = value;
        if (obj == null)
        {
            return 0L;
        }
        if (obj is string)
        {
            // Strings, fsData and everything else meet the same parsing rules.
            return ParseLong((string)obj);
        }
        if (obj is fsData)
        {
            fsData data = (fsData)obj;
            if (data.IsInt64)
            {
                return data.AsInt64;
            }
            if (data.IsDouble)
            {
                return DoubleToLong(data.AsDouble);
            }
            if (data.IsBool)
            {
                return data.AsBool ? 1L : 0L;
            }
            if (data.IsString)
            {
                return ParseLong(data.AsString);
            }
            return 0L;
        }
        if (obj is bool)
        {
            return (bool)obj ? 1L : 0L;
        }
        if (obj is float || obj is double || obj is decimal)
        {
            return DoubleToLong(Convert.ToDouble(obj, CultureInfo.InvariantCulture));
        }
        if (obj is ulong)
        {
            // Values above long.MaxValue come out negative.
            return unchecked((long)(ulong)obj);
        }
        if (obj is IConvertible)
        {
            try
            {
                // Convert may throw, e.g. on overflow or a type without a number, and then the
                // text is parsed instead.
                return Convert.ToInt64(obj, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return ParseLong(obj.ToString());
            }
        }
        return ParseLong(obj.ToString());
    }

    public static long CheckLong(this string value)
    {
        return ParseLong(value);
    }

    private static long ParseLong(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return 0L;
        }
        text = text.Trim();
        long l;
        // The integer parse comes first, so large integers keep their exact value instead of
        // passing through double.
        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
        {
            return l;
        }
        double d;
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            // Decimal and exponent forms are truncated. E.g. "1.9" gives 1 and "1e3" gives 1000.
            return DoubleToLong(d);
        }
        return 0L;
    }

    private static long DoubleToLong(double d)
    {
        if (double.IsNaN(d) || double.IsInfinity(d))
        {
            return 0L;
        }
        // The cast truncates toward zero, so -2.7 gives -2.
        return (long)d;
    }

    /// <summary>
    /// True when the collection is null or has no element.
    /// </summary>
    public static bool IsEmpty<T>(this IEnumerable<T> source)
    {
        if (source == null)
        {
            return true;
        }
        // Known counts are used first, so a lazy sequence is started at most once and only its
        // first element is read.
        ICollection<T> collection = source as ICollection<T>;
        if (collection != null)
        {
            return collection.Count == 0;
        }
        ICollection plain = source as ICollection;
        if (plain != null)
        {
            return plain.Count == 0;
        }
        using (IEnumerator<T> e = source.GetEnumerator())
        {
            return !e.MoveNext();
        }
    }

    /// <summary>
    /// The number of elements; 0 for null.
    /// </summary>
    public static int Count<T>(IEnumerable<T> source)
    {
        if (source == null)
        {
            return 0;
        }
        ICollection<T> collection = source as ICollection<T>;
        if (collection != null)
        {
            return collection.Count;
        }
        int count = 0;
        foreach (T item in source)
        {
            count++;
        }
        return count;
    }

    #endregion

    #region Maps

    /// <summary>
    /// A new list of fn applied to each element (empty for null).
    /// </summary>
    public static List<TResult> Map<T, TResult>(this IEnumerable<T> source, Func<T, TResult> fn)
    {
        List<TResult> result = new List<TResult>();
        if (source == null)
        {
            return result;
        }
        foreach (T item in source)
        {
            result.Add(fn(item));
        }
        return result;
    }

    /// <summary>
    /// A new list of fn applied to each value of the dictionary.
    /// </summary>
    public static List<TResult> Map<TKey, TValue, TResult>(IDictionary<TKey, TValue> source, Func<TValue, TResult> fn)
    {
        return Map(source == null ? null : source.Values, fn);
    }

    /// <summary>
    /// Calls fn on each element (nothing for null).
    /// </summary>
    public static void Each<T>(this IEnumerable<T> source, Action<T> fn)
    {
        if (source == null)
        {
            return;
        }
        foreach (T item in source)
        {
            fn(item);
        }
    }

    /// <summary>
    /// The first element, or the default value when there is none.
    /// </summary>
    public static T First<T>(this T[] source)
    {
        return source == null || source.Length == 0 ? default(T) : source[0];
    }

    public static T First<T>(IEnumerable<T> source)
    {
        if (source == null)
        {
            return default(T);
        }
        foreach (T item in source)
        {
            return item;
        }
        return default(T);
    }

    /// <summary>
    /// The last element, or the default value when there is none.
    /// </summary>
    public static T Last<T>(IEnumerable<T> source)
    {
        if (source == null)
        {
            return default(T);
        }
        IList<T> list = source as IList<T>;
        if (list != null)
        {
            return list.Count == 0 ? default(T) : list[list.Count - 1];
        }
        T last = default(T);
        foreach (T item in source)
        {
            last = item;
        }
        return last;
    }

    /// <summary>
    /// The value for key, or the default value when the dictionary or key is null or the key is absent.
    /// </summary>
    public static TValue SafeGet<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
    {
        TValue value;
        if (dict == null || key == null || !dict.TryGetValue(key, out value))
        {
            return default(TValue);
        }
        return value;
    }

    /// <summary>
    /// The element at index, or the default value when the list is null or the index out of range.
    /// </summary>
    public static T SafeGet<T>(this IList<T> list, int index)
    {
        if (list == null || index < 0 || index >= list.Count)
        {
            return default(T);
        }
        return list[index];
    }

    /// <summary>
    /// A new dictionary with the entries of first, then those of second whose keys first lacks.
    /// </summary>
    public static Dictionary<TKey, TValue> ConcatDictionary<TKey, TValue>(IDictionary<TKey, TValue> first, IDictionary<TKey, TValue> second)
    {
        // The copy uses the default key comparer, not first's.
        Dictionary<TKey, TValue> result = first == null ? new Dictionary<TKey, TValue>() : new Dictionary<TKey, TValue>(first);
        if (second != null)
        {
            foreach (KeyValuePair<TKey, TValue> pair in second)
            {
                if (!result.ContainsKey(pair.Key))
                {
                    result.Add(pair.Key, pair.Value);
                }
            }
        }
        return result;
    }

    #endregion

    #region Misc

    public static void SafeInvoke(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void SafeInvoke<T>(Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }

    public static string ToSafeString(object obj)
    {
        return obj == null ? string.Empty : obj.ToString();
    }

    /// <summary>
    /// The MD5 of the UTF-8 bytes of input, as 32 hex digits.
    /// </summary>
    public static string MD5(string input, bool upperCase)
    {
        byte[] hash;
        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        {
            // A null input is hashed as the empty string.
            hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
        }
        StringBuilder sb = new StringBuilder(hash.Length * 2);
        string format = upperCase ? "X2" : "x2";
        foreach (byte b in hash)
        {
            sb.Append(b.ToString(format));
        }
        return sb.ToString();
    }

    private static readonly System.Random _random = new System.Random();

    public static int RandomInt()
    {
        return _random.Next();
    }

    private static readonly string[] SizeUnits = { "B", "KB", "MB", "GB", "TB" };

    /// <summary>
    /// A byte count as text, e.g. "12.5 MB".
    /// </summary>
    public static string ReadableSize(long bytes)
    {
        // Negative counts show as 0 B.
        double size = bytes < 0 ? 0 : bytes;
        int unit = 0;
        // TB is the largest unit, so larger counts stay in TB. E.g. 1536 gives "1.5 KB", 1023
        // gives "1023 B" and 13107200 gives "12.5 MB".
        while (size >= 1024d && unit < SizeUnits.Length - 1)
        {
            size /= 1024d;
            unit++;
        }
        return unit == 0
            ? string.Format(CultureInfo.InvariantCulture, "{0} {1}", (long)size, SizeUnits[unit])
            : string.Format(CultureInfo.InvariantCulture, "{0:0.#} {1}", size, SizeUnits[unit]);
    }

    #endregion

    // Calls OnFrame once a frame from a hidden object of the scene.
    private class Runner : MonoBehaviour
    {
        private void Update()
        {
            OnFrame(Time.deltaTime);
        }
    }
}
