// Stand-in for UnityEngine.Rendering.ListPool<T>: a real pool of reusable lists; released lists come back empty.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public static class ListPool<T>
    {
        private static readonly Stack<List<T>> s_Pool = new Stack<List<T>>();

        public static List<T> Get() => s_Pool.Count > 0 ? s_Pool.Pop() : new List<T>();

        public static PooledObject Get(out List<T> value)
        {
            value = Get();
            return new PooledObject(value);
        }

        /// <summary>
        /// There is no double-release check here; Unity's pool reports a list released twice.
        /// </summary>
        public static void Release(List<T> toRelease)
        {
            toRelease.Clear();
            s_Pool.Push(toRelease);
        }

        public struct PooledObject : IDisposable
        {
            private readonly List<T> m_List;

            internal PooledObject(List<T> list)
            {
                m_List = list;
            }

            public void Dispose() => Release(m_List);
        }
    }
}
