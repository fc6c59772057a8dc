using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Game.SaveLoad;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public static class GlobalAura
    {
        /// <summary>
        /// Shared cache; cleared whenever a world is disposed.
        /// </summary>
        static SingletonEntity<GlobalAuraComponent> m_entity = new SingletonEntity<GlobalAuraComponent>();

        public static Entity GetEntity()
        {
            return m_entity.GetValue();
        }

        public static Entity GetEntity(EntityCommandBuffer ecb)
        {
            return m_entity.GetValue(ecb);
        }

        [RuntimeInitializeOnLoadMethod]
        static void Setup()
        {
            EventBus.AddListener(GameEvents.NEW_GAME, ForceCreateEntity);
            EventBus.AddListener(SaveLoadEvents.AFTER_LOAD, ForceCreateEntity);
        }

        // The singleton entity does not get saved if it is an entity that
        // doesn't get saved by default. This is acturally desired behavior,
        // but the global aura does not get linked to buildings, it is instead
        // calculated each frame. If the entity does not get saved, the global
        // aura stops working. This method ensures the aura gets saved.
        static void ForceCreateEntity()
        {
            // Creates the entity here if none exists yet, so the save marker can be attached.
            Entity e = GetEntity();
            // Guarded so repeated new-game or load events do not add the marker twice.
            if (!ECS.Has<SaveEntityComponent>(e))
            {
                ECS.Add<SaveEntityComponent>(e);
            }
            // The camp-wide activity list that RecalculateGlobalActivitySystem fills.
            if (!ECS.HasDynamicBuffer<ActivityComponent>(e))
            {
                ECS.EntityManager.AddBuffer<ActivityComponent>(e);
            }
        }
    }
}
