/// <summary>
/// The game's own tuple of 2 values (First, Second): a plain holder of values, handed to views as their data.
/// </summary>
public class Tuple<T1, T2>
{
    public Tuple(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }

    public T1 First { get; private set; }

    public T2 Second { get; private set; }
}
