/*
 * Static helpers shared across the game: UTF-8 conversion for the protocol's byte-array text, time
 * and hash helpers, and the key=value parsing behind StoredData's settings.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class Utility
{
    // UTF-8, up to the first 0
    public static string BytesToString(byte[] bytes)
    {
        // With no 0 the whole array is decoded; {0x68, 0x69, 0, 0x41} gives "hi".
        int length = Array.IndexOf(bytes, (byte)0);
        return Encoding.UTF8.GetString(bytes, 0, length < 0 ? bytes.Length : length);
    }

    public static byte[] StringToBytes(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    // 32 hex characters
    public static string CreateRandomString()
    {
        return Guid.NewGuid().ToString("N");
    }

    public static void DebugStr(string text)
    {
        Debug.Log(text);
    }

    public static string GetDataPath()
    {
        return Application.persistentDataPath + "/";
    }

    // Unix seconds
    public static long GetNowUTC()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    // decodes \uXXXX escapes
    public static string GetStringFromUnicode(string text)
    {
        return Regex.Replace(text, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
    }

    // hex
    public static string MD5Encrypt(string text)
    {
        // Upper-case hex, 32 characters for the 16-byte digest.
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    public static string UTCToTimeString(int utc, string format)
    {
        // Uses the device's local time zone, so the same utc can give different text on different
        // devices.
        return DateTimeOffset.FromUnixTimeSeconds(utc).LocalDateTime.ToString(format);
    }

    // the key=value lines of a text resource
    public static Hashtable ReadKeyValues(string path)
    {
        Hashtable values = new Hashtable();
        foreach (string line in ((TextAsset)Resources.Load(path)).text.Split('\n'))
        {
            int equals = line.IndexOf('=');
            if (equals > 0)
            {
                // Lines with no '=' or starting with one are skipped, a later duplicate key wins,
                // and Trim drops a trailing \r; "a = b=c" gives key a with value b=c.
                values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }
        return values;
    }

    public static void UnloadAndGC()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
