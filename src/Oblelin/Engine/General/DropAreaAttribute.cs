using System;
using Sirenix.OdinInspector;

namespace Oblelin.Engine.General
{
    /// <summary>
    /// Custom attribute to show the object area. 
    /// It will not handle radius on a prefab mesh or other stuff automatically. 
    /// You must setup the DropAreaAttribute limits.
    /// !! Cannot be used with Odin ShowInInspector : it takes over and execute the ShowInInspector
    /// instead for some reason. !!
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class DropAreaAttribute : ShowInInspectorAttribute
    {
        public Type TargetType {get; private set; }
        public string Label { get; private set; }
        /// <summary>
        /// TargetType and Label are stored for whatever inspector code reads this attribute. The
        /// base class makes the method show in the inspector.
        /// </summary>
        public DropAreaAttribute(Type targetType, string label)
        {
            TargetType = targetType;
            Label = label;
        }
    }
}
