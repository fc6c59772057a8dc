/*
 * Component with no members; AcidRainConfig holds a reference to one.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class AcidRainModel : MonoBehaviour
    {
        
    }
}
