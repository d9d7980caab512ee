/// <summary>
/// Builds title display data for either an unlocked title or a locked one. Both factories leave
/// isEquip false. Only the locked one fills progress, by formatting the title's progressTemplate
/// with the caller's progress text, which defaults to null.
/// </summary>
public class PlayerTitleVO {

    public PlayerTitleVO() {
    }
    public int id { get; set; }
    public string name { get; set; }
    public int sn { get; set; }
    public bool isLock { get; set; }
    public string titleImageName { get; set; }
    public string headImageName { get; set; }
    public string description { get; set; }
    public string progress { get; set; }
    public bool isEquip { get; set; }
    public static PlayerTitleVO TransformUnlockedTitle(Title title) {
        PlayerTitleVO titleVo = new PlayerTitleVO();
        titleVo.id = title.id;
        titleVo.name = title.name;
        titleVo.sn = title.sn;
        titleVo.isLock = false;
        titleVo.titleImageName = title.resource.icon;
        titleVo.description = title.description;
        titleVo.isEquip = false;
        return titleVo;
    }
    public static PlayerTitleVO TransformLockedTitle(Title title, string progress = null) {
        PlayerTitleVO titleVo = new PlayerTitleVO();
        titleVo.id = title.id;
        titleVo.name = title.name;
        titleVo.sn = title.sn;
        titleVo.isLock = true;
        titleVo.titleImageName = title.resource.icon;
        titleVo.description = title.description;
        titleVo.progress = StringUtils.fmt(title.progressTemplate, progress);
        titleVo.isEquip = false;
        return titleVo;
    }
}
