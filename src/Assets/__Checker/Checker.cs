/*
 * Base for named condition checks: each subclass parses its string arguments and usually compares
 * an actor value through Compare, which accepts ==, <, <=, > and >= after trimming.
 */
using System;

abstract class Checker
{
    public static string name;

    public abstract bool Check(string[] args, object data);

    public static bool Compare<T>(T a, T b, string compareSymbol) where T : IComparable<T>
    {
        compareSymbol = compareSymbol.Trim();
        switch (compareSymbol)
        {
            case "==":
                return a.CompareTo(b) == 0;
            case "<":
                return a.CompareTo(b) < 0;
            case "<=":
                return a.CompareTo(b) <= 0;
            case ">":
                return a.CompareTo(b) > 0;
            case ">=":
                return a.CompareTo(b) >= 0;
        }
        // Any other symbol, such as != or an empty string, logs an error and fails the check.
        Log.Error(string.Format("!!!WARNING: Illicit compare symbol. ({0})", compareSymbol));
        return false;
    }
}
