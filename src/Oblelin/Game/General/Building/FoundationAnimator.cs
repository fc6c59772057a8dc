using DG.Tweening;
using UnityEngine;

namespace Oblelin.Game.General.Building
{
    /// <summary>
    /// A class that implements the <c>FoundationAnimator</c>.
    /// </summary>
    public class FoundationAnimator : MonoBehaviour
    {
        private void Start()
        {
            var sequence = DOTween.Sequence();
            var p = transform.position;
            // Starts the foundation high above its place so that the tween drops it down.
            p.y = 1000;
            transform.position = p;

            // Tweens only y down to 0 and keeps x and z as they are. The random duration of 0.5 to
            // 1.5 seconds makes foundations placed together land at different times.
            sequence.Append(DOTween.To(() => transform.position.y, value =>
            {
                // For some reason transform.position = position doesn't result in the correct update
                // However, this works
                var p = transform.position;
                p.y = value;
                transform.position = p;
            }, 0, Random.Range(.5f, 1.5f)));

            sequence.PlayForward();
        }
    }
}
