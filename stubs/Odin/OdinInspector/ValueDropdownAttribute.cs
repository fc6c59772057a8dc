// Stand-in for Sirenix.OdinInspector.ValueDropdownAttribute: names the member listing a field's choices in the inspector.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ValueDropdownAttribute : Attribute
    {
        public string ValuesGetter;
        public int DropdownWidth;
        public int DropdownHeight;
        public bool FlattenTreeView;

        public ValueDropdownAttribute(string valuesGetter)
        {
            ValuesGetter = valuesGetter;
        }
    }
}
