/*
 * Two card payloads, for swapping and moving cards. Each has a factory that turns the long actor
 * id into a string and takes an optional session that defaults to null.
 */
using UnityEngine;

public class SwapCard
{

    public string actorId { get; set; }
    public int[] cardIds { get; set; }
    public string session { get; set; }

    public static SwapCard Initialize(long actorId, int[] cards, string session = null)
    {
        var vo = new SwapCard();
        vo.actorId = actorId.ToString();
        // The caller's array is stored as is, not copied, so later changes to it show through.
        vo.cardIds = cards;
        vo.session = session;
        return vo;
    }
}

public class MoveCard
{
    public string actorId { get; set; }
    public int cardId { get; set; }
    public float x { get; set; }
    public float y { get; set; }
    public string session { get; set; }

    /// <summary>
    /// The Vector2 position is split into separate float x and y fields.
    /// </summary>
    public static MoveCard Initialize(long actorId, int cardid, Vector2 pos, string session = null)
    {
        var vo = new MoveCard();
        vo.actorId = actorId.ToString();
        vo.cardId = cardid;
        vo.x = pos.x;
        vo.y = pos.y;
        vo.session = session;
        return vo;
    }
}
