/*
 * Keeps registered creators in a list in the order they were added, and hands back the first one
 * whose runtime type implements ICreator<T>. DirectDataWriter asks it for a creator before writing
 * each savable value.
 */
using System.Collections.Generic;

namespace Oblelin.Game.SaveLoad
{
    public class CreatorCollection
    {
        public void Add(ICreator creator)
        {
            m_creators.Add(creator);
        }
        
        public void Remove<T>(ICreator creator)
        {
            m_creators.Remove(creator);
        }
        
        /// <summary>
        /// When several creators handle T, the one added earliest wins. With no match, output is
        /// null and the result is false.
        /// </summary>
        public bool TryGet<T>(out ICreator<T> output)
        {
            foreach (ICreator creator in m_creators)
            {
                if (creator is ICreator<T> correct)
                {
                    output = correct;
                    return true;
                }
            }

            output = null;
            return false;
        }

        private List<ICreator> m_creators = new List<ICreator>();
    }
}
