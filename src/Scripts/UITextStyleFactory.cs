/*
 * Builds text styles from the name of the enum member and caches one per type in an instance
 * dictionary, so each name is parsed only once. CreateStyle picks the colour first. A six-digit
 * hex group set off by underscores or the ends of the name takes precedence; otherwise the colour
 * word found earliest in the lower-cased name is used. The font size is the first run of digits
 * within 12..72, read after the hex digits are removed. Any stroke word adds a translucent black
 * stroke colour. Both vector arguments are always (1,-1).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The text style table (UIText.styleFactory, installed by APIGame at start). Each style is made once from what
/// its UITextStyleType name says: a hex colour ("UI_Normal_6C3218_32") or a colour / rarity / state word
/// ("Green_24", "MAHJONG_NAME_EPIC", "BUTTON_GREY", "ERROR"), a font size (a number from 12 to 72), and a dark
/// stroke when the name asks for an outline, a stroke, a border or a shadow. Otherwise white, size 24, no stroke.
/// </summary>
public class UITextStyleFactory : IGetUITextStyle
{
    private const int DEFAULT_FONT_SIZE = 24;
    private const int MIN_FONT_SIZE = 12;
    private const int MAX_FONT_SIZE = 72;

    private static readonly Color BROWN = new Color(0.42f, 0.2f, 0.09f);
    private static readonly Color STROKE = new Color(0f, 0f, 0f, 0.8f);

    // Colour words, looked for in the lower-case style name; the one found first in the name wins.
    private static readonly KeyValuePair<string, Color>[] COLOR_WORDS =
    {
        new KeyValuePair<string, Color>("white", Color.white),
        new KeyValuePair<string, Color>("black", Color.black),
        new KeyValuePair<string, Color>("red", new Color(0.9f, 0.2f, 0.2f)),
        new KeyValuePair<string, Color>("green", new Color(0.3f, 0.85f, 0.3f)),
        new KeyValuePair<string, Color>("blue", new Color(0.3f, 0.6f, 1f)),
        new KeyValuePair<string, Color>("yellow", new Color(1f, 0.85f, 0.2f)),
        new KeyValuePair<string, Color>("orange", new Color(1f, 0.6f, 0.1f)),
        new KeyValuePair<string, Color>("purple", new Color(0.7f, 0.4f, 0.9f)),
        new KeyValuePair<string, Color>("grey", new Color(0.6f, 0.6f, 0.6f)),
        new KeyValuePair<string, Color>("gray", new Color(0.6f, 0.6f, 0.6f)),
        new KeyValuePair<string, Color>("brown", BROWN),
        new KeyValuePair<string, Color>("wood", BROWN),
        new KeyValuePair<string, Color>("gold", new Color(1f, 0.8f, 0.3f)),
        new KeyValuePair<string, Color>("cyan", new Color(0.2f, 0.9f, 0.9f)),
        new KeyValuePair<string, Color>("beige", new Color(0.96f, 0.9f, 0.75f)),
        new KeyValuePair<string, Color>("disable", new Color(0.6f, 0.6f, 0.6f)),
        new KeyValuePair<string, Color>("error", new Color(0.9f, 0.2f, 0.2f)),
        new KeyValuePair<string, Color>("success", new Color(0.3f, 0.85f, 0.3f)),
        new KeyValuePair<string, Color>("_win", new Color(0.3f, 0.85f, 0.3f)),
        new KeyValuePair<string, Color>("loss", new Color(0.9f, 0.2f, 0.2f)),
        new KeyValuePair<string, Color>("defeat", new Color(0.9f, 0.2f, 0.2f)),
        new KeyValuePair<string, Color>("uncommon", new Color(0.3f, 0.85f, 0.3f)),
        new KeyValuePair<string, Color>("common", Color.white),
        new KeyValuePair<string, Color>("normal", Color.white),
        new KeyValuePair<string, Color>("nomal", Color.white),
        new KeyValuePair<string, Color>("rare", new Color(0.3f, 0.6f, 1f)),
        new KeyValuePair<string, Color>("epic", new Color(0.7f, 0.4f, 0.9f)),
        new KeyValuePair<string, Color>("legend", new Color(1f, 0.6f, 0.1f)),
    };

    private static readonly string[] STROKE_WORDS = { "outline", "stroke", "strock", "border", "shadow" };

    /// <summary>
    /// Six hex digits at the start or after an underscore, followed by an underscore, the end, or
    /// the letters br; for UI_Normal_6C3218_32 the group is 6C3218.
    /// </summary>
    private static readonly Regex HEX_COLOR = new Regex("(?:^|_)([0-9A-Fa-f]{6})(?:_|$|br)");
    private static readonly Regex NUMBER = new Regex("[0-9]+");

    /// <summary>
    /// Holds one entry per style type asked for; entries are only added, never removed.
    /// </summary>
    private readonly Dictionary<UITextStyleType, UITextStyle> _styles = new Dictionary<UITextStyleType, UITextStyle>();

    public UITextStyle GetStyle(UITextStyleType type)
    {
        UITextStyle style;
        if (!_styles.TryGetValue(type, out style))
        {
            // A name that matches no rule still gets a white, size-24 style with a clear stroke,
            // so this path never stores null.
            style = CreateStyle(type.ToString());
            _styles[type] = style;
        }
        return style;
    }

    private static UITextStyle CreateStyle(string name)
    {
        var lower = name.ToLowerInvariant();

        var color = Color.white;
        var hex = HEX_COLOR.Match(name);
        if (hex.Success)
        {
            // Worked example for 6C3218: red 0x6C = 108, so 108/255 ≈ 0.42; green 0x32 = 50, ≈
            // 0.20; blue 0x18 = 24, ≈ 0.09.
            var rgb = int.Parse(hex.Groups[1].Value, NumberStyles.HexNumber);
            color = new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f);
        }
        else
        {
            // The earliest index in the name wins, and a tie goes to the word listed first because
            // the test is strictly less; for uncommon_text, uncommon sits at 0 and common at 2, so
            // the colour is green.
            var first = int.MaxValue;
            foreach (var word in COLOR_WORDS)
            {
                var index = lower.IndexOf(word.Key, StringComparison.Ordinal);
                if (index >= 0 && index < first)
                {
                    first = index;
                    color = word.Value;
                }
            }
        }

        var fontSize = DEFAULT_FONT_SIZE;
        // The hex digits are cut out first so they cannot be read as a size; UI_Normal_6C3218_32
        // leaves only 32, giving size 32.
        var digits = hex.Success ? name.Replace(hex.Groups[1].Value, string.Empty) : name;
        foreach (Match number in NUMBER.Matches(digits))
        {
            int value;
            // Numbers outside 12..72 are skipped rather than clamped, and a run too long for int
            // fails TryParse and is skipped as well; Title_2_30 skips 2 and takes 30.
            if (int.TryParse(number.Value, out value) && value >= MIN_FONT_SIZE && value <= MAX_FONT_SIZE)
            {
                fontSize = value;
                break;
            }
        }

        var strokeColor = Color.clear;
        foreach (var word in STROKE_WORDS)
        {
            // A plain substring test on the lower-cased name, so a stroke word inside a longer
            // word also counts; the loop stops at the first match because every word gives the
            // same colour.
            if (lower.Contains(word))
            {
                strokeColor = STROKE;
                break;
            }
        }

        return new UITextStyle(fontSize, color, strokeColor, new Vector2(1f, -1f), new Vector2(1f, -1f));
    }
}
