/*
 * Declares a component type with no fields or methods of its own.
 */
namespace Oblelin.Game.WorldMap
{
    using UnityEngine;

    public class PlanetEnabler : MonoBehaviour
    {

    }
}
