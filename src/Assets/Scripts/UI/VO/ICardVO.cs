/// <summary>
/// A card shown face up (a hero, a monster or a reward): what a card screen needs to draw it.
/// </summary>
public interface ICardVO
{
    string GetHeaderImage();

    string GetBorderImage();

    string GetName();

    int GetId();

    int GetRarity();
}
