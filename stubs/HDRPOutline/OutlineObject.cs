// Stand-in for Knife.HDRPOutline.Core.OutlineObject: an outline on a renderer, keeping whether it shows and its colour; nothing is drawn.
using UnityEngine;

namespace Knife.HDRPOutline.Core
{
    public class OutlineObject : MonoBehaviour
    {
        public bool IsShowing { get; set; } = true;

        public Color Color { get; set; } = Color.white;

        public void Initialize()
        {
        }
    }
}
