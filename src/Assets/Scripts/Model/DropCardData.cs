/*
 * Pairs a Vector3 position with a monster dropping for a card drop.
 */
using UnityEngine;

public class DropCardData
{
	public DropCardData ()
	{
	}

	public Vector3 position;
	public MonsterDropping monsterDropping;
}
