/*
 * Init takes the first UIComponents object as the country template, adds a CountryItem to it, and
 * allocates an empty five-slot CountryItem array.
 */
using UnityEngine;
using UnityEngine.UI;
using gameObjectFactory;
using UnityEngine.SocialPlatforms;

namespace game.views.race.ui.things.boss_race.custom_component
{
	public class CountryCell:TableViewCell
	{
		public GameObject countryPrefab;

		public CountryItem[] countryItems;

		public void Init(GameObject obj)
		{
			countryPrefab = obj.GetComponent<UIComponents>().objs[0];
			countryPrefab.gameObject.AddComponent<CountryItem>();
			countryItems = new CountryItem[5];
		}
	}
}
