/*
 * Keeps registered save overrides in insertion order and returns the first one implementing
 * ISaveOverride<T>. DirectDataWriter checks it before any other write path, so an override
 * replaces the default handling for that type.
 */
using System.Collections.Generic;

namespace Oblelin.Game.SaveLoad
{
    public class OverrideCollection
    {
        public void Add(ISaveOverride creator)
        {
            m_overrides.Add(creator);
        }
        
        public void Remove<T>(ISaveOverride creator)
        {
            m_overrides.Remove(creator);
        }

        /// <summary>
        /// The override added earliest wins when more than one handles T. With no match, output is
        /// null and the result is false.
        /// </summary>
        public bool TryGet<T>(out ISaveOverride<T> output)
        {
            foreach (ISaveOverride creator in m_overrides)
            {
                if (creator is ISaveOverride<T> correct)
                {
                    output = correct;
                    return true;
                }
            }

            output = null;
            return false;
        }
        
        private List<ISaveOverride> m_overrides = new List<ISaveOverride>();
    }
}
