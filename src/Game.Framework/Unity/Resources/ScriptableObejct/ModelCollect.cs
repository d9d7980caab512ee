/*
 * A MonoBehaviour that holds inspector-assigned effect configs, animation clips and a shadow
 * renderer for a model.
 */
using UnityEngine;

/// <summary>
/// 模型控制器管理者
/// </summary>
public class ModelCollect : MonoBehaviour
{

    public EffectScriptableObject[] effectScriptableObjects;

    public AnimationClip[] animationClips;

    public MeshRenderer shadowRenderer;
}
