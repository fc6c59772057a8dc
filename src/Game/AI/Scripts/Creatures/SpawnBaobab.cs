/*
 * Spawns m_count copies of a prefab near this object and gives each copy an ECS entity cloned from
 * the player. The copies sit at this object's height. The attribute and roll data come from the
 * PlayerCharacterLogic on this same GameObject, and the player's config initialises the entity.
 * Equipment entries are copied slot by slot. Only after that does the copy's BaobabInitializer
 * receive the entity, so its handlers see a fully set-up entity.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.AI.Scripts.Creatures;
using Game.Combat.Scripts.Equipment.Base;
using Game.General.Scripts.Player;
using Unity.Entities;
using UnityEngine;

namespace Game.AI.Scripts.Creatures
{
    public class SpawnBaobab : MonoBehaviour
    {
        [SerializeField, Min(1f)]
        private int m_count = 1;
        [Min(0f), SerializeField]
        private float m_radius = 2f;
        [SerializeField]
        private GameObject m_prefab;

        private void Spawn()
        {
            for (var i = 0; i < m_count; i++)
            {
                // A point in a sphere of radius m_radius, flattened to this object's height, so
                // copies land within a horizontal circle around it.
                var pos = transform.position + Random.insideUnitSphere * m_radius;
                pos.y = transform.position.y;

                var baobab = Object.Instantiate(m_prefab, pos, Quaternion.identity);

                // Read from the spawner's own GameObject, not from the new copy.
                var player = GetComponent<PlayerCharacterLogic>();

                var entity = ECS.EntityManager.CreateEntity();
                var baobabInitializer = baobab.GetComponent<BaobabInitializer>();
                ECS.EntityManager.AddComponentData(entity, player.AttributeData);
                ECS.EntityManager.AddComponentData(entity, player.RollData);
                player.Config.InitializeEntity(entity);

                // The new buffer is written by index below, so it must already hold at least as
                // many elements as the player's buffer.
                var baobabBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(entity);
                var playerBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(player.CharacterEntity);

                for (var j = 0; j < playerBuffer.Length; j++)
                {
                    var data = playerBuffer[j];
                    // Only the config ID and container index are carried over, so every other
                    // field takes its default value.
                    baobabBuffer[j] = new EquipmentBufferData
                    {
                        ConfigID = data.ConfigID,
                        ContainerIndex = data.ContainerIndex,
                    };
                }

                baobabInitializer.Init(entity);
            }
        }
    }
}
