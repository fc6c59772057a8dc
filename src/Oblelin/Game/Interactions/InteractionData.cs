/*
 * A serializable disabled flag for interactable objects, and the interaction categories with
 * explicit values 0 to 5.
 */
using System;

namespace Oblelin.Game.Interactions
{
    [Serializable]
    public struct InteractableObjectData
    {
        public bool Disabled;
    }

    public enum InteractionType
    {
        General = 0,
        ResourceNode = 1,
        Visitor = 2,
        Derelict = 3,
        Console = 4,
        Fishing = 5
    }
}
