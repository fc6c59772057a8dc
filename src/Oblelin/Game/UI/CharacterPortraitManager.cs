/*
 * Caches one portrait sprite per entity and per customization preset, rendering each only on the
 * first request into a shared list of PortraitAtlas textures. On a cache miss, CreatePortrait
 * picks an atlas with a free slot or adds a new one, and hands it a callback that loads the
 * character into the preview controller before rendering. The cache keeps the atlas and slot index
 * so ReleasePortrait can free the slot. Clear disposes every atlas and empties both caches, and it
 * also runs when the object is destroyed.
 */
namespace Oblelin.Game.UI
{
    using System.Collections.Generic;

    using Oblelin.Engine;
    using Oblelin.Game.Character.UI;


    using Unity.Entities;

    using UnityEngine;

    /// <summary>
    /// Manager for the character portraits
    /// </summary>
    public class CharacterPortraitManager : MonoSingleton<CharacterPortraitManager>
    {
        /// <summary>
        /// Struct for the portrait information
        /// </summary>
        public struct PortraitInfo
        {
            /// <summary>
            /// Atlas and Index identify the slot to free on release; Sprite is what callers
            /// receive.
            /// </summary>
            public PortraitAtlas Atlas;
            public int Index;
            public Sprite Sprite;
        }

        private Dictionary<Entity, PortraitInfo> m_portraits = new();
        private Dictionary<CharacterCustomizationPresetConfig, PortraitInfo> m_presetPortraits = new();
        private List<PortraitAtlas> m_atlases = new();

        [SerializeField] private UnityEngine.AddressableAssets.AssetReference m_previewScene;

        /// <summary>
        /// Get the portrait of the character
        /// </summary>
        public Sprite GetPortrait(Entity entity)
        {
            if (m_portraits.TryGetValue(entity, out var info))
                return info.Sprite;

            // The callback only runs inside the atlas render, right before the camera draws, so
            // the preview shows this entity.
            PortraitInfo portraitInfo = CreatePortrait(() =>
            {
                CharacterPreviewController.Instance.SetCharacter(entity, true);
            });
            m_portraits.Add(entity, portraitInfo);
            return portraitInfo.Sprite;
        }

        /// <summary>
        /// Release the portrait of the character
        /// </summary>
        public void ReleasePortrait(Entity entity)
        {
            // An unknown entity is ignored; preset portraits have no release path and stay until
            // Clear.
            if (m_portraits.TryGetValue(entity, out var info))
            {
                info.Atlas.Release(info.Index);
                m_portraits.Remove(entity);
            }
        }

        /// <summary>
        /// Get the portrait of the character
        /// </summary>
        public Sprite GetPortrait(CharacterCustomizationPresetConfig presetConfig)
        {
            if (m_presetPortraits.TryGetValue(presetConfig, out var info))
                return info.Sprite;

            info = CreatePortrait(() =>
            {
                CharacterPreviewController.Instance.SetCharacter(presetConfig.Get(), true);
            });
            m_presetPortraits.Add(presetConfig, info);
            return info.Sprite;
        }

        private PortraitInfo CreatePortrait(System.Action applyCustomization)
        {
            // The first atlas with a free slot is reused, including slots freed by earlier
            // releases, and a new atlas is added only when every existing one is full.
            PortraitAtlas atlas = m_atlases.Find(a => !a.IsFull);
            if (atlas == null)
            {
                atlas = new PortraitAtlas();
                m_atlases.Add(atlas);
            }

            atlas.TakePortrait(applyCustomization, out int index, out Sprite sprite);

            return new PortraitInfo
            {
                Atlas = atlas,
                Index = index,
                Sprite = sprite
            };
        }

        /// <summary>
        /// Clear the portraits
        /// </summary>
        public void Clear()
        {
            // Disposing an atlas destroys its texture and sprites, so any sprite handed out
            // earlier becomes invalid after Clear.
            foreach (var atlas in m_atlases)
                atlas.Dispose();

            m_atlases.Clear();
            m_presetPortraits.Clear();
            m_portraits.Clear();
        }

        protected override void OnMonoDestroy()
        {
            base.OnMonoDestroy();
            // Frees all atlas textures when the manager is destroyed.
            Clear();
        }
    }
}
