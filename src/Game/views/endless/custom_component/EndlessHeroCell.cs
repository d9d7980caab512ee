/*
 * Prepares a table cell holding five hero slots. Init takes the first UIComponents object as the
 * hero template, adds an EndlessChooseHeroItem to it, and allocates empty five-element item and
 * card arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using gameObjectFactory;

namespace game.views.endless.custom_component
{
    public class EndlessHeroCell : TableViewCell
    {
        public GameObject formationHeroPrefab;

        public EndlessChooseHeroItem[] fmHeros;
        public HeroCardVO[] heroCardVos;

        public void Init(GameObject cell)
	    {
	        formationHeroPrefab = cell.GetComponent<UIComponents>().objs[0];
	        formationHeroPrefab.AddComponent<EndlessChooseHeroItem>();
            fmHeros = new EndlessChooseHeroItem[5];
	        heroCardVos = new HeroCardVO[5];
	    }
    }
}
