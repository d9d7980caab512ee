// Stand-in for DOTween: whether moving a tween runs its callbacks (a frame) or only shows a position (a jump).
namespace DG.Tweening.Core.Enums
{
    public enum UpdateMode
    {
        Update,
        Goto
    }
}
