// Stand-in for I2.Loc.LocalizationParamsManager: {[NAME]} parameter values kept on a GameObject for its Localize components.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// There is no global option here; in I2 Localization, a manager marked global adds itself to
    /// ParamManagers when enabled.
    /// </summary>
    public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
    {
        [Serializable]
        public struct ParamValue
        {
            public string Name;
            public string Value;
        }

        public List<ParamValue> _Params = new List<ParamValue>();

        public string GetParameterValue(string Param)
        {
            foreach (ParamValue param in _Params)
            {
                if (param.Name == Param)
                {
                    return param.Value;
                }
            }
            return null;
        }

        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            int index = _Params.FindIndex(p => p.Name == ParamName);
            var param = new ParamValue { Name = ParamName, Value = ParamValue };
            if (index >= 0)
            {
                _Params[index] = param;
            }
            else
            {
                _Params.Add(param);
            }
            if (localize)
            {
                foreach (Localize target in GetComponents<Localize>())
                {
                    target.OnLocalize();
                }
            }
        }
    }
}
