/*
 * Declares the EventBus events for aura highlighting and their shared argument struct.
 */
using Oblelin.Engine.Events;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
    public static class PreviewAuraEvents
    {
        /// <summary>
        /// Identity is the aura and building pair only: two args with the same entities but
        /// different HighlightType or ShowArrow compare equal and hash the same.
        /// </summary>
        public struct PreviewAuraEventArgs
        {
            public Entity AuraEntity;
            public Entity BuildingEntity;
            public HighlightType HighlightType;
            public bool ShowArrow;

            public override bool Equals(object obj)
            {
                if (obj is PreviewAuraEventArgs)
                {
                    PreviewAuraEventArgs other = (PreviewAuraEventArgs)obj;
                    return other.AuraEntity == AuraEntity && other.BuildingEntity == BuildingEntity;
                }

                return false;
            }

            public override int GetHashCode()
            {
                // Combines only the two entity hashes, matching Equals; unchecked lets the
                // multiplications wrap on overflow instead of throwing.
                return unchecked((((-1466551034 * -1521134295) + AuraEntity.GetHashCode()) * -1521134295) + BuildingEntity.GetHashCode());
            }
        }

        public static EventBusEvent<PreviewAuraEventArgs> BUILDING_IN_AURA_START { get; } = new EventBusEvent<PreviewAuraEventArgs>();
        public static EventBusEvent<PreviewAuraEventArgs> BUILDING_IN_AURA_END { get; } = new EventBusEvent<PreviewAuraEventArgs>();

        /// <summary>
        /// Carries just the aura entity, unlike the pair-based events above.
        /// </summary>
        public static EventBusEvent<Entity> PREVIEW_AURA_REMOVED { get; } = new EventBusEvent<Entity>();

        #region preview buildings in aura area
        public static EventBusEvent<PreviewAuraEventArgs> PREVIEW_BUILDING_IN_AURA_START { get; } = new EventBusEvent<PreviewAuraEventArgs>();
        public static EventBusEvent<PreviewAuraEventArgs> PREVIEW_BUILDING_IN_AURA_END { get; } = new EventBusEvent<PreviewAuraEventArgs>();
        #endregion
    }
}
