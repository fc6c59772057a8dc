// Stand-in for DG.Tweening's small enums: LoopType, RotateMode, UpdateType (DOTween's values, as they are serialized).
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public enum UpdateType
    {
        Normal
    }
}
