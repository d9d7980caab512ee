/// <summary>
/// A configuration row holding a boss's skills as one string.
/// </summary>
public class BossSkills : CModel {
    public string skills { get; set; }
}
