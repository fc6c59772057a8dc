// Stand-in for Slate.AttachableAttribute: names the track types a clip can be placed on.
using System;

namespace Slate
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class AttachableAttribute : Attribute
    {
        public AttachableAttribute(params Type[] types)
        {
        }
    }
}
