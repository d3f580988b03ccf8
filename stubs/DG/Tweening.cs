// Stand-in for DOTween (DG.Tweening.Core): src only imports the namespace; the getter/setter delegates that tweens drive.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);
}
