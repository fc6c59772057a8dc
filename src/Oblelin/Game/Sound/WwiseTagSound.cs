/*
 * Serializable pairing of a sound tag with a Wwise event and switch, plus a helper that strips the
 * "Texture" prefix from a tag.
 */
using System;
using Oblelin.Engine.General;
using UnityEngine;

namespace Oblelin.Game.Sound
{
    [Serializable]
    public class WwiseTagSound
    {
        public const string TEXTURE_PREFIX = "Texture";

        [SerializeField]
        private AK.Wwise.Event m_event;

        [SerializeField]
        private AK.Wwise.Switch m_switch;

        [SoundTag]
        [SerializeField]
        private string m_tag;
        public string Tag => m_tag;
        public AK.Wwise.Event Event => m_event;
        public AK.Wwise.Switch Switch => m_switch;

        public static string GetTextureName(string tag)
        {
            // Replace removes every occurrence, not only a leading one. For example,
            // "TextureGrass" becomes "Grass".
            return tag.Replace(TEXTURE_PREFIX, "");
        }
    }
}
