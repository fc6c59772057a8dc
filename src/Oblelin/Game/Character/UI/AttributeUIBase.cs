/*
 * Base for components that display one float attribute through Setup.
 */
using UnityEngine;
using Oblelin.Engine.UI;

namespace Oblelin.Game.Character.UI
{
    public abstract class AttributeUIBase : MonoBehaviour, ISetupable<float>
    {
        public abstract void Setup(float value);
    }
}
