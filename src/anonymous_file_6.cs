using UnityEngine;
using UnityEngine.UI;
using cambrian.component.layout;
using game.views.components;
using game.views.login;
using gameObjectFactory;
using StageCardLoading;
using StringHandle;
using tip;
using UI.camp_season.custom_component;
using UI.login.ui.choose_stage.custom_component;
using UI.race.vo;
using LorriraSDK;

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
