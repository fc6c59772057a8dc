/*
 * Autosave limit and a per-slot current index array, with a generated property bag.
 */
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    [GeneratePropertyBag]
    public struct AutosaveSettings
    {
        public int MaxCount;
        public int[] SlotCurrentIndexArray;
    }
}
