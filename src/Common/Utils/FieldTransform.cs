using System;
using System.Collections.Generic;

/// <summary>
/// Turns the text fields of config rows into values: lists are separated by ';' unless told otherwise,
/// a money is "currencyId|amount", ids are looked up through DataHelper.
/// </summary>
public static class FieldTransform
{
    public const char ListSeparator = ';';

    /// <summary>
    /// The parts of text between the separators, trimmed; empty for null or empty text.
    /// </summary>
    public static string[] StringArrayTransform(this string text, char separator = ListSeparator)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new string[0];
        }
        string[] parts = text.Split(separator);
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = parts[i].Trim();
        }
        return parts;
    }

    public static int[] IntArrayTransform(string text, char separator = ListSeparator)
    {
        string[] parts = StringArrayTransform(text, separator);
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = Utils.CheckInt(parts[i]);
        }
        return result;
    }

    /// <summary>
    /// "currencyId|amount" as a Money; null for empty text.
    /// </summary>
    public static Money MoneyTransform(string text)
    {
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
        {
            return null;
        }
        return new Money(text.Trim());
    }

    /// <summary>
    /// A ';'-separated list of "currencyId|amount".
    /// </summary>
    public static List<Money> MoniesTransform(string text)
    {
        List<Money> result = new List<Money>();
        foreach (string part in StringArrayTransform(text))
        {
            Money money = MoneyTransform(part);
            if (money != null)
            {
                result.Add(money);
            }
        }
        return result;
    }

    /// <summary>
    /// A ';'-separated list of tag ids as the tags.
    /// </summary>
    public static List<Tag> TagsTransform(string text)
    {
        List<Tag> result = new List<Tag>();
        foreach (string part in StringArrayTransform(text))
        {
            if (part.Length == 0)
            {
                continue;
            }
            Tag tag = DataHelper.GetTag(Utils.CheckInt(part));
            if (tag != null)
            {
                result.Add(tag);
            }
        }
        return result;
    }

    /// <summary>
    /// A ';'-separated list of skill ids as the skills.
    /// </summary>
    public static List<Skill> SkillsTransform(string text)
    {
        List<Skill> result = new List<Skill>();
        foreach (string part in StringArrayTransform(text))
        {
            if (part.Length == 0)
            {
                continue;
            }
            Skill skill = DataHelper.GetSkill(Utils.CheckInt(part));
            if (skill != null)
            {
                result.Add(skill);
            }
        }
        return result;
    }

    /// <summary>
    /// "level|amount" as the weekly event's open condition; null for empty text.
    /// </summary>
    public static WeeklyEventOpenCondition WeeklyEventOpenConditionTransform(string text)
    {
        int[] values = IntArrayTransform(text, '|');
        if (values.Length == 0)
        {
            return null;
        }
        WeeklyEventOpenCondition condition = new WeeklyEventOpenCondition();
        condition.level = values[0];
        condition.amount = values.Length > 1 ? values[1] : 0;
        return condition;
    }
}
