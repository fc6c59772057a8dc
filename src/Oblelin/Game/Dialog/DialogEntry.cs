/*
 * Serializable value describing one dialog line: who speaks, the localized text, an optional sound
 * event and image, and how the text is styled or shaken. The speaker name comes from the linked
 * actor when one is set, otherwise from the entry's own localized name. The sound event and the
 * validation flag are the only values with setters.
 */
#nullable enable

using I2.Loc;
using System;
using UnityEngine;

namespace Oblelin.Game.Dialog
{
    [Serializable]
    public struct DialogEntry
    {
        private const string TEXT_PARAMETER_GROUP = "Text Parameters";

        [SerializeField] private DialogContentType m_contentType;
        [SerializeField] private LiteDialogActor m_dialogActor;
        [SerializeField] private LocalizedString m_name;
        [SerializeField] private LocalizedString m_dialog;
        [SerializeField] private string m_dialogSoundEvent;
        [SerializeField, HideInInspector] private Sprite m_dialogImage;

        [SerializeField] private bool m_isBold;
        [SerializeField] private bool m_isShaking;
        [SerializeField] private float m_shakingLength;
        [SerializeField] private float m_shakingStrength;
        [SerializeField] private float m_shakingVibrato;
        /// <summary>
        /// Set to true when the voice-over key is derived, and the public setter lets other code
        /// clear it again.
        /// </summary>
        [SerializeField, HideInInspector] private bool m_needValidate;

        public DialogContentType ContentType => m_contentType;
        public LiteDialogActor DialogActor => m_dialogActor;
        /// <summary>
        /// When an actor is assigned, its name wins even if m_name is also filled in; otherwise the
        /// localized name converts implicitly to its string.
        /// </summary>
        public string Name => m_dialogActor != null ? m_dialogActor.Name : m_name;
        public string Dialog => m_dialog;
        public string DialogSoundEvent
        {
            get => m_dialogSoundEvent;
            set => m_dialogSoundEvent = value;
        }
        public Sprite DialogImage => m_dialogImage;

        public bool IsBold => m_isBold;
        public bool IsShaking => m_isShaking;
        public float ShakingLength => m_shakingLength;
        public float ShakingStrength => m_shakingStrength;
        public float ShakingVibrato => m_shakingVibrato;
        public bool NeedValidate
        {
            get => m_needValidate;
            set => m_needValidate = value;
        }

        /// <summary>
        /// Only Normal content gets a voice-over key derived from the dialog's localization term;
        /// other content types keep whatever event they already had.
        /// </summary>
        private void ValidateDialogVO()
        {
            if (m_contentType == DialogContentType.Normal )
            {
                m_needValidate = true;
                // The key is built from the dialog text's localization term, so it follows the
                // term rather than the translated text.
                m_dialogSoundEvent = VoiceOverUtils.GetSoundEventKey(m_dialog.mTerm);
            }
        }
    }
}
