/*
 * Holds a per-entity config value limited to 0 to 1 in the inspector. On the main thread, it
 * broadcasts a basecamp energy-bank change whenever research completion data changes on entities
 * that carry that value.
 */
namespace Game.General.Scripts.Energy
{
    using Oblelin.Engine.Database;
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS;
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Game.Energy;
    using Oblelin.Game.Research;
    using Oblelin.Game.Research.UnlockRequirement;
    using Oblelin.Game.UI;
    using Unity.Entities;
    using Unity.Jobs;
    using Unity.Properties;
    using UnityEngine;

    public struct EnergyConsumptionModifierComponent : IConfigComponentData, IValueGetter<float>
    {
        [SerializeField, CreateProperty, Range(0, 1)]
        private float m_value;

        public float Value => m_value;
    }

    public partial class EnergyConsumptionModifierSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            // The change filter works per chunk. Every modifier entity in a chunk whose
            // ResearchDoneComponent was written since the last update dispatches once, so a single
            // frame can raise the event several times.
            Entities
                .WithAll<EnergyConsumptionModifierComponent>()
                .WithChangeFilter<ResearchDoneComponent>()
                .WithStructuralChanges()
                .ForEach((Entity entity) =>
                {
                    EventBus.Dispatch(EnergyEvents.ON_ENERGY_BANK_CHANGED, GameConfiguration.Instance.BasecampZone);
                })
                .Run();
        }
    }
}
