/*
 * Creates an ECS entity for an NPC companion and fills it in two stages. Awake makes the entity,
 * adds the serialized attribute, roll and gender components, hides the object and subscribes to
 * the after-zone-load event. Each time that event fires, ZoneLoaded shows the object, gives the
 * player config to the character logic and lets the config initialize the entity. It then adds any
 * extra component data, writes the configured equipment into the entity's equipment buffer and
 * passes the entity to every IEntityRefHandler among the children. OnDestroy removes the entity
 * and the listener.
 */
using Oblelin.Engine.GeneralECS.Common;
using System;
using Oblelin.Engine.Events;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Game.Character.Scripts;
using Game.Combat.Scripts.Equipment.Base;
using Sirenix.OdinInspector;
using Unity.Entities;
using UnityEngine;

namespace Game.General.Scripts.Player 
{
    public class NpcCompanionInitializer : SerializedMonoBehaviour
    {
        /// <summary>
        /// One equipment entry set in the inspector; its Slot, cast to int, selects the buffer
        /// element that ZoneLoaded overwrites.
        /// </summary>
        [Serializable]
        public class Equipment
        {
            [SerializeField] 
            private EquipmentSlot m_slot;
            [SerializeField, Min(1)]
            private int m_level = 1;

            [SerializeField] 
            private EquipmentItemConfig m_config;
            
            public EquipmentSlot Slot => m_slot;
            public int Level => m_level;
            public EquipmentItemConfig Config => m_config;
        }

        [SerializeField]
        private NpcCompanionCharacterLogic m_characterLogic;
        [SerializeField]
        private PlayerConfig m_config;

        [SerializeField]
        private Equipment[] m_equipment;
        /// <summary>
        /// Every attribute starts at 1; Awake adds these values to the entity as a component.
        /// </summary>
        [SerializeField]
        private CharacterAttributesComponent m_attributesComponent = new() {
            Engineering = 1f,
            Medical = 1f,
            Piloting = 1f,
            Science = 1f,
            Security = 1f,
            Social = 1f,
        };

        [SerializeField]
        private RollComponent m_rollComponent = new(){
            RollMaxCharges = 1,
            RollRechargeTime = 1f
        };
        
        [SerializeField]
        private GenderComponent m_genderComponent = new()
        {
            Gender = Gender.Male
        };
        
        /// <summary>
        /// Serialized by reference so the inspector can hold component data of different types;
        /// ZoneLoaded adds each entry through EntityManagerHelper, in array order.
        /// </summary>
        [SerializeReference]
        private IComponentData[] m_additionalComponentData = Array.Empty<IComponentData>();
        
        private Entity m_entity;
        
        private void Awake()
        {
            // The entity exists from Awake on, so base components are present before any zone
            // loads.
            m_entity = ECS.EntityManager.CreateEntity();
            
            ECS.EntityManager.AddComponentData(m_entity, m_attributesComponent);
            ECS.EntityManager.AddComponentData(m_entity, m_rollComponent);
            ECS.EntityManager.AddComponentData(m_entity, m_genderComponent);
            
            // The object stays inactive until a zone has loaded; the listener is registered on the
            // static EventBus, so it still fires while the object is inactive.
            gameObject.SetActive(false);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, ZoneLoaded);
        }

        private void ZoneLoaded(Zone obj)
        {
            gameObject.SetActive(true);

            m_characterLogic.Config = m_config;
            // The config initializes the entity before the equipment loop, which reads the
            // equipment buffer by index.
            m_config.InitializeEntity(m_entity);
            
            for (int i = 0; i < m_additionalComponentData.Length; i++)
            {
                IComponentData componentData = m_additionalComponentData[i];
                EntityManagerHelper.AddComponentData(ECS.EntityManager, m_entity, componentData);
            }

            for (int i = 0; i < m_equipment.Length; i++)
            {
                Equipment equipment = m_equipment[i];
                // Indexing writes in place: the buffer must already hold an element at (int)Slot,
                // or the write fails.
                var buffer = m_entity.GetDynamicBuffer<EquipmentBufferData>();
                int index = (int)equipment.Slot;
                buffer[index] = new EquipmentBufferData()
                {
                    ConfigID = equipment.Config.Id,
                    ContainerIndex = index,
                    Rarity = equipment.Config.Rarity,
                    Level = equipment.Level
                };
            }
            // Runs last, so child handlers receive the entity after every step above has filled
            // it.
            var refs = GetComponentsInChildren<IEntityRefHandler>();
            foreach (IEntityRefHandler entityRefHandler in refs)
            {
                entityRefHandler.Init(ECS.EntityManager, m_entity);
            }
        }

        private void OnDestroy()
        {
            // The EntityManager belongs to the ECS world, so the destroy is skipped once that
            // world no longer exists.
            if (ECS.WorldExists) {
                ECS.EntityManager.DestroyEntity(m_entity);
            }

            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, ZoneLoaded);
        }
    }
}
