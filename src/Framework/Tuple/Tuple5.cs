/// <summary>
/// The game's own tuple of 5 values (First to Fifth): a plain holder of values, handed to views as their data.
/// </summary>
public class Tuple<T1, T2, T3, T4, T5>
{
    public Tuple(T1 first, T2 second, T3 third, T4 fourth, T5 fifth)
    {
        First = first;
        Second = second;
        Third = third;
        Fourth = fourth;
        Fifth = fifth;
    }

    public T1 First { get; private set; }

    public T2 Second { get; private set; }

    public T3 Third { get; private set; }

    public T4 Fourth { get; private set; }

    public T5 Fifth { get; private set; }
}
