/*
 * Shows one character attribute with its value. The icon, localized name and description come from
 * the global UI config for that attribute, and the value is written as text and dispatched to
 * float reactors. The icon image, name, description and value text are checked before use, so a
 * prefab can leave them out.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CharacterAttributeView : ViewUI<CharacterAttributeView.Parameters>
    {
        /// <summary>
        /// Input for one row: which attribute to show and its current value.
        /// </summary>
        public struct Parameters
        {
            public CharacterAttribute Attribute;
            public float Value;
        }

        [SerializeField]
        private UnityEngine.UI.Image m_icon;

        [SerializeField]
        private Localize m_name;
        [SerializeField]
        private Localize m_description;

        [SerializeField]
        private TMP_Text m_value;

        [SerializeField]
        private FloatBehaviour.DispatchList m_reactors;

        [SerializeField]
        private SpriteTarget m_attributeSprite;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            GeneralInfo info = GlobalUIConfig.Instance.GetBaseAttributeInfo(Data.Attribute);
            if(m_icon)
                m_icon.sprite = info.Icon;
            
            m_attributeSprite.Set(info.Icon);
            m_name?.SetLocalizedString(info.Name);
            m_description?.SetLocalizedString(info.Description);
            m_value?.SetText($"{Data.Value}");
            
            process.Add(m_reactors.Dispatch(Data.Value, instant, cancellationToken));
        }
    }

}
