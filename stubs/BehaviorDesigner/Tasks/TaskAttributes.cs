// Stand-in for BehaviorDesigner.Runtime.Tasks' attributes: TaskCategory and ObjectDrawer mark tasks and fields for the editor.
using System;

namespace BehaviorDesigner.Runtime.Tasks
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TaskCategoryAttribute : Attribute
    {
        public readonly string Category;

        public TaskCategoryAttribute(string category)
        {
            Category = category;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ObjectDrawerAttribute : Attribute
    {
    }
}
