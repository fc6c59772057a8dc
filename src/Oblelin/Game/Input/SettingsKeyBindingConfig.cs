using System.Collections.Generic;
using I2.Loc;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.Input
{
    /// <summary>
    /// The bindings listed in the key binding settings, the control paths a binding may be moved
    /// to, and the prompt shown when a new key is already taken.
    /// </summary>
    [CreateAssetMenu(fileName = "SettingsKeyBindingConfig", menuName = "Oblelin/Config/SettingsKeyBindingConfig")]
    public class SettingsKeyBindingConfig : SingletonScriptableObject<SettingsKeyBindingConfig>
    {
        [SerializeField] private List<OblelinInput> m_keyBindings = new List<OblelinInput>();
        [SerializeField] private List<string> m_availablePaths = new List<string>();
        [SerializeField] private LocalizedString m_rebindingConflictPrompt;

        public List<OblelinInput> KeyBindings => m_keyBindings;
        public List<string> AvailablePaths => m_availablePaths;
        public LocalizedString RebindingConflictPrompt => m_rebindingConflictPrompt;
    }
}
