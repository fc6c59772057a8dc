/*
 * Reports through a custom UI event whether every skill node in a list of character skill packs
 * has been learned.
 */
namespace Game.Combat.UI.Skills
{
    using System;
    using System.Collections.Generic;

    using Oblelin.Game.Character;

    using Scripts.Skills.SkillTree;

    using Oblelin.Engine.UI;
    using Oblelin.Game.UI;

    /// <summary>
    /// This class is a widget for the AP distribution
    /// </summary>
    public class SkillTreeAPSkillFrame : DataWidget<List<CharacterSkillPack>>, IUICustomEventProvider
    {
        public Type AdditionalEvents => typeof(UIState);

        /// <summary>
        /// Set the data
        /// </summary>
        protected override void OnDataSet(List<CharacterSkillPack> data)
        {
            // Starts true and drops to false at the first unlearned node, so an empty list counts
            // as activated.
            bool activated = true;
            foreach (var entry in data)
            {
                if (!SkillTreeHandler.IsLearned(entry.CharacterEntity, entry.SkillNode))
                {
                    activated = false;
                    break;
                }
            }

            // The single-bit enum value is cast to a UIEventMask; AdditionalEvents exposes the
            // enum type for this custom event.
            m_dispatcher.Dispatch((UIEventMask)UIState.Activated, activated);
        }

        /// <summary>
        /// Release the data
        /// </summary>
        protected override void OnDataRelease(List<CharacterSkillPack> data)
        {
        }

        private enum UIState
        {
            Activated = 1 << 19,
        }
    }
}
