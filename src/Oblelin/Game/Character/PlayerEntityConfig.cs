/*
 * Player entity config. Its constructor sets the default component configs: a roll config, a
 * player-character component, and attributes of 1 each. InitializeEntity builds the entity in
 * order: the base setup, then the nested PlayerConfig, then a LocalToWorld transform and a save
 * component.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Engine.GeneralECS.Runtime.Common;
using Game.Character.Scripts;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Equipment;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.Combat.Scripts.Weapons_New;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.Character
{
    [CreateAssetMenu(fileName = "PlayerEntityConfig", menuName = "Oblelin/Player/PlayerEntityConfig")]
    public class PlayerEntityConfig : CharacterEntityConfig
    {
        public global::Game.Character.Scripts.PlayerConfig PlayerConfig => m_playerConfig;

        [SerializeField]
        private global::Game.Character.Scripts.PlayerConfig m_playerConfig;

        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);

            // Requires m_playerConfig to be assigned in the asset, because calling a method on a
            // null reference throws here.
            m_playerConfig.InitializeEntity(entity);

            EntityManager.AddComponentData(entity, new LocalToWorld());
            EntityManager.AddComponent<Oblelin.Engine.Serialization.SaveEntityComponent>(entity);

            EntityManager.GetComponentObject<BaseLevelData>(entity);
        }

        public PlayerEntityConfig()
        {
            m_entityComponentConfigs = new List<IEntityComponentConfig>()
            {
                new RollConfig()
            };

            // Every attribute starts at 1.0, so a new player has one point in each of the six
            // attributes before any multipliers apply.
            m_configComponentDatas = new List<IConfigComponentData>()
            {
                new PlayerCharacterComponent(),
                new CharacterAttributesComponent()
                {
                    Security = 1.0f,
                    Engineering = 1.0f,
                    Science = 1.0f,
                    Medical = 1.0f,
                    Piloting = 1.0f,
                    Social = 1.0f
                }
            };
        }
    }
}
