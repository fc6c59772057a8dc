/*
 * Shows a building's electricity balance: consumers display their draw as a negative number with
 * an Inferior state, producers display their output with a Superior state, and any other entity
 * shows 0 with Equal.
 */
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Energy;
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class BuildingElectricityView : StateView<Entity, ComparisonResult>
    {
        [SerializeField]
        private bool m_selfDisable;

        [SerializeField]
        private NumberTarget m_value;

        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data)  && ECS.Exists(data);
        }
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            bool active = false;
            // The consumer check comes first, so an entity carrying both components is shown as a
            // consumer only.
            if (ECS.Has<EnergyConsumerComponent>(Data))
            {
                var consume = ECS.Get<EnergyConsumerComponent>(Data).Value;
                // Negated so that a consumer drawing 5 displays -5.
                m_value.Set(-consume);
                Dispatcher.SetState(ComparisonResult.Inferior);
                active = consume != 0;
            }
            else if (ECS.Has<EnergyProducerComponent>(Data))
            {
                var productuction = ECS.Get<EnergyProducerComponent>(Data).Value;
                m_value.Set(productuction);
                Dispatcher.SetState(ComparisonResult.Superior);
                active = productuction != 0;
            }
            else
            {
                // With neither component, active stays false, so self-disable hides the view.
                m_value.Set(0);
                Dispatcher.SetState(ComparisonResult.Equal);
            }
            
            if (m_selfDisable)
                gameObject.SetActive(active);
        }
    }
}
