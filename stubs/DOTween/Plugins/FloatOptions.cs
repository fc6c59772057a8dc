// Stand-in for DG.Tweening.Plugins.Options.FloatOptions and NoOptions: the option types of TweenerCore.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct NoOptions
    {
    }
}
