// Stand-in for UnityEngine.InputSystem.Keyboard: a virtual keyboard with one control per Key, set by the host or a test.
using System;
using System.Text;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Keyboard : InputDevice
    {
        private readonly KeyControl[] m_Keys;

        internal Keyboard() : base("Keyboard")
        {
            Array values = Enum.GetValues(typeof(Key));
            m_Keys = new KeyControl[values.Length];
            foreach (Key key in values)
            {
                if (key == Key.None)
                {
                    continue;
                }
                string keyName = key.ToString();
                if (keyName.StartsWith("Digit", StringComparison.Ordinal))
                {
                    keyName = keyName.Substring(5);
                }
                KeyControl control = AddControl<KeyControl>(char.ToLowerInvariant(keyName[0]) + keyName.Substring(1), DisplayName(keyName));
                control.keyCode = key;
                m_Keys[(int)key] = control;
            }
        }

        public static Keyboard current => InputSystem.s_Keyboard;

        /// <summary>
        /// Handlers added here are dropped and never run, while Unity's Keyboard calls them for
        /// each character typed.
        /// </summary>
        public event Action<char> onTextInput
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// Key.None maps to an empty slot and gives null here, while Unity's Keyboard throws
        /// ArgumentOutOfRangeException for it.
        /// </summary>
        public KeyControl this[Key key] => m_Keys[(int)key];

        public KeyControl spaceKey => this[Key.Space];

        public KeyControl enterKey => this[Key.Enter];

        public KeyControl leftArrowKey => this[Key.LeftArrow];

        public KeyControl rightArrowKey => this[Key.RightArrow];

        public KeyControl upArrowKey => this[Key.UpArrow];

        public KeyControl downArrowKey => this[Key.DownArrow];

        public KeyControl f1Key => this[Key.F1];

        public KeyControl f3Key => this[Key.F3];

        private static string DisplayName(string keyName)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < keyName.Length; i++)
            {
                char c = keyName[i];
                if (i > 0 && (char.IsUpper(c) || (char.IsDigit(c) && !char.IsDigit(keyName[i - 1]) && keyName[0] != 'F')))
                {
                    sb.Append(' ');
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
