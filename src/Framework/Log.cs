/*
 * Static logging helpers that prefix messages with a local timestamp and send them to Unity's
 * console at debug, warning or error level. When Remember is on, each timestamped message is also
 * appended to an in-memory buffer. WriteToLog separately appends text to a file under a relative
 * Log folder.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Log
{
    public static bool Remember = false;

    /// <summary>
    /// Starts with a "reportLog:" header and an initial capacity of 100K characters; the
    /// StringBuilder still grows past that.
    /// </summary>
    public static StringBuilder rememberMsg = new StringBuilder("reportLog:", 1024 * 100);
    /// <summary>
    /// Resets the buffer whether remembering is being switched on or off, discarding text captured
    /// earlier.
    /// </summary>
    public static void RememberLog(bool remember)
    {
        Remember = remember;
        rememberMsg = new StringBuilder("reportLog:", 1024 * 100);
    }

    private static string MessagesToString(object[] messages)
    {
        var strings = new string[messages.Length];

        for (int i = 0; i < messages.Length; i++)
        {
            strings[i] = messages[i] == null ? "<NULL>" : messages[i].ToString();
        }

        // Example: messages (5, null) become "[timestamp]: 5    <NULL>", with items joined by four
        // spaces.
        string message = string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}]: {1}", DateTime.Now, string.Join("    ", strings));
        if (Remember) rememberMsg.AppendLine(message);
        return message;
    }
    
    public static void Debug(params object[] messages)
    {
        UnityEngine.Debug.Log(MessagesToString(messages));
    }

    /// <summary>
    /// Passes the format straight to Unity, so no timestamp is added and the message is not
    /// captured in rememberMsg.
    /// </summary>
    public static void DebugFormat(string _str, params object[] messages)
    {
        UnityEngine.Debug.LogFormat(_str, messages);
    }

    public static void Warn(params object[] messages)
    {
        UnityEngine.Debug.LogWarning(MessagesToString(messages));
    }

    public static void Error(params object[] messages)
    {
        UnityEngine.Debug.LogError(MessagesToString(messages));
    }

    public static void WriteToLog(string fileName, string constant)
    {
        // Relative to the process working directory; the folder is created on first use.
        string basePath = "Log/";
        DirectoryInfo folder = new DirectoryInfo(basePath);
        if (!folder.Exists)
        {
            folder.Create();
        }
        FileInfo fi = new FileInfo(Path.Combine(basePath, fileName + ".txt"));
        // AppendText creates the file if it is absent and appends otherwise. Disposing the writer
        // flushes the line.
        using (StreamWriter sw = fi.AppendText())
        {
            sw.WriteLine(constant);
        }
    }
}
