// Stand-in for DG.Tweening.Tweener: a tween that moves one value from a start to an end.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }
}
