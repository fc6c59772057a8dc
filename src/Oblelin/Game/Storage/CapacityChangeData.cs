/*
 * Event payload for a storage capacity change: whether base or extra capacity changed, with its
 * previous and next values.
 */
using UnityEngine;
using Unity.Entities;
using Oblelin.Game.Item;
using Oblelin.Game.Interactions;

namespace Oblelin.Game.Storage
{
    public struct CapacityChangeData
    {
        public enum DataType
        {
            BaseCapacity,
            ExtraCapacity
        }

        public DataType EventDataType;

        public int Prev;
        public int Next;
    }
}
