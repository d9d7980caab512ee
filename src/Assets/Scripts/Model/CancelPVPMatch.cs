/*
 * Response for a cancelled PVP match, holding the game and combat-game objects.
 */
using UnityEngine;

/// <summary>
/// 取消PVP匹配
/// </summary>
public class CancelPVPMatch : PvpResponseMessageVO
{
	public PvpGameBean game {
        get;
        set;
    }

    public PvpCombatGame combatGame {
        get;
        set;
    }

}
