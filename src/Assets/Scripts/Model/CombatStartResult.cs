/*
 * Combat start result: combat id, fitness, random values, droppings and a rental mercenary.
 */
using System.Collections.Generic;

public class CombatStartResult
{
	/// <summary>
	/// 唯一id
	/// </summary>
	public long combatId;
	public ActorTimeAttribute fitness;
	public List<float> randomValues;
	public Dictionary<string, MonsterDropping> droppings;

	public StageActorMercenary rental;
}
