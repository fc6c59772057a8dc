// Stand-in for DG.Tweening.ShortcutExtensionsTMPText: DO... tweens of TextMeshPro texts.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<float, float, FloatOptions> DOFontSize(this TMP_Text target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.fontSize, v => target.fontSize = v, endValue, duration);
        }
    }
}
