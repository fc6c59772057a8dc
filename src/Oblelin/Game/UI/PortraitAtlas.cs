namespace Oblelin.Game.UI
{
    using System.Collections.Generic;
    using System.Linq;

    using Oblelin.Game.Character.UI;

    using UnityEngine;

    /// <summary>
    /// Texture atlas to hold all the portraits
    /// </summary>
    public class PortraitAtlas : System.IDisposable
    {
        /// <summary>
        /// Portrait render resolution
        /// </summary>
        private const int PORTRAIT_SIZE = 128;
        /// <summary>
        /// Size of the atlas
        /// </summary>
        private const int ATLAS_SIZE = 2048;
        /// <summary>
        /// Number of portraits per row of the atlas
        /// </summary>
        private const int PORTRAIT_PER_ROW = (int)(ATLAS_SIZE / (float)PORTRAIT_SIZE);
        /// <summary>
        /// Number of portraits in the atlas
        /// </summary>
        private const int PORTRAIT_PER_ATLAS = PORTRAIT_PER_ROW * PORTRAIT_PER_ROW;
        /// <summary>
        /// Size of a step in the atlas
        /// </summary>
        private const float STEP = 1.0f / PORTRAIT_PER_ROW;

        /// <summary>
        /// The atlas texture
        /// </summary>
        private Texture2D m_texture = new Texture2D(ATLAS_SIZE, ATLAS_SIZE);

        /// <summary>
        /// The render target for the portraits
        /// </summary>
        private RenderTexture m_renderTarget = new RenderTexture(PORTRAIT_SIZE, PORTRAIT_SIZE, 32);

        /// <summary>
        /// The available indices in the atlas
        /// </summary>
        private Queue<int> m_availableIndices = new Queue<int>(Enumerable.Range(0, PORTRAIT_PER_ATLAS));

        /// <summary>
        /// The Sprites in the atlas
        /// </summary>
        private Dictionary<int, Sprite> m_sprites = new Dictionary<int, Sprite>();

        /// <summary>
        /// Check if the atlas is full
        /// </summary>
        public bool IsFull => m_availableIndices.Count == 0;
        /// <summary>
        /// Get the sprite at the given index
        /// </summary>
        public Sprite this[int index]
            => m_sprites[index];

        /// <summary>
        /// Take a portrait in the atlas
        /// </summary>
        public void TakePortrait(System.Action beforeRender, out int index, out Sprite sprite)
        {
            // CharacterPortraitManager only passes atlases that are not full, so this guards
            // direct callers.
            if (IsFull)
                throw new System.ArgumentOutOfRangeException("No space available in the portrait atlas");

            // Slots come back in release order; 16 per row times 16 rows gives 256 slots per
            // atlas.
            index = m_availableIndices.Dequeue();
            Rect relativeRect = ComputeRect(index);
            // Example: index 17 gives relative (1/16, 1/16), which is pixel (128, 128) in a 2048
            // atlas.
            Vector2 position = relativeRect.position * ATLAS_SIZE;
            
            // Invert y position to match unity texture coordinates
            position.y = ATLAS_SIZE - position.y - PORTRAIT_SIZE;
            // With the flip, index 17 sits at y = 2048 - 128 - 128 = 1792, in the second row from
            // the top.
            Rect rect = new(position, relativeRect.size * ATLAS_SIZE);
            // The sprite points at the shared atlas texture, so it shows whatever ReadPixels
            // writes to its rectangle below.
            sprite = Sprite.Create(m_texture, rect, Vector2.one / 2);
            m_sprites.Add(index, sprite);

            CharacterPreviewController.Instance.PortraitTaker.TakePortrait(beforeRender, m_renderTarget,
                new Rect(0, 0, 1, 1), CameraPreviewPortraitTaker.CameraSetup.Portrait);

            RenderTexture oldActive = RenderTexture.active;
            RenderTexture.active = m_renderTarget;
            // Copies the 128 by 128 render into the slot's pixel rectangle computed above.
            m_texture.ReadPixels(new Rect(0, 0, PORTRAIT_SIZE, PORTRAIT_SIZE), (int)position.x, (int)position.y);
            m_texture.Apply();
            RenderTexture.active = oldActive;
        }

        /// <summary>
        /// Release an available portrait in the atlas
        /// </summary>
        public void Release(int index)
        {
            // Returning an index that is already in the queue would later give two portraits the
            // same slot.
            m_availableIndices.Enqueue(index);
            if(m_sprites.TryGetValue(index, out Sprite sprite))
            {
                UnityEngine.Object.Destroy(sprite);
                m_sprites.Remove(index);
            }
        }

        /// <summary>
        /// Returns a rectangle in 0 to 1 atlas space with row 0 at the top, before the y flip in
        /// TakePortrait.
        /// </summary>
        private Rect ComputeRect(int index)
        {
            return new Rect
            {
                x = (index % PORTRAIT_PER_ROW) * STEP,
                y = (index / PORTRAIT_PER_ROW) * STEP,
                width = STEP,
                height = STEP
            };
        }

        public void Dispose()
        {
            // Destroys only the atlas and render target; callers must drop all PortraitInfo
            // entries that refer to this atlas.
            Object.Destroy(m_texture);
            Object.Destroy(m_renderTarget);

            foreach (var sprite in m_sprites.Values)
                Object.Destroy(sprite);
        }
    }
}
