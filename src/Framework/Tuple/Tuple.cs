/// <summary>
/// Makes the game's tuples (not System.Tuple: this global type is found before the one `using System;` imports).
/// </summary>
public static class Tuple
{
    public static Tuple<T1> Create<T1>(T1 first)
    {
        return new Tuple<T1>(first);
    }

    public static Tuple<T1, T2> Create<T1, T2>(T1 first, T2 second)
    {
        return new Tuple<T1, T2>(first, second);
    }

    public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 first, T2 second, T3 third)
    {
        return new Tuple<T1, T2, T3>(first, second, third);
    }

    public static Tuple<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 first, T2 second, T3 third, T4 fourth)
    {
        return new Tuple<T1, T2, T3, T4>(first, second, third, fourth);
    }
}
