/*
 * ECS system that owns the player's cloning charge count, kept on one singleton entity it creates
 * in OnCreate. Other code asks it whether charges can be spent or added and has it change the
 * count. It also performs a respec, which spends charges and then resets skills and attributes
 * through CloningFacilityHelper. The charge cap is recomputed on each request from the cloning
 * facility entities and a research modifier.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Game.Character;
using Oblelin.Game.Equipment;
using Oblelin.Game.Research;
using Oblelin.Game.Skill;
using Oblelin.Game.Storage;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Skills.SkillTree;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Game.General.Scripts.Building.CloningFacility {
    public class CloningFacilitySystem : MainThreadSystemBase {
        private EntityQuery m_cloningFacilityQuery;
        
        private const string CLONING_CHARGES_NAME = "CloningCharges";
        
        protected override void OnCreate() {
            base.OnCreate();

            // Created here so the singleton lookups below find exactly one charges entity.
            var entity = EntityManager.CreateEntity();
            EntityManager.AddComponent<SaveEntityComponent>(entity);
            EntityManager.AddComponent<CloningChargesComponent>(entity);

            m_cloningFacilityQuery = GetEntityQuery(ComponentType.ReadOnly<CloningFacilityComponent>());
        }
        
        public bool HasCloningFacility() {
            return m_cloningFacilityQuery.CalculateEntityCount() > 0;
        }
        
        public bool HasCloningCharges() {
            return GetCurrentCloningCharges() > 0;
        }
        
        public int GetCurrentCloningCharges() {
            return GetSingleton<CloningChargesComponent>().Value;
        }
        
        public bool CanSpendCloningCharges(int n) {
            return GetCurrentCloningCharges() >= n;
        }
        
        public bool CanAddCloningCharges(int n) {
            // With 4 charges and a cap of 5, adding 1 is allowed and adding 2 is not.
            return GetCurrentCloningCharges() + n <= GetMaxCloningCharges();
        }
        
        public bool TryReSpecUsingCloningCharge() {
            var config = SingletonScriptableObject<GameConfiguration>.Instance.CloningFacilityConfig;
            var chargesRequired = config.ChargesForReSpec;
            
            // Nothing changes when charges are short; otherwise charges are spent before the skill
            // and attribute resets and the ON_RESPEC event.
            if (!CanSpendCloningCharges(chargesRequired)) {
                return false;
            }

            ChangeCloningCharges(-chargesRequired);
            CloningFacilityHelper.ResetSkillPoints();
            CloningFacilityHelper.ResetAttributePoints();
            
            EventBus.Dispatch(CloningEvents.ON_RESPEC);
            
            return true;
        }

        /// <summary>
        /// No clamping: a negative n spends, and the result can pass GetMaxCloningCharges or drop
        /// below zero unless callers check first; the event carries the delta n, not the new total.
        /// </summary>
        public void ChangeCloningCharges(int n) {
            var cloningChargesEntity = GetSingletonEntity<CloningChargesComponent>();
            var cloningChargesComponent = EntityManager.GetComponentData<CloningChargesComponent>(cloningChargesEntity);
            EntityManager.SetComponentData(cloningChargesEntity, new CloningChargesComponent {
                Value = cloningChargesComponent.Value + n
            });
            
            EventBus.Dispatch(CloningEvents.ON_CLONING_CHARGED, n);
        }
        
        /// <summary>
        /// Sums MaxCharges over all cloning facility entities, then adds the research modifier cast
        /// to int, which truncates: facilities of 2 and 3 with a modifier of 1.7 give 5 + 1 = 6.
        /// </summary>
        public int GetMaxCloningCharges() {
            int maxCharges = 0;
            
            var cloningFacilities = m_cloningFacilityQuery.ToComponentDataArray<CloningFacilityComponent>(Allocator.TempJob);
            for (int i = 0; i < cloningFacilities.Length; i++) {
                maxCharges += cloningFacilities[i].MaxCharges;
            }
            // The TempJob array must be disposed before returning.
            cloningFacilities.Dispose();
            
            var cloningChargesModifier =
                ResearchEffectGetter<CloningChargesModifierComponent>.GetModifier();

            maxCharges += (int)cloningChargesModifier;
            
            return maxCharges;
        }

        protected override void OnUpdate(EntityCommandBuffer ecb) {
            
        }
    }
}
