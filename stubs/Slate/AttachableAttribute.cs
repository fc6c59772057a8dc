// Stand-in for Slate.AttachableAttribute: names the track types a clip can be placed on.
using System;

namespace Slate
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class AttachableAttribute : Attribute
    {
        public readonly Type[] types;

        public AttachableAttribute(params Type[] types)
        {
            this.types = types;
        }
    }
}
