/// <summary>
/// The game's own tuple of 3 values (First to Third): a plain holder of values, handed to views as their data.
/// </summary>
public class Tuple<T1, T2, T3>
{
    public Tuple(T1 first, T2 second, T3 third)
    {
        First = first;
        Second = second;
        Third = third;
    }

    public T1 First { get; private set; }

    public T2 Second { get; private set; }

    public T3 Third { get; private set; }
}
