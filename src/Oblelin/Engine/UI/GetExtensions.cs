/*
 * Reads Data from a component that implements IDataGettable<TData>, returning true. Otherwise it
 * logs an error and returns false with data left at its default. TComponent serves only the cast
 * used to name the component in the log.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public static class GetExtensions
    {
        public static bool ITryGetData<TComponent, TData>(this Component component, out TData data)
             where TComponent : Component
        {
            data = default;

            var dataGettable = component as IDataGettable<TData>;
            if (dataGettable != null)
            {
                data = dataGettable.Data;
                return true;
            }

            Debug.LogError("component_" + ((TComponent)component).name + " is not a setupable");
            return false;
        }
    }
}
