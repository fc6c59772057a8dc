/*
 * Marks screens UIManager keeps in its world-space container.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Engine.UI
{
    public abstract class WorldSpaceUIScreen : UIScreen
    {
        
    }
}
