/*
 * A table row of three formation hero slots: Init adds FormationHeroItem to the row's template
 * object and allocates empty three-entry arrays.
 */
using UnityEngine;


public class FormationHeroCell : TableViewCell {

    public GameObject formationHeroPrefab;

    public FormationHeroItem[] fmHeros;
    public HeroCardVO[] heroCardVos;

    public void Init(GameObject cell)
    {
        formationHeroPrefab = cell.GetComponent<UIComponents>().objs[0];
        formationHeroPrefab.AddComponent<FormationHeroItem>();
        fmHeros = new FormationHeroItem[3];
        heroCardVos = new HeroCardVO[3];
    }
}
