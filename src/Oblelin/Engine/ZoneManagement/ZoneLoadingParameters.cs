/*
 * Holds at most one loading parameter per concrete type and is passed to every zone system during
 * a load, so systems can read options and share objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
    public class ZoneLoadingParameters
    {
        private Dictionary<Type, IZoneLoadingParameter> m_typeToParam = new Dictionary<Type, IZoneLoadingParameter>();

        public ZoneLoadingParameters(params IZoneLoadingParameter[] parameters)
        {
            foreach (var param in parameters)
            {
                var type = param.GetType();
                    
                // A second parameter of the same type is logged and dropped; the first one is
                // kept.
                if (m_typeToParam.ContainsKey(type))
                {
                    Debug.LogError("Parameters of same type is not allowed");
                }
                else
                {
                    m_typeToParam.Add(type, param);
                }
            }
        }

        public bool TryGet<T>(out T parameter)
        {
            // Exact type match: TryGet<IZoneLoadingParameter> finds nothing, because entries are
            // keyed by concrete type.
            if (m_typeToParam.TryGetValue(typeof(T), out var zoneLoadingParameter))
            {
                parameter = (T)zoneLoadingParameter;
                return true;
            }

            parameter = default;
            return false;
        }

        public T GetOrAdd<T>() where T : IZoneLoadingParameter
        {
            if (m_typeToParam.TryGetValue(typeof(T), out var zoneLoadingParameter))
            {
                return (T)zoneLoadingParameter;
            }

            // Stored, so later calls and other systems get this same instance.
            var param = Activator.CreateInstance<T>();
            m_typeToParam.Add(typeof(T), param);
            return param;
        }
    }
}
