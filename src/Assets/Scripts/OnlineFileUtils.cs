/*
 * Loads web images as sprites and hands them to a callback. LoadSprite answers from a cache keyed
 * by url, or starts a Download coroutine on Game.Mono. Download fetches the bytes, reads the pixel
 * size with ReadImageSize, builds a texture and a sprite, caches the sprite by url and passes it
 * on. A network error or an unrecognized header hands the callback null and caches nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 网络图片: sprites of images on the web (the data's http urls), downloaded once and kept by url.
/// A failed download hands the callback null.
/// </summary>
public static class OnlineFileUtils
{
    private static readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

    public static void LoadSprite(string url, Action<Sprite> callback)
    {
        Sprite sprite;
        // A cached sprite that Unity has destroyed compares equal to null, so its url is
        // downloaded again.
        if (_sprites.TryGetValue(url, out sprite) && sprite != null)
        {
            Utils.SafeInvoke(callback, sprite);
            return;
        }
        Game.Mono.StartCoroutine(Download(url, callback));
    }

    private static IEnumerator Download(string url, Action<Sprite> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Log.Warn("OnlineFileUtils download failed:", url, www.error);
            Utils.SafeInvoke<Sprite>(callback, null);
            yield break;
        }
        int width;
        int height;
        if (!ReadImageSize(www.bytes, out width, out height))
        {
            Log.Warn("OnlineFileUtils: not a PNG or JPEG image:", url);
            Utils.SafeInvoke<Sprite>(callback, null);
            yield break;
        }
        Texture2D texture = new Texture2D(width, height);
        www.LoadImageIntoTexture(texture);
        // The rect covers the whole texture at the header's size, with the pivot in the middle.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        _sprites[url] = sprite;
        Utils.SafeInvoke(callback, sprite);
    }

    // The pixel size written in a PNG header (IHDR) or a JPEG frame header (SOFn).
    private static bool ReadImageSize(byte[] data, out int width, out int height)
    {
        width = 0;
        height = 0;
        if (data == null)
        {
            return false;
        }
        if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
        {
            // PNG stores width and height as big-endian 32-bit values at bytes 16–19 and 20–23;
            // bytes 00 00 02 80 give 640.
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return width > 0 && height > 0;
        }
        if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
        {
            int i = 2;
            // Bytes other than 0xFF are skipped one at a time. At a marker, the next two
            // big-endian bytes give the segment length, and i jumps past the marker and the
            // segment. The bound keeps i + 8 inside the array.
            while (i + 9 < data.Length)
            {
                if (data[i] != 0xFF)
                {
                    i++;
                    continue;
                }
                byte marker = data[i + 1];
                int length = (data[i + 2] << 8) | data[i + 3];
                bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (frame)
                {
                    // In a frame header, height comes before width, each as two big-endian bytes
                    // after the one-byte precision.
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return width > 0 && height > 0;
                }
                i += 2 + length;
            }
        }
        return false;
    }
}
