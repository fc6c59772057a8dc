/*
 * Prefab-based entity config that adds a localized name and description, an icon and a character
 * render, all set in the inspector and exposed through read-only properties.
 */
using Engine.GeneralECS.Runtime.Common;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.Character
{
    public class CharacterEntityConfig : PrefabEntityConfig
    {
        public LocalizedString Name => m_name;
        public LocalizedString Desc => m_desc;
        public Sprite Icon => m_icon;
        public Sprite CharacterRender => m_characterRender;

        [SerializeField] 
        protected LocalizedString m_name;
        [SerializeField]
        protected LocalizedString m_desc;
        [SerializeField]
        protected Sprite m_characterRender;
        [SerializeField]
        protected Sprite m_icon;
    }
}
