using System;
using System.Collections.Generic;
using Game.Character.Scripts.Level;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Oblelin.Game.Combat;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Tests.Combat
{
    /// <summary>
    /// An AI enemy with the game's own character logic and nothing of its animation, navigation or
    /// behaviour tree: the kinds of creature only add those.
    /// </summary>
    public sealed class Creature : AICharacterLogic
    {
        public override void EnableAI()
        {
        }

        public override void DisableAI()
        {
        }

        /// <summary>
        /// Spawns a creature of the medical attribute given (1 gives 150 health) in the default
        /// world, as a spawner of the current zone does: the entity from its config (with the
        /// unique id a referenced one has), the prefab's instance, Init, then a frame for its Start.
        /// </summary>
        public static Creature Spawn(UniqueId id = default, float medical = 1, Action<Creature> setup = null)
        {
            Combat.World();
            var settings = ScriptableObject.CreateInstance<AISettingsConfig>();
            TestGame.Set(settings, "m_ownTargetBitMask", (Engine.General.Runtime.BitMasks.TargetBitMask)1);
            var config = ScriptableObject.CreateInstance<AICharacterConfig>();
            TestGame.Set(config, "m_settingsConfigs", settings);
            TestGame.Set(config, "m_levelDataConfig", ScriptableObject.CreateInstance<LevelDataConfig>());
            TestGame.Set(config, "m_distributionConfig", TestGame.Set(ScriptableObject.CreateInstance<AIAttributesDistributionConfig>(), "m_weights", new Dictionary<CharacterAttribute, float>()));
            TestGame.Set(config, "m_equipmentConfig", ScriptableObject.CreateInstance<AIEquipmentLogicConfig>());
            TestGame.Set(config, "m_combatStatsConfig", ScriptableObject.CreateInstance<CombatStatsConfig>());
            var entityConfig = ScriptableObject.CreateInstance<AICharacterEntityConfig>();
            TestGame.Set(entityConfig, "m_classConfigs", new[] { config });
            TestGame.Set(entityConfig, "m_configComponentDatas", new List<IConfigComponentData> { new CharacterAttributesComponent { Medical = medical } });

            if (id != default)
            {
                ((List<IEntityComponentConfig>)TestGame.Get(entityConfig, "m_entityComponentConfigs")).Add(TestGame.Set(new ReferenceConfigComponent(), "m_value", id));
            }
            Entity entity = entityConfig.CreateEntity(AICharacterClass.Beach);
            ECS.Add(entity, new Translation());
            ECS.Add(entity, new Rotation { Value = Quaternion.identity });

            GameObject go = Combat.Made(new GameObject("Creature"));
            go.SetActive(false);
            go.AddComponent<BoxCollider>();
            go.AddComponent<EnemyDamageable>();
            go.AddComponent<AIInputLogic>();
            var weapons = go.AddComponent<AIWeaponLogic>();
            var creature = go.AddComponent<Creature>();
            if (id != default)
            {
                go.AddComponent<ReferenceMonoComponent>().Value = id;
            }
            creature.Config = config;
            TestGame.Set(creature, "m_weaponLogic", weapons);
            TestGame.Set(creature, "m_collider", go.GetComponent<Collider>());
            setup?.Invoke(creature);
            go.SetActive(true);
            creature.Init(ECS.EntityManager, entity);
            TestGame.RunFrames();
            return creature;
        }
    }
}
