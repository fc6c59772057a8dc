/*
 * Shows a skill-tree connector line as active when SkillTreeHandler reports the pack's node
 * unlocked for its character, passing the Refresh flag through to the dispatcher.
 */
using System;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Skills.SkillTree;

namespace Oblelin.Game.UI
{
    public class SkillTreeLine : UIWidget, ISetupable<(CharacterSkillPack CharacterSkillPack, bool Refresh)>, IUICustomEventProvider
    {
        public Type AdditionalEvents => typeof(LineState);

        public void Setup((CharacterSkillPack CharacterSkillPack, bool Refresh) data)
        {
            bool unlocked = SkillTreeHandler.IsUnlocked(data.CharacterSkillPack.CharacterEntity, data.CharacterSkillPack.SkillNode);
            m_dispatcher.Dispatch((UIEventMask)LineState.Activated, unlocked, data.Refresh);
        }

        private enum LineState
        {
            Activated = 1 << 19,
        }
    }
}
