/// <summary>
/// Base of the plain (non-component) managers: UIEffectManager, DepthManager, EventManager, the Game.Framework AssetBundleManager.
/// They use nothing of it; each is made and held by its owner.
/// </summary>
public class SingleBase
{
}
