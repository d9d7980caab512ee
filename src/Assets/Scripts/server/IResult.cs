/// <summary>
/// A game-server result whose side effects (changes, messages) can be pushed into the session.
/// </summary>
public interface IResult
{
    void Apply();
}
