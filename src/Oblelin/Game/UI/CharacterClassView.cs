/*
 * Shows a character's archetype as an icon taken from the global UI config and its class as a
 * localized name, reading both from the character's archetype and class components.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Localization;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CharacterClassView : EntityViewUI
    {
        [SerializeField]
        private Image m_archetypeIcon;

        [SerializeField]
        private I2.Loc.Localize m_className;

        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data) && ECS.Has<CharacterArchetypeComponent>(data) && ECS.Has<CharacterClassComponent>(data);
        }
        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // The archetype is stored as a CharacterAttribute, so its icon comes from the same
            // base-attribute icon lookup that attribute rows use.
            CharacterAttribute archetype = ECS.Get<CharacterArchetypeComponent>(Data).Archetype;
            CharacterClass @class = ECS.Get<CharacterClassComponent>(Data).Class;
            
            m_archetypeIcon.TrySetSprite(GlobalUIConfig.Instance.GetBaseAttributeIcon(archetype));
            m_className?.SetLocalizedString(@class.ToLocalizationKey());
        }
    }
}
