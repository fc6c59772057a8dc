// Stand-in for UnityEngine.InputSystem.InputSystem: the virtual keyboard and mouse, processors, the per-frame input update and its events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.LowLevel;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        internal const float k_PressPoint = 0.5f;
        internal const float k_DefaultHoldTime = 0.4f;

        internal static readonly List<InputAction> s_EnabledActions = new List<InputAction>();
        internal static readonly List<InputActionRebindingExtensions.RebindingOperation> s_Rebinds = new List<InputActionRebindingExtensions.RebindingOperation>();
        internal static readonly Keyboard s_Keyboard;
        internal static readonly Mouse s_Mouse;
        internal static int s_UpdateCount;

        private static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        private static readonly Dictionary<string, Type> s_Processors = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static bool s_InUpdate;

        /// <summary>
        /// Only one keyboard and one mouse are created, once, and the device list never changes
        /// afterwards. Unity adds and removes devices as they connect and disconnect.
        /// </summary>
        static InputSystem()
        {
            s_Keyboard = new Keyboard();
            s_Mouse = new Mouse();
            s_Devices.Add(s_Keyboard);
            s_Devices.Add(s_Mouse);
            InsertIntoPlayerLoop();
        }

        /// <summary>
        /// Handlers are dropped and never called, unlike in Unity, which raises this event when
        /// devices are added, removed or reconfigured.
        /// </summary>
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange
        {
            add
            {
            }
            remove
            {
            }
        }

        public static event Action<object, InputActionChange> onActionChange;

        public static event Action onAfterUpdate;

        internal static int eventUpdate => s_InUpdate ? s_UpdateCount : s_UpdateCount + 1;

        internal static float currentTime => Time.realtimeSinceStartup;

        private static void InsertIntoPlayerLoop()
        {
            PlayerLoopSystem root = LowLevel.PlayerLoop.GetCurrentPlayerLoop();
            if (root.subSystemList == null)
            {
                return;
            }
            for (int i = 0; i < root.subSystemList.Length; i++)
            {
                if (root.subSystemList[i].type != typeof(UnityEngine.PlayerLoop.PreUpdate))
                {
                    continue;
                }
                var systems = new List<PlayerLoopSystem>(root.subSystemList[i].subSystemList ?? new PlayerLoopSystem[0]);
                systems.Insert(0, new PlayerLoopSystem { type = typeof(InputSystem), updateDelegate = Update });
                root.subSystemList[i].subSystemList = systems.ToArray();
                LowLevel.PlayerLoop.SetPlayerLoop(root);
                return;
            }
        }

        public static void RegisterProcessor<T>(string name = null)
        {
            if (name == null)
            {
                name = typeof(T).Name;
                if (name.EndsWith("Processor", StringComparison.Ordinal) && name.Length > "Processor".Length)
                {
                    name = name.Substring(0, name.Length - "Processor".Length);
                }
            }
            s_Processors[name] = typeof(T);
        }

        /// <summary>
        /// Unity's Update processes queued input events. This one only advances the enabled
        /// actions' hold timers and then raises onAfterUpdate, because control values are applied
        /// immediately by SetValue.
        /// </summary>
        public static void Update()
        {
            s_InUpdate = true;
            s_UpdateCount++;
            try
            {
                foreach (InputAction action in s_EnabledActions.ToArray())
                {
                    action.UpdateHold();
                }
            }
            finally
            {
                s_InUpdate = false;
            }
            onAfterUpdate?.Invoke();
        }

        internal static void NotifyActionChange(object actionOrMap, InputActionChange change)
        {
            onActionChange?.Invoke(actionOrMap, change);
        }

        internal static void OnControlChanged(InputControl control)
        {
            foreach (InputActionRebindingExtensions.RebindingOperation rebind in s_Rebinds.ToArray())
            {
                rebind.OnControlChanged(control);
            }
            foreach (InputAction action in s_EnabledActions.ToArray())
            {
                action.OnControlChanged(control);
            }
        }

        internal static float Magnitude(object value)
        {
            switch (value)
            {
                case null:
                    return 0f;
                case float f:
                    return Math.Abs(f);
                case Vector2 v:
                    return v.magnitude;
                case bool b:
                    return b ? 1f : 0f;
                case IConvertible c:
                    return Math.Abs(c.ToSingle(CultureInfo.InvariantCulture));
                default:
                    return value.Equals(Activator.CreateInstance(value.GetType())) ? 0f : 1f;
            }
        }

        internal static bool MatchesPath(string pattern, InputControl control, bool prefixOnly)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                return false;
            }
            string[] parts = pattern.TrimStart('/').Split('/');
            string devicePart = parts[0];
            InputDevice device = control.device;
            bool deviceMatches = devicePart == "*"
                || (devicePart.StartsWith("<", StringComparison.Ordinal) && device.HasLayout(devicePart.Trim('<', '>')))
                || string.Equals(devicePart, device.name, StringComparison.OrdinalIgnoreCase);
            if (!deviceMatches)
            {
                return false;
            }
            if (parts.Length == 1)
            {
                return prefixOnly || control == device;
            }
            return parts.Length == 2 && control != device
                && (parts[1] == "*" || device.FindControl(parts[1]) == control);
        }

        internal static void FindControls(string path, List<InputControl> results)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            string[] parts = path.TrimStart('/').Split('/');
            if (parts.Length != 2)
            {
                return;
            }
            foreach (InputDevice device in s_Devices)
            {
                InputControl control = device.FindControl(parts[1]);
                if (control != null && MatchesPath(path, control, false))
                {
                    results.Add(control);
                }
            }
        }

        /// <summary>
        /// A processor name that was not registered through RegisterProcessor is skipped. The
        /// static constructor registers none, whereas Unity has built-in processors such as invert
        /// and scale registered from the start.
        /// </summary>
        internal static object ApplyProcessors(string processors, object value, InputControl control)
        {
            foreach (string entry in SplitList(processors))
            {
                if (s_Processors.TryGetValue(NameOf(entry), out Type type) && Create(type, entry) is InputProcessor processor)
                {
                    value = processor.ProcessAsObject(value, control);
                }
            }
            return value;
        }

        /// <summary>
        /// Only a Hold entry gives an interaction here, and Tap, Press, SlowTap, MultiTap or any
        /// other name yields null. Unity instead builds each of its built-in interactions.
        /// </summary>
        internal static IInputInteraction CreateInteraction(string interactions)
        {
            foreach (string entry in SplitList(interactions))
            {
                string interactionName = NameOf(entry);
                if (string.Equals(interactionName, "Hold", StringComparison.OrdinalIgnoreCase) || string.Equals(interactionName, "HoldInteraction", StringComparison.OrdinalIgnoreCase))
                {
                    return (IInputInteraction)Create(typeof(HoldInteraction), entry);
                }
            }
            return null;
        }

        private static IEnumerable<string> SplitList(string list)
        {
            if (string.IsNullOrEmpty(list))
            {
                yield break;
            }
            int depth = 0;
            int start = 0;
            for (int i = 0; i <= list.Length; i++)
            {
                char c = i < list.Length ? list[i] : ',';
                depth += c == '(' ? 1 : c == ')' ? -1 : 0;
                if (c == ',' && depth == 0)
                {
                    string entry = list.Substring(start, i - start).Trim();
                    if (entry.Length > 0)
                    {
                        yield return entry;
                    }
                    start = i + 1;
                }
            }
        }

        private static string NameOf(string entry)
        {
            int paren = entry.IndexOf('(');
            return (paren >= 0 ? entry.Substring(0, paren) : entry).Trim();
        }

        private static object Create(Type type, string entry)
        {
            object instance = Activator.CreateInstance(type);
            int open = entry.IndexOf('(');
            int close = entry.LastIndexOf(')');
            if (open < 0 || close <= open)
            {
                return instance;
            }
            foreach (string parameter in entry.Substring(open + 1, close - open - 1).Split(','))
            {
                string[] pair = parameter.Split('=');
                FieldInfo field = pair.Length == 2 ? type.GetField(pair[0].Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) : null;
                if (field != null)
                {
                    field.SetValue(instance, Convert.ChangeType(pair[1].Trim(), field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            return instance;
        }
    }
}
