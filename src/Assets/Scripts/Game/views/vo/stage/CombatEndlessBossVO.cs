/*
 * Builds an endless-mode boss entry from a monster id, with a category card and the reserve
 * status.
 */
using UnityEngine;

public class CombatEndlessBossVO
{
	public CombatEndlessBossVO ()
	{
	}

	public CategoryCardVO cardVO;
	public int status;
	public int monsterId;

	public static CombatEndlessBossVO Initialize(int monsterId)
	{
		Monster monster = DataHelper.GetMonster(monsterId);
		// Unknown monster ids yield null, so callers must check.
		if (monster == null)
			return null;

		CombatEndlessBossVO self = new CombatEndlessBossVO ();
		self.cardVO = CategoryCardVO.Initialize (monster);
		self.monsterId = monsterId;
		self.status = Constant.ENDLESS_BOSS_RESERVE;

		return self;
	}
}
