using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Holds a query that is made by its factory on first use in the current world. ResetQueries
    /// forgets every query made so far, so each is made again in the next world. The caller's
    /// file and line only name where the wrapper was declared.
    /// </summary>
    public class EntityQueryWrapper
    {
        private static readonly List<EntityQueryWrapper> m_created = new List<EntityQueryWrapper>();

        private readonly Func<EntityQuery> m_factory;
        private EntityQuery m_query;

        public EntityQueryWrapper(Func<EntityQuery> factory, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            m_factory = factory;
        }

        public EntityQuery Query
        {
            get
            {
                if (m_query == null)
                {
                    m_query = m_factory();
                    m_created.Add(this);
                }

                return m_query;
            }
        }

        public static void ResetQueries()
        {
            foreach (EntityQueryWrapper wrapper in m_created)
            {
                wrapper.m_query = null;
            }

            m_created.Clear();
        }
    }
}
