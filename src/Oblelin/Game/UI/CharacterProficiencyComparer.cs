/*
 * Shows whether an entity has a given proficiency by setting a True or False enum state on the
 * dispatcher. Clearing always sets False.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class CharacterProficiencyComparer : ViewComparer<ProficiencyType, Entity>, IUIEnumEventProvider<CharacterProficiencyComparer.HasProficiency>
    {
        private enum HasProficiency
        {
            True,
            False,
        }

        protected override void ApplyComparison(ProficiencyType sourceData, Entity compareData, bool instant, IAnimationProcess process)
        {
            bool result = false;

            // A linear scan of the entity's proficiency buffer that stops at the first matching
            // entry. An empty buffer leaves the result false, and a search for one proficiency
            // among three other entries yields False.
            var proficienxiesBuffer = ECS.GetDynamicBuffer<VisitorProficiencyElementData>(compareData);
            for (int i = 0; i < proficienxiesBuffer.Length; i++)
            {
                if (proficienxiesBuffer[i].Value == sourceData)
                {
                    result = true;
                    break;
                }
            }

            process.Add(Dispatcher.SetState(result ? HasProficiency.True : HasProficiency.False, instant));
        }

        protected override void ClearComparison(bool instant, IAnimationProcess process)
        {
            process.Add(Dispatcher.SetState(HasProficiency.False, instant));
        }
    }
}
