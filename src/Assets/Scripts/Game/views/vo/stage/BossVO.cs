/*
 * Wraps a boss monster for a site with its enemy card and a mutable hp, and can build a one-unit
 * attack formation for that site.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossVO
{
	public BossVO ()
	{
	}
		
	public EnemyVO boss { get; set; }
	public int id { get; set; }
	public int monsterId { get; set; }

	private int _hp = 1000;
	public int hp {
		get { 
			return _hp;
		}
	}

	public static BossVO Initialize (int siteId, Monster m)
	{
		var self = new BossVO ();
		self.boss = EnemyVO.Initialize (m);
		self.id = siteId;
		self.monsterId = m.id;

		return self;
	}

	public FormationVO GetFormationVO ()
	{
		var list = new List<FormationUnit> ();
		var m = DataHelper.GetMonster(this.monsterId);
		var site = DataHelper.GetSite(this.id);
		// The boss stands on the site's first defender base, so the site map needs at least one.
		var pos = site.siteMap.defenderBase [0];
		var fu = FormationUnit.Initialize (m, pos);

		list.Add (fu);

		var formationVO = new FormationVO ();
		formationVO.siteId = id;
		formationVO.formationType = FormationVO.FormType.Attack;
		formationVO.defenseForm = list;

		return formationVO;
	}

	public void UpdateHp (int hp)
	{
		this._hp = hp;
	}
}
