/*
 * Supplies values for named parameters in localized text by registering with I2's
 * LocalizationManager while enabled. A parameter is resolved in a fixed order: calendar integer
 * keys that may carry a "+N" or "-N" offset, then values stored through SetParameter, then string
 * getters, then input-action keys that become the current binding display text. Getter tables are
 * rebuilt on every enable. The bootstrap singleton only makes sure LocalizationManager is
 * initialized.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;

using I2.Loc;

using UnityEngine;
using UnityEngine.InputSystem;

using Oblelin.Game.Input;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine;
using Oblelin.Game.Calendar;

namespace Oblelin.Game.Localization
{
    [SingletonHasGameData]
    public class OblelinLocalizationBootstrap : Singleton<OblelinLocalizationBootstrap>
    {
        /// <summary>
        /// Constructing the singleton triggers LocalizationManager initialization if it has not
        /// happened yet.
        /// </summary>
        public OblelinLocalizationBootstrap()
        {
            LocalizationManager.InitializeIfNeeded();
        }
    }

    public sealed class OblelinLocalizationManager : MonoSingleton<OblelinLocalizationManager>, ILocalizationParamsManager
    {
        /// <summary>
        /// Values stored through SetParameter. OnEnable does not clear this table, so they persist
        /// when the component is disabled and enabled again.
        /// </summary>
        private Dictionary<string, string> m_parameterDict = new Dictionary<string, string>(20);

        private Dictionary<string, Func<string>> m_parameterGetters = new Dictionary<string, Func<string>>(20);

        /// <summary>
        /// Keyed by the letter-and-underscore prefix of a parameter. The int argument is the offset
        /// parsed from whatever follows the prefix.
        /// </summary>
        private Dictionary<string, Func<int, int>> m_integerGetters = new Dictionary<string, Func<int, int>>(20);

        /// <summary>
        /// Keyed by "MapName.ActionName". Every entry points to GetInputAction, which is given the
        /// whole key.
        /// </summary>
        private Dictionary<string, Func<string, string>> m_inputActionGetters = new Dictionary<string, Func<string, string>>(20);

        private void OnEnable()
        {
            // While registered, I2 asks this object for parameter values; OnDisable unregisters
            // it.
            LocalizationManager.ParamManagers.Add(this);

            // Clearing first is required because Dictionary.Add throws on a duplicate key, and
            // OnEnable runs again each time the component is re-enabled.
            m_parameterGetters.Clear();
            m_integerGetters.Clear();
            m_inputActionGetters.Clear();

            m_integerGetters.Add("CURRENT_DAY", GetCurrentDay);
            m_integerGetters.Add("CURRENT_YEAR", GetCurrentYear);
            m_integerGetters.Add("TOTAL_DAYS", GetTotalDay);

            // Enumerated by hand with Dispose in finally, the same effect as a foreach. Add throws
            // if two actions produce the same "map.action" key.
            IEnumerator<InputAction> enumerator = InputManager.OblelinActions.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    RegisterInput(enumerator.Current);
                }
            }
            finally
            {
                enumerator.Dispose();
            }
        }

        private void RegisterInput(InputAction action)
        {
            m_inputActionGetters.Add(action.actionMap.name + "." + action.name, GetInputAction);
        }

        /// <summary>
        /// Splits on '.' and expects exactly two parts. "Player.Jump", for example, looks up map
        /// "Player" and then action "Jump". If the split, the map or the action fails, it logs an
        /// error and returns the key unchanged, so the raw key appears in the text. An action name
        /// that contains a dot gives more than two parts and fails.
        /// </summary>
        private string GetInputAction(string actionName)
        {
            string[] actionMeta = actionName.Split('.');
            if (actionMeta.Length != 2)
            {
                Debug.LogError("Invalid action name " + actionName);
                return actionName;
            }

            InputActionMap inputActionMap = InputManager.OblelinActions.asset.FindActionMap(actionMeta[0]);
            if (inputActionMap == null)
            {
                Debug.LogError("Invalid action name " + actionName);
                return actionName;
            }

            var action = inputActionMap.FindAction(actionMeta[1]);
            if (action == null)
            {
                Debug.LogError("Invalid action name " + actionName);
                return actionName;
            }

            // Interaction names are left out, and the binding text is uppercased whatever its
            // original casing.
            return action.GetBindingDisplayString(InputBinding.DisplayStringOptions.DontIncludeInteractions).ToUpper();
        }

        private void OnDisable()
        {
            LocalizationManager.ParamManagers.Remove(this);
        }

        /// <summary>
        /// Returns null when no table matches. Because the integer check runs first, a stored value
        /// whose key is a registered integer key, such as SetParameter("CURRENT_DAY", ...), is
        /// never returned.
        /// </summary>
        public string GetParameterValue(string parameter)
        {
            return TryGetInteger(parameter, out string result)
                    ? result
                    : m_parameterDict.TryGetValue(parameter, out result)
                        ? result
                        : m_parameterGetters.TryGetValue(parameter, out var getter)
                            ? getter()
                            : m_inputActionGetters.TryGetValue(parameter, out var inputActionGetter)
                                ? inputActionGetter(parameter)
                                : null;
        }

        /// <summary>
        /// Overwrites an existing key instead of throwing.
        /// </summary>
        public void SetParameter(string key, string value)
        {
            m_parameterDict[key] = value;
        }

        public void RemoveParameter(string key)
        {
            m_parameterDict.Remove(key);
        }

        /// <summary>
        /// Worked example: "CURRENT_DAY+3" stops the scan at '+', so the prefix is "CURRENT_DAY"
        /// (11 chars) and the getter receives 3. "TOTAL_DAYS-2" gives -2. char.IsLetter also
        /// accepts non-ASCII letters.
        /// </summary>
        private bool TryGetInteger(string parameter, out string result)
        {
            // Find the longest continuous alphabetical prefix of the parameter
            int startIndex = 0;
            for (int i = 0; i < parameter.Length; ++i)
            {
                if (!char.IsLetter(parameter[i]) && parameter[i] != '_')
                    break;
                startIndex++;
            }

            // Try matching the largest alphabetical prefix to a pre-registered key
            if (m_integerGetters.TryGetValue(parameter.Substring(0, startIndex), out var getter))
            {
                // Calculate the additional offset by parsing the remaining substring
                result = getter(CalculateOffset(parameter, startIndex)).ToString();
                return true;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Only a '+' or '-' directly after the prefix yields an offset. Any other character, or
        /// nothing at all, gives 0, so "CURRENT_DAY2" reads as offset 0. int.Parse throws
        /// FormatException when the text after the sign is not a number, for example "CURRENT_DAY+"
        /// with an empty remainder.
        /// </summary>
        private int CalculateOffset(string parameter, int startIndex)
        {
            if (startIndex >= parameter.Length)
                return 0;

            if (parameter[startIndex] == '+')
                return int.Parse(parameter.Substring(startIndex + 1));

            if (parameter[startIndex] == '-')
                return -int.Parse(parameter.Substring(startIndex + 1));

            return 0;
        }



        /// <summary>
        /// Each calendar getter looks up CalendarSystem at call time, adds the offset to the
        /// current date and reads one display field. The system must therefore exist whenever
        /// localized text using these keys is resolved.
        /// </summary>
        private int GetCurrentDay(int offset)
        {
            CalendarSystem instance = ECS.GetExistingSystem<CalendarSystem>();
            return (instance.Calendar.CurrentDate + offset).DisplayDay;
        }

        private int GetCurrentYear(int offset)
        {
            CalendarSystem instance = ECS.GetExistingSystem<CalendarSystem>();
            return (instance.Calendar.CurrentDate + offset).DisplayYear;
        }

        private int GetTotalDay(int offset)
        {
            CalendarSystem instance = ECS.GetExistingSystem<CalendarSystem>();
            return (instance.Calendar.CurrentDate + offset).TotalDisplayDay;
        }
    }
}
