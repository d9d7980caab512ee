// Stand-in for DOTween: the callback, getter and setter delegates tweens are built from.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<T>(T value);
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<T>();

    public delegate void DOSetter<T>(T pNewValue);
}
