/*
 * Component that only holds a serialized target mask field.
 */
using UnityEngine;

namespace Oblelin.Engine.General.Runtime.BitMasks
{
    public class DebugBitMasks : MonoBehaviour
    {
        [SerializeField] private TargetBitMask _targetsBitMask;
    }
}
