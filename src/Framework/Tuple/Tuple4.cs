/// <summary>
/// The game's own tuple of 4 values (First to Fourth): a plain holder of values, handed to views as their data.
/// </summary>
public class Tuple<T1, T2, T3, T4>
{
    public Tuple(T1 first, T2 second, T3 third, T4 fourth)
    {
        First = first;
        Second = second;
        Third = third;
        Fourth = fourth;
    }

    public T1 First { get; private set; }

    public T2 Second { get; private set; }

    public T3 Third { get; private set; }

    public T4 Fourth { get; private set; }
}
