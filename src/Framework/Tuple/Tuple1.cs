/// <summary>
/// The game's own tuple of 1 value (First): a plain holder of values, handed to views as their data.
/// </summary>
public class Tuple<T1>
{
    public Tuple(T1 first)
    {
        First = first;
    }

    public T1 First { get; private set; }
}
