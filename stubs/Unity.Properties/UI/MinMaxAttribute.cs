// Stand-in for Unity.Properties.UI.MinMaxAttribute: the range an inspector allows for a value.
using System;

namespace Unity.Properties.UI
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class MinMaxAttribute : Attribute
    {
        public MinMaxAttribute(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float Min { get; }

        public float Max { get; }
    }
}
