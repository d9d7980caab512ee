/// <summary>
/// Where an effect is attached on a model. Values 0 to 5 are the model's effect containers, by their index
/// in GameConstant.EffectRoleContainersName; the named value is the bone named by EffectScriptableObject.BoneRoot
/// (the three names are those different parts of the code give it).
/// </summary>
public enum EffectBindingRoot
{
    Bone = 6,
    BoneRoot = Bone,
    ERROLECONLY = Bone
}
