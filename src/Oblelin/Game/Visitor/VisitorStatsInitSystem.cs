/*
 * Gives each visitor or employee that lacks CombatStatsComponent a managed CombatStatsComponent.
 * It is built from the visitor generator config's base stats, then attribute, weapon mastery and
 * non-combat mastery data are applied in that order. Once the component is added, WithNone
 * excludes the entity, so each entity is initialised once. WithStructuralChanges is required
 * because the component is added inside the ForEach.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.Character.Scripts.Mastery;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    public class VisitorStatsInitSystem : MainThreadSystemBase
    {
        private void InitializeStats(Entity entity,
            [ReadOnly] in CharacterAttributesComponent attributesComponent,
            [ReadOnly] in WeaponMastery weaponMastery,
            [ReadOnly] in NonCombatMastery nonCombatMastery)
        {
            // The base values come from the singleton VisitorGeneratorConfig's combat stats
            // config.
            var combatStats = new CombatStatsComponent(SingletonScriptableObject<VisitorGeneratorConfig>.Instance.CombatStatsConfig.CombatStatsComponent);
            combatStats.ApplyAttributeData(in attributesComponent, combatStats);
            combatStats.ApplyWeaponMasteryData(weaponMastery);
            combatStats.ApplyNonCombatMasteryData(nonCombatMastery);

            var provider = new CombatStatsDataProvider(combatStats);

            // This is the structural change; afterwards the entity no longer matches the ForEach
            // query.
            EntityManager.AddComponentObject(entity, combatStats);


            var data = ECS.GetObject<CombatStatsComponent>(entity);
            var debugProvider = new CombatStatsDataProvider(data);
        }

        protected override void OnUpdate()
        {
            // The query requires all three attribute and mastery components and either tag. It
            // runs on the main thread through Run.
            Entities
                .WithStructuralChanges()
                .WithNone<CombatStatsComponent>()
                .WithAny<VisitorTagComponent, EmployeeTagComponent>()
                .ForEach((Entity entity,
                    [ReadOnly] in CharacterAttributesComponent attributesComponent,
                    [ReadOnly] in WeaponMastery weaponMastery,
                    [ReadOnly] in NonCombatMastery nonCombatMastery) =>
                {
                    #region Combat Stats Initialization

                    InitializeStats(entity, attributesComponent, weaponMastery, nonCombatMastery);

                    #endregion
                }).Run();
        }
    }
}
