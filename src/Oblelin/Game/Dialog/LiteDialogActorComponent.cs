/*
 * ECS component that stores a lite dialog actor as a config id; the getter looks the actor up in
 * the object database on every read, and assigning null stores ConfigId.Empty.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Sirenix.OdinInspector;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Dialog
{
    public class LiteDialogActorComponent : IComponentData, ICloneable
    {
        [SerializeField]
        private ConfigId m_configId;

        public LiteDialogActor LiteDialogActor
        {
            get
            {
                return SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<LiteDialogActor>(m_configId);
            }

            set
            {
                m_configId = value == null ? ConfigId.Empty : value.Id;
            }
        }

        public object Clone()
        {
            // The shallow copy carries the same id, so the clone resolves to the same actor.
            return MemberwiseClone();
        }
    }
}
