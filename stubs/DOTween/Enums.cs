// Stand-in for DOTween: the easing, loop, path and rotation choices the game's tweens name.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutSine,
        InOutSine,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        OutQuart,
        OutQuint,
        OutCirc,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        CatmullRom
    }

    public enum PathMode
    {
        Full3D,
        Sidescroller2D
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }
}
