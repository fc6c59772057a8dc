/*
 * Configuration data pairing a capacity amount with the storage type it targets. The amount is
 * read through Value and the type through Type, and InventoryCapacityModifierSystem adds it to
 * that storage's extra capacity.
 */
using System;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Oblelin.Game.Research.UnlockRequirement;
using Sirenix.OdinInspector;
using Unity.Properties;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Storage
{
    public struct InventoryCapacityModifierComponent : IConfigComponentData, IValueGetter<float>, ITypeGetter<StorageType>
    {
        [CreateProperty, SerializeField]
        private float m_value;

        [CreateProperty, SerializeField]
        private StorageType m_type;
        
        public float Value => m_value;
        public StorageType Type => m_type;
    }
}
