/// <summary>
/// Describes where a mercenary comes from. For origin type 1 it builds a story site with its site
/// and detail views. For any other type it keeps the origin's icon and description.
/// </summary>
public class ProductionVO {

    public ProductionVO() {
    }

    public SiteDetailVO siteDetailVo { get; set; }
    public SiteVO siteVO { get; set; }

    public string siteName { get; set; }
    public string avenuedescribe { get; set; }
    public string avenueImage { get; set; }

    public bool isFromStory { get; set; }
    public int type { get; set; }
    
    public static ProductionVO TransformMercenaryOrigin(MercenaryOrigin mercenaryOrgin) {
        ProductionVO vo = new ProductionVO();
        vo.type = mercenaryOrgin.origin.type;
        if (mercenaryOrgin.origin.type == 1) {
            vo.isFromStory = true;

            Site site = DataHelper.GetSite(mercenaryOrgin.originId);

            ActorSite actorSite = GameData.actor.GetActorSite(mercenaryOrgin.originId);
            // When the actor has no record for this site yet, one is built from the static site so
            // that both site views can still be created.
            if (actorSite == null) {
                actorSite = ActorSite.TransformFromSite(site);
            }
            vo.siteVO = SiteVO.Initialize(actorSite.site, actorSite.status);
            vo.siteDetailVo = SiteDetailVO.Initialize(actorSite);
        } else {
            vo.isFromStory = false;
            vo.avenueImage = mercenaryOrgin.origin.resource.icon;
            vo.avenuedescribe = mercenaryOrgin.origin.description;
        }

        return vo;
    }
}
