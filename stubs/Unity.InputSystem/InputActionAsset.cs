// Stand-in for UnityEngine.InputSystem.InputActionAsset: action maps and control schemes read from the Input System's .inputactions JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject, IInputActionCollection2
    {
        private readonly List<InputActionMap> m_ActionMaps = new List<InputActionMap>();
        private readonly List<InputControlScheme> m_ControlSchemes = new List<InputControlScheme>();

        public ReadOnlyArray<InputActionMap> actionMaps => new ReadOnlyArray<InputActionMap>(m_ActionMaps.ToArray());

        public ReadOnlyArray<InputControlScheme> controlSchemes => new ReadOnlyArray<InputControlScheme>(m_ControlSchemes.ToArray());

        public InputBinding? bindingMask { get; set; }

        public ReadOnlyArray<InputDevice>? devices { get; set; }

        public IEnumerable<InputBinding> bindings
        {
            get
            {
                foreach (InputActionMap map in m_ActionMaps)
                {
                    foreach (InputBinding binding in map.m_Bindings)
                    {
                        yield return binding;
                    }
                }
            }
        }

        public static InputActionAsset FromJson(string json)
        {
            if (!(InputJson.Parse(json) is Dictionary<string, object> root))
            {
                throw new FormatException("An input actions asset must be a JSON object");
            }
            var asset = CreateInstance<InputActionAsset>();
            asset.name = InputJson.GetString(root, "name");
            foreach (object mapValue in InputJson.GetList(root, "maps") ?? new List<object>())
            {
                var mapObject = mapValue as Dictionary<string, object>;
                var map = new InputActionMap(InputJson.GetString(mapObject, "name"), ParseId(mapObject)) { m_Asset = asset };
                foreach (object actionValue in InputJson.GetList(mapObject, "actions") ?? new List<object>())
                {
                    var actionObject = actionValue as Dictionary<string, object>;
                    Enum.TryParse(InputJson.GetString(actionObject, "type") ?? "Value", true, out InputActionType type);
                    map.m_Actions.Add(new InputAction(InputJson.GetString(actionObject, "name"), type, ParseId(actionObject),
                        InputJson.GetString(actionObject, "interactions"), InputJson.GetString(actionObject, "processors")) { m_ActionMap = map });
                }
                foreach (object bindingValue in InputJson.GetList(mapObject, "bindings") ?? new List<object>())
                {
                    var bindingObject = bindingValue as Dictionary<string, object>;
                    var binding = new InputBinding
                    {
                        name = InputJson.GetString(bindingObject, "name"),
                        id = ParseId(bindingObject),
                        path = InputJson.GetString(bindingObject, "path"),
                        interactions = InputJson.GetString(bindingObject, "interactions"),
                        processors = InputJson.GetString(bindingObject, "processors"),
                        groups = InputJson.GetString(bindingObject, "groups"),
                        action = InputJson.GetString(bindingObject, "action"),
                        isComposite = InputJson.GetBool(bindingObject, "isComposite"),
                        isPartOfComposite = InputJson.GetBool(bindingObject, "isPartOfComposite")
                    };
                    map.m_Bindings.Add(binding);
                    map.FindAction(binding.action ?? string.Empty)?.m_BindingIndices.Add(map.m_Bindings.Count - 1);
                }
                asset.m_ActionMaps.Add(map);
            }
            foreach (object schemeValue in InputJson.GetList(root, "controlSchemes") ?? new List<object>())
            {
                var schemeObject = schemeValue as Dictionary<string, object>;
                // Only the scheme's name and binding group are read. Any device list in the
                // scheme's JSON is dropped, whereas Unity keeps it as the scheme's device
                // requirements.
                asset.m_ControlSchemes.Add(new InputControlScheme(InputJson.GetString(schemeObject, "name"), InputJson.GetString(schemeObject, "bindingGroup")));
            }
            return asset;
        }

        private static Guid ParseId(Dictionary<string, object> obj)
        {
            return Guid.TryParse(InputJson.GetString(obj, "id"), out Guid id) ? id : Guid.NewGuid();
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap found = m_ActionMaps.Find(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase)
                || (Guid.TryParse(nameOrId, out Guid id) && m.id == id));
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException($"No action map '{nameOrId}' in the asset", nameof(nameOrId));
            }
            return found;
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId.IndexOf('/');
            if (slash >= 0)
            {
                InputAction inMap = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
                if (inMap != null || !throwIfNotFound)
                {
                    return inMap;
                }
            }
            foreach (InputActionMap map in m_ActionMaps)
            {
                InputAction found = map.FindAction(actionNameOrId);
                if (found != null)
                {
                    return found;
                }
            }
            if (throwIfNotFound)
            {
                throw new ArgumentException($"No action '{actionNameOrId}' in the asset", nameof(actionNameOrId));
            }
            return null;
        }

        public int FindBinding(InputBinding mask, out InputAction action)
        {
            foreach (InputActionMap map in m_ActionMaps)
            {
                foreach (InputAction candidate in map.m_Actions)
                {
                    for (int i = 0; i < candidate.m_BindingIndices.Count; i++)
                    {
                        InputBinding binding = map.m_Bindings[candidate.m_BindingIndices[i]];
                        if ((mask.id == Guid.Empty || mask.id == binding.id)
                            && (mask.path == null || string.Equals(mask.path, binding.effectivePath, StringComparison.OrdinalIgnoreCase))
                            && (mask.groups == null || Array.IndexOf((binding.groups ?? string.Empty).Split(';'), mask.groups) >= 0)
                            && (mask.action == null || string.Equals(mask.action, candidate.name, StringComparison.OrdinalIgnoreCase)))
                        {
                            action = candidate;
                            return i;
                        }
                    }
                }
            }
            action = null;
            return -1;
        }

        public int FindControlSchemeIndex(string name)
        {
            return m_ControlSchemes.FindIndex(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));
        }

        public bool Contains(InputAction action)
        {
            return action != null && m_ActionMaps.Contains(action.actionMap);
        }

        public void Enable()
        {
            foreach (InputActionMap map in m_ActionMaps)
            {
                map.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputActionMap map in m_ActionMaps)
            {
                map.Disable();
            }
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            foreach (InputActionMap map in m_ActionMaps)
            {
                foreach (InputAction action in map.m_Actions)
                {
                    yield return action;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
