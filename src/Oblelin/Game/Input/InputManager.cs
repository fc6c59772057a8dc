using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.UI;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.Input
{
    /// <summary>
    /// System to handle user inputs, forming an abstraction layer ontop of Unity's input system.
    /// Also handles Keybindings modifications and storage into PlayerPrefs.
    /// </summary>
    public class InputManager : InitializableMonoSingleton<InputManager>
    {
        /// <summary>
        /// Key used to store Keybindings in PlayerPrefs.
        /// </summary>
        private const string KEYMAPPING_PLAYERPREF_KEY = "KeymappingOverride";

        /// <summary>
        /// GUID for the cancel action
        /// </summary>
        private static readonly Guid CANCEL_ACTION_GUID = new Guid("73728d67-7ca2-4bd2-9702-dacb1d13250b");

        #region Action Map definitions

        /// <summary>
        /// OblelinActions asset that contains the input action maps and actions.
        /// </summary>
        private static Lazy<OblelinActions> m_oblelinAction = new(() => new OblelinActions());

        /// <summary>
        /// OblelinActions asset that contains the input action maps and actions.
        /// </summary>
        public static OblelinActions OblelinActions => m_oblelinAction.Value;

        /// <summary>
        /// General-level inputs that are always available unless override by gameplay strongly.
        /// </summary>
        public static OblelinActions.GeneralActions General => OblelinActions.General;

        /// <summary>
        /// Inputs that are active on Planning Mode
        /// </summary>
        public static OblelinActions.BasePlanningActions BasePlanning => OblelinActions.BasePlanning;

        /// <summary>
        /// Inputs that are active on Combat Mode
        /// </summary>
        public static OblelinActions.CombatActions Combat => OblelinActions.Combat;

        /// <summary>
        /// Inputs that are active whenever any UI element is active.
        /// </summary>
        public static OblelinActions.UIActions UI => OblelinActions.UI;

        /// <summary>
        /// Inputs that are active during fishing minigame
        /// </summary>
        public static OblelinActions.FishingActions Fishing => OblelinActions.Fishing;

        #endregion

        private bool m_gameplayActive = true;
        private HashSet<object> m_onlyUI = new();
        private HashSet<object> m_uiNotInBasePlanning = new();
        private HashSet<object> m_onlyCancelInUI = new();
        private HashSet<InputActionMap> m_enabledActions = new();
        /// <summary>
        /// Maps bindings from it Binding id to it's parent OblelinInputBinding, always initialized to hold all bindings
        /// </summary>
        private Dictionary<Guid, OblelinInputBinding> m_bindingMap = new();
        /// <summary>
        /// Maps Guids of OblelinInputs as keys to determine if a binding can be rebound
        /// if binding is true, the binding is rebindable, if false, it's allowed to be rebound but taken by an non legal binding
        /// </summary>
        private Dictionary<Guid, bool> m_rebindableBindingStatus = new();

        private HashSet<InputActionMap> m_uiActions;

        /// <summary>
        /// The <see cref="Mouse.position"/> position
        /// </summary>
        public static Vector2 MousePosition => Mouse.current.position.ReadValue();

        private bool m_inited;

        public override IEnumerable<Type> Dependencies => null;

        public override Task Deinit()
        {
            m_bindingMap.Clear();
            // Disposing the lazily created asset leaves the Lazy holding the disposed instance, so
            // later static accesses return that same object.
            m_oblelinAction.Value.Dispose();

            m_inited = false;
            return Task.CompletedTask;
        }

        private void OnEnable()
        {
            InitImpl();
        }

        private void OnDisable()
        {
            // Clears the callback interfaces on every map so that no handlers stay attached while
            // this object is disabled.
            OblelinActions.BasePlanning.SetCallbacks(null);
            OblelinActions.Combat.SetCallbacks(null);
            OblelinActions.General.SetCallbacks(null);
            OblelinActions.UI.SetCallbacks(null);
            OblelinActions.Debug.SetCallbacks(null);
            OblelinActions.Fishing.SetCallbacks(null);
        }

        private void InitImpl()
        {
            if (m_inited)
            {
                return;
            }

            // The flag is set before any work, so OnEnable and Init can both call this and the
            // body runs once per lifetime until Deinit resets it.
            m_inited = true;
            
            General.Enable();
            DontDestroyOnLoad(gameObject);
            // Saved overrides are applied before the binding map below is built. The map stores
            // map, action and index, not paths, so it reads the current paths either way.
            LoadMapping();
            OblelinActions.UI.Enable();
 
            // Maps that count as UI for RefreshActionMaps. They stay enabled whenever gameplay is
            // active, regardless of requests or the only-UI lock.
            m_uiActions = new HashSet<InputActionMap>
            {
                OblelinActions.UI.Get(),
                OblelinActions.BasePlanning.Get(),
                OblelinActions.Fishing.Get()
            };

            //populate mapping of all bindings
            foreach (InputActionMap actionMap in OblelinActions.asset.actionMaps)
            {
                foreach (InputAction action in actionMap.actions)
                {
                    for (int index = 0; index < action.bindings.Count; index++)
                    {
                        OblelinInputBinding binding = new OblelinInputBinding
                        {
                            ActionMap = actionMap,
                            Action = action,
                            Index = index,
                        };
                        // Binding ids must be unique across all maps. A duplicate makes Add throw
                        // and stops the rest of initialisation.
                        m_bindingMap.Add(action.bindings[index].id, binding);
                    }
                }
            }

            //initial rebindable status
            m_rebindableBindingStatus.Clear();
            var bindings = SingletonScriptableObject<SettingsKeyBindingConfig>.Instance.KeyBindings;
            for (int i = 0; i < bindings.Count; i++)
            {
                var oblelinInput = bindings[i];
                m_rebindableBindingStatus[oblelinInput.Reference.Id] = true;
            }
        }

        /// <summary>
        /// Tries to get the <see cref="OblelinInputBinding"/> representation of the Input Binding with the specified Guid.
        /// </summary>
        /// <param name="guid"> Guid of <see cref="UnityEngine.InputSystem.InputBinding"/> being searched by. </param>
        /// <param name="binding"> Resulting <see cref="OblelinInputBinding"/> for out parameter. Null if not found. </param>
        /// <returns> True if found a <see cref="OblelinInputBinding"/> with the specified binding Guid. </returns>
        public bool TryGetBinding(Guid guid, out OblelinInputBinding binding)
        {
            return m_bindingMap.TryGetValue(guid, out binding);
        }

        public override Task Init()
        {
            InitImpl();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Saved the overriden keybindings onto PlayerPrefs.
        /// </summary>
        public static void SaveMapping()
        {
            Dictionary<Guid, string> overridePaths = new();

            //PlayerPrefs stored path is only those keybinding overriden
            foreach (InputActionMap actionMap in OblelinActions.asset.actionMaps) {
                foreach (InputBinding binding in actionMap.bindings) {
                    // Only overrides whose path is one of the configured available paths are
                    // persisted. A binding left on an illegal or conflicting path is saved as its
                    // default.
                    if(!string.IsNullOrEmpty(binding.overridePath) && SingletonScriptableObject<SettingsKeyBindingConfig>.Instance.AvailablePaths.Contains(binding.overridePath)){
                        overridePaths[binding.id] = binding.overridePath;
                    }
                }
            }
            var dat = SerializationUtility.SerializeValue(overridePaths, DataFormat.Binary);
            
            // Binary serializer output is stored as a UTF-8 decoded string, because PlayerPrefs
            // only holds strings. The load and check paths turn it back into bytes with
            // Encoding.Default, so saving and loading only agree where both encodings give the
            // same bytes for this data.
            PlayerPrefs.SetString(KEYMAPPING_PLAYERPREF_KEY, System.Text.Encoding.UTF8.GetString(dat));
            EventBus.Dispatch(InputEvents.INPUT_UPDATED);
        }

        /// <summary>
        /// Loads <see cref="Oblelin.Game.Input.OblelinActions.asset"/>'s overriden keybindings from PlayerPrefs.
        ///
        /// </summary>
        public static void LoadMapping()
        {
            if (!PlayerPrefs.HasKey(KEYMAPPING_PLAYERPREF_KEY))
            {
                return;
            }
            // The inverse of SaveMapping's string encoding. A stored value that fails to
            // deserialize into a dictionary comes back null and is ignored by the check below.
            var serializedDat = 
                System.Text.Encoding.Default.GetBytes(PlayerPrefs.GetString(KEYMAPPING_PLAYERPREF_KEY));
            
            var overridePaths = SerializationUtility.DeserializeValue<Dictionary<Guid, string>>(serializedDat, DataFormat.Binary);
            
            if (overridePaths == null)
            {
                return;
            }

            foreach (InputActionMap actionMap in OblelinActions.asset.actionMaps)
            {
                var bindings = actionMap.bindings;
                for (int i = 0; i < bindings.Count; i++)
                {
                    // key = binding.id , path == overridePath
                    if (overridePaths.TryGetValue(bindings[i].id, out var newOverridePath))
                    {
                        // Overrides are applied by index within the map's flattened binding list,
                        // so the stored binding ids must still exist in the asset. Ids that are no
                        // longer present are silently skipped.
                        actionMap.ApplyBindingOverride(i, new InputBinding { overridePath = newOverridePath });
                    }
                }
            }
            EventBus.Dispatch(InputEvents.INPUT_RESET);
        }

        /// <summary>
        /// Updates a certain keybinding reference legal status
        /// </summary>
        /// <param name="bindingGuid"> Guid of the <see cref="UnityEngine.InputSystem.InputBinding"/>, a.k.a <see cref="OblelinInput.Reference"/> </param>
        /// <param name="isLegal"> Legality. </param>
        /// <returns>True if found a reference with the key binding guid.</returns>
        public bool TryUpdateRebindableStatus(Guid bindingGuid, bool isLegal)
        {
            // Uses the singleton instance rather than this object, and only updates ids that are
            // already tracked, so unknown ids are not added.
            if (MonoSingleton<InputManager>.Instance.m_rebindableBindingStatus.ContainsKey(bindingGuid))
            {
                MonoSingleton<InputManager>.Instance.m_rebindableBindingStatus[bindingGuid] = isLegal;
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Checks if the binding reference, by id, has a new keybinding set.
        /// </summary>
        /// <param name="bindingReferenceId"> Guid of the <see cref="UnityEngine.InputSystem.InputBinding"/>, a.k.a <see cref="OblelinInput.Reference"/> </param>
        /// <returns>Returns true if a new keybinding is set.</returns>
        public static bool IsNewBindingOverridden(Guid bindingReferenceId)
        {
            // There is no HasKey check here. A missing key reads as an empty string, and the null
            // and Count guards below treat an undeserializable result as "nothing saved".
            var playerPrefsBindingMap = 
                System.Text.Encoding.Default.GetBytes(PlayerPrefs.GetString(KEYMAPPING_PLAYERPREF_KEY));
            var bindingOverrides = SerializationUtility.DeserializeValue<Dictionary<Guid, string>>(playerPrefsBindingMap, DataFormat.Binary);

            if (MonoSingleton<InputManager>.Instance.m_bindingMap.TryGetValue(bindingReferenceId, out var binding))
            {
                var currentOverridePath = binding.Binding.overridePath;
                var oldOverridePath = string.Empty;

                if (bindingOverrides != null && bindingOverrides.Count > 0)
                {
                    bindingOverrides.TryGetValue(bindingReferenceId, out oldOverridePath);
                }

                // A change counts only when at least one side is non-empty and the two differ. For
                // example, an in-memory override of a key path compared with no stored override
                // returns true, while both being empty returns false.
                if (!string.IsNullOrEmpty(currentOverridePath) || !string.IsNullOrEmpty(oldOverridePath))
                {
                    if(currentOverridePath != oldOverridePath)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if any keybindings overridden from the default (The default is determined as empty/null overridePath).
        /// </summary>
        /// <returns>Returns true if any keybinding was overriden from the default.</returns>
        public static bool ExistsNewBindingOverridden()
        {
            // The saved data is read once, and each configured binding is compared against it
            // using the same rule as IsNewBindingOverridden.
            var bindingOverrides = 
                SerializationUtility.DeserializeValue<Dictionary<Guid, string>>(
                    System.Text.Encoding.Default.GetBytes(PlayerPrefs.GetString(KEYMAPPING_PLAYERPREF_KEY)), DataFormat.Binary);

            foreach(var keyBinding in SingletonScriptableObject<SettingsKeyBindingConfig>.Instance.KeyBindings)
            {
                var oblelinInput = keyBinding;
                if (MonoSingleton<InputManager>.Instance.m_bindingMap.TryGetValue(oblelinInput.Reference.Id, out var binding))
                {
                    var currentOverridePath = binding.Binding.overridePath;
                    var oldOverridePath = string.Empty;

                    if (bindingOverrides != null && bindingOverrides.Count > 0)
                    {
                        bindingOverrides.TryGetValue(oblelinInput.Reference.Id, out oldOverridePath);
                    }

                    if (!string.IsNullOrEmpty(currentOverridePath) || !string.IsNullOrEmpty(oldOverridePath))
                    {
                        if(currentOverridePath != oldOverridePath)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if a Binding is legal (doesn't conflict with other keybindings)
        /// </summary>
        /// <param name="oblelinInputBindingGuid">Guid of the binding to check.</param>
        /// <returns>Returns true if the input binding is legal.</returns>
        public static bool IsRebindingLegal(Guid oblelinInputBindingGuid)
        {
            // Ids that are not tracked report as illegal, the same as a tracked binding that is
            // marked illegal.
            return MonoSingleton<InputManager>.Instance.m_rebindableBindingStatus.TryGetValue(oblelinInputBindingGuid, out var legal) && legal;
        }

        /// <summary>
        /// Checks all rebindable bindings to see if any is illegal
        /// </summary>
        /// <returns>Returns true if any is illegal.</returns>
        public static bool ExistsBindingIllegal()
        {
            foreach (var keyBinding in SingletonScriptableObject<SettingsKeyBindingConfig>.Instance.KeyBindings)
            {
                if (!IsRebindingLegal(keyBinding.Reference.Id))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if there's at leats one input that is still not on its original default
        /// </summary>
        /// <returns>Returns true if the keybindings are not all default.</returns>
        public static bool AreBindingsNotAllDefault()
        {
            foreach (var oblelinInput in SingletonScriptableObject<SettingsKeyBindingConfig>.Instance.KeyBindings)
            {
                if (MonoSingleton<InputManager>.Instance.m_bindingMap.TryGetValue(oblelinInput.Reference.Id, out var binding) &&
                    binding.EffectivePath != binding.Binding.path)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the input binding, before assignment, would clash with the available bindings, if so, output the other binding reference it's clashing against
        /// </summary>
        /// <param name="binding">Input binding being used</param>
        /// <param name="otherBinding">Conflicting binding reference, if one exists.</param>
        /// <returns></returns>
        public static bool TryCheckBindingAvailability(OblelinInputBinding binding, out OblelinInputBinding? otherBinding)
        {
            otherBinding = null;
            
            foreach (var oblelinInput in SingletonScriptableObject<SettingsKeyBindingConfig>.Instance.KeyBindings)
            {
                if (oblelinInput.Reference.Id == binding.Guid)
                {
                    continue;
                }
                
                if (MonoSingleton<InputManager>.Instance.m_bindingMap.TryGetValue(oblelinInput.Reference.Id, out var oblelinInputBinding)
                    && oblelinInputBinding.EffectivePath == binding.EffectivePath)
                {
                    // A second clash, or a clash with a binding that is not in the rebindable set,
                    // makes the new path unavailable. Exactly one clash with a rebindable binding
                    // is reported through otherBinding so the caller can swap the two.
                    if (otherBinding != null || !MonoSingleton<InputManager>.Instance.m_rebindableBindingStatus.ContainsKey(oblelinInputBinding.Guid) )
                    {
                        return false;
                    }
                    otherBinding = oblelinInputBinding;
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// After a binding has it's binding overriden, if it has a conflicting duplicate with an interfered overridable key,
        /// swap their bindings by passing them in as params
        /// </summary>
        /// <param name="otherBinding"> The binding that clashed with OblelinActions.asset previous binding.  </param>
        /// <param name="previousPath"> OblelinAction.asset's previous binding </param>
        public static void SwapDuplicateBindings(OblelinInputBinding otherBinding, string previousPath)
        {
            // If the path being handed over is the other binding's own default, its override is
            // removed rather than overridden with the same path. This keeps
            // AreBindingsNotAllDefault and the saved data free of no-op overrides.
            if(previousPath == otherBinding.Binding.path)
            { //remove previous binding override
                    otherBinding.Action.RemoveBindingOverride(otherBinding.Index);
            }
            else
            { //give it the previous key binding (the one that it was conflicting with.)
                otherBinding.Action.ApplyBindingOverride(otherBinding.Index, previousPath);
            }

            //if other binding was rebindable, has now a new path (or default), must update it's legal status.
            if (MonoSingleton<InputManager>.Instance.m_rebindableBindingStatus.ContainsKey(otherBinding.Guid))
            {
                // After the swap, the other binding is legal when it is back on its default (empty
                // override) or sits on one of the configured available paths.
                bool newStatus = string.IsNullOrEmpty(otherBinding.OverridePath) || 
                                 SingletonScriptableObject<SettingsKeyBindingConfig>.Instance.AvailablePaths.Contains(otherBinding.OverridePath);
                
                MonoSingleton<InputManager>.Instance.m_rebindableBindingStatus[otherBinding.Guid] = newStatus;
            }

            // Listeners receive the swapped binding's id and the path it now holds, so UI showing
            // that key can refresh.
            EventBus.Dispatch(InputEvents.INPUT_REBOUND,
                new InputEvents.InputReboundPair(otherBinding.Guid, previousPath));
        }

        /// <summary>
        /// Reset default binds to PlayerPrefs
        /// </summary>
        public static void ResetToPlayerPrefs()
        {
            // Overrides are cleared without raising INPUT_RESET, because LoadMapping raises it
            // once after reapplying the saved paths.
            ResetMappingToDefault(true);
            LoadMapping();
        }

        /// <summary>
        /// Reset to default keybinding
        /// </summary>
        public static void ResetMappingToDefault(bool withoutNotify = false)
        {
            foreach (var inputActionMap in OblelinActions.asset.actionMaps)
            {
                inputActionMap.RemoveAllBindingOverrides();
            }

            var keyMappings = SingletonScriptableObject<SettingsKeyBindingConfig>.Instance.KeyBindings;
            // Legality is rebuilt from the configuration, so every rebindable binding becomes
            // legal again after overrides are removed.
            MonoSingleton<InputManager>.Instance.m_rebindableBindingStatus.Clear();
            for (int i = 0; i < keyMappings.Count; i++)
            {
                var oblelinInput = keyMappings[i];
                MonoSingleton<InputManager>.Instance.m_rebindableBindingStatus[oblelinInput.Reference.Id] = true;
            }
            
            if (withoutNotify)
            {
                return;
            }
            EventBus.Dispatch(InputEvents.INPUT_RESET);
        }

        /// <summary>
        /// Enable the given set of action maps by setting <see cref="m_enabledActions"/> and calling <see cref="RefreshActionMaps"/>
        /// </summary>
        /// <param name="actionMaps">The action maps to enable</param>
        public void SetEnabledActionMaps(List<OblelinActionMapReference> actionMaps)
        {
            // The requested set replaces the previous one instead of being merged into it.
            // References that fail to resolve are dropped.
            m_enabledActions.Clear();

            foreach (var actionMap in actionMaps)
            {
                if (actionMap.TryGet(out var inputActionMap))
                {
                    m_enabledActions.Add(inputActionMap);
                }
            }
            
            RefreshActionMaps();
        }

        /// <summary>
        /// Set <see cref="m_gameplayActive"/>, and call <see cref="RefreshActionMaps"/>
        /// </summary>
        /// <param name="active">Is gameplay active</param>
        public void SetGameplayActive(bool active)
        {
            m_gameplayActive = active;
            RefreshActionMaps();
        }

        /// <summary>
        /// Add or remove <paramref name="context"/> from <see cref="m_onlyUI"/> and call <see cref="RefreshActionMaps"/>
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="active">Add or remove context from the hashset</param>
        public void SetOnlyUI(object context, bool active)
        {
            if (active)
            {
                m_onlyUI.Add(context);
            }
            else
            {
                m_onlyUI.Remove(context);
            }
            
            RefreshActionMaps();
        }

        /// <summary>
        /// Add or remove <paramref name="context"/> from <see cref="m_onlyCancelInUI"/> and call <see cref="RefreshActionMaps"/>
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="active">Add or remove context from the hashset</param>
        public void SetUICancelOnly(object context, bool active)
        {
            if (active)
            {
                m_onlyCancelInUI.Add(context);
            }
            else
            {
                m_onlyCancelInUI.Remove(context);
            }
            
            RefreshActionMaps();
        }

        /// <summary>
        /// Enable / Disable <see cref="OblelinActions.asset"/> action maps depending on <see cref="m_gameplayActive"/>, <see cref="m_onlyCancelInUI"/>, <see cref="m_onlyUI"/> and <see cref="m_enabledActions"/>
        /// </summary>
        private void RefreshActionMaps()
        {
            foreach(var actionMap in OblelinActions.asset.actionMaps)
            {
                // Debug is always enabled. UI is enabled whenever gameplay is active, and is
                // disabled otherwise by the final branch.
                if (
                    actionMap == OblelinActions.Debug.Get()
                    || (m_gameplayActive && actionMap == OblelinActions.UI.Get()) 
                    )
                {
                    actionMap.Enable();
                }
                else if(m_gameplayActive && IsUI(actionMap))
                { //active if any UI is active
                    actionMap.Enable();
                }
                else if (m_gameplayActive && m_enabledActions.Contains(actionMap) && m_onlyUI.Count == 0)
                { //active if requested and gameplay is active
                    actionMap.Enable();
                }
                else
                { //disabled in other conditions.
                    actionMap.Disable();
                }

                // The enabled UI map is then handled at action level, after the map-level Enable
                // above that enables all its actions. While any context requests cancel-only,
                // every UI action except the cancel action is disabled.
                if (m_gameplayActive && actionMap == OblelinActions.UI.Get())
                {
                    // Any single context in the set is enough. Each context must remove itself
                    // again, or cancel-only mode stays on.
                    bool onlyCancel = m_onlyCancelInUI.Count > 0;
                
                    foreach (var uiAction in actionMap)
                    {
                        if (uiAction.id != CANCEL_ACTION_GUID && onlyCancel)
                        {
                            uiAction.Disable();
                        }
                        else
                        {
                            uiAction.Enable();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Is <paramref name="actionMap"/> contained in <see cref="m_uiActions"/>
        /// </summary>
        /// <param name="actionMap">Action map to check</param>
        /// <returns>Is <paramref name="actionMap"/> an ui action map</returns>
        private bool IsUI(InputActionMap actionMap)
        {
            return m_uiActions.Contains(actionMap);
        }
    }

    /// <summary>
    /// Extensions for <see cref="InputManager"/> 
    /// </summary>
    public static class InputManagerExtensions
    {
        public static InputAction GetSelectBuildingCategoryAction(this OblelinActions.BasePlanningActions basePlanningActions, int index)
        {
            // Indices run from 1 to 9 to match the generated action names. Zero or any other value
            // throws.
            switch (index)
            {
                case 1:
                    return basePlanningActions.SelectCategory1;
                case 2:
                    return basePlanningActions.SelectCategory2;
                case 3:
                    return basePlanningActions.SelectCategory3;
                case 4:
                    return basePlanningActions.SelectCategory4;
                case 5:
                    return basePlanningActions.SelectCategory5;
                case 6:
                    return basePlanningActions.SelectCategory6;
                case 7:
                    return basePlanningActions.SelectCategory7;
                case 8:
                    return basePlanningActions.SelectCategory8;
                case 9:
                    return basePlanningActions.SelectCategory9;
                
                default:
                    throw new Exception("This category was not setup, please add it to OblelinActions.asset, then to this switch");
            }
        }
        
        public static InputAction GetSelectBuildingAction(this OblelinActions.BasePlanningActions basePlanningActions, int index)
        {
            // Uses the same 1 to 9 range as the category selector, and any other index throws.
            switch (index)
            {
                case 1:
                    return basePlanningActions.SelectBuilding1;
                case 2:
                    return basePlanningActions.SelectBuilding2;
                case 3:
                    return basePlanningActions.SelectBuilding3;
                case 4:
                    return basePlanningActions.SelectBuilding4;
                case 5:
                    return basePlanningActions.SelectBuilding5;
                case 6:
                    return basePlanningActions.SelectBuilding6;
                case 7:
                    return basePlanningActions.SelectBuilding7;
                case 8:
                    return basePlanningActions.SelectBuilding8;
                case 9:
                    return basePlanningActions.SelectBuilding9;
                
                default:
                    throw new Exception("This action was not setup, please add it to OblelinActions.asset, then to this switch");
            }
        }
    }
}
