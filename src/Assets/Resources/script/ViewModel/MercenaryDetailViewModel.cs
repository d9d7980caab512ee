/// <summary>
/// Converts hero, monster, combat role and combat estimate sources into HeroDetailVO objects by
/// delegating to HeroDetailVO factory methods. The overloads taking only a mercenary id or only an
/// estimate pass a fixed 1 as the second argument, while the estimate overload with CombatRoleData
/// passes that role's level instead.
/// </summary>
public class MercenaryDetailViewModel : ViewModel
{
    public HeroDetailVO GetHeroGetailVo(int mercenaryId)
    {
        var heroDetailVO = HeroDetailVO.GetHeroDetail(mercenaryId,1);
        return heroDetailVO;
    }
    
    public HeroDetailVO GetHeroGetailVo(HeroCardVO heroCardVO)
    {
        var heroDetailVO = HeroDetailVO.GetHeroDetail(heroCardVO);
        return heroDetailVO;
    }

    public HeroDetailVO GetHeroGetailVo(CombatRoleData roleData)
    {
        var heroDetailVO = HeroDetailVO.GetHeroDetail(roleData);
        return heroDetailVO;
    }

    public HeroDetailVO GetMonsterDetailVo(Monster monster)
    {
        return HeroDetailVO.TransformMonsterAndCardVO(monster);
    }

    public HeroDetailVO GetEstimateDetailVO(CombatEstimateResultRoleVO vo)
    {
        return HeroDetailVO.TransformEstimateDetailVO(vo,1);
    }

    public HeroDetailVO GetEstimateDetailVO(CombatEstimateResultRoleVO vo,CombatRoleData roleData)
    {
        return HeroDetailVO.TransformEstimateDetailVO(vo, roleData.level);
    }
}
