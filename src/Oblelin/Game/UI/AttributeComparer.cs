/*
 * Checks a character attribute requirement against an entity's attribute values and reports the
 * result as two custom UI event bits. ApplyComparison reads the entity's attribute component,
 * works out both flags, and queues one dispatch per flag on the animation process. ClearComparison
 * queues both flags as false. A negative stored value counts as the attribute being absent. For
 * example, a value of 5 against a requirement of 3 sets both flags, while -1 against a requirement
 * of 0 clears both.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// Unity adds a UIEventDispatcher when this component is added, and blocks removing that
    /// dispatcher while this component remains.
    /// </summary>
    [UnityEngine.RequireComponent(typeof(UIEventDispatcher))]
    public class AttributeComparer : ViewComparer<CharacterAttributeView.Parameters, Entity>, IUICustomEventProvider
    {
        private enum State
        {
            HasRequiredAttribute = 1 << 15,
            HasRequiredValue = 1 << 16,
        }

        public System.Type AdditionalEvents => typeof(State);

        protected override void ApplyComparison(CharacterAttributeView.Parameters sourceData, Entity compareData, bool instant, IAnimationProcess process)
        {
            var comp = ECS.EntityManager.GetComponentData<CharacterAttributesComponent>(compareData);

            float value = comp.Get(sourceData.Attribute);
            bool hasAttribute = value >= 0;
            bool hasRequiredValue = value >= sourceData.Value;

            process.Add(Dispatcher.Dispatch((UIEventMask)State.HasRequiredAttribute, hasAttribute, instant));
            process.Add(Dispatcher.Dispatch((UIEventMask)State.HasRequiredValue, hasRequiredValue, instant));
        }

        protected override void ClearComparison(bool instant, IAnimationProcess process)
        {
            process.Add(Dispatcher.Dispatch((UIEventMask)State.HasRequiredAttribute, false, instant));
            process.Add(Dispatcher.Dispatch((UIEventMask)State.HasRequiredValue, false, instant));
        }
    }
}
