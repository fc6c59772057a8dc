// Stand-in for BehaviorDesigner.Runtime.SharedVariable: a named value that a tree's tasks share.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public abstract class SharedVariable
    {
        [SerializeField] private string mName;
        [SerializeField] private bool mIsShared;

        public string Name
        {
            get => mName;
            set => mName = value;
        }

        public bool IsShared
        {
            get => mIsShared;
            set => mIsShared = value;
        }

        public abstract object GetValue();

        public abstract void SetValue(object value);

        internal SharedVariable Clone()
        {
            return (SharedVariable)MemberwiseClone();
        }
    }

    [Serializable]
    public abstract class SharedVariable<T> : SharedVariable
    {
        [SerializeField] protected T mValue;

        /// <summary>
        /// This stub reads and writes only the stored field. The real SharedVariable can route
        /// Value through a property mapped from a component.
        /// </summary>
        public T Value
        {
            get => mValue;
            set => mValue = value;
        }

        public override object GetValue()
        {
            return mValue;
        }

        public override void SetValue(object value)
        {
            mValue = value == null ? default : (T)value;
        }
    }
}
