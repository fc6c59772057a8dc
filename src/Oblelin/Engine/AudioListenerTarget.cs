/*
 * Keeps a stack of enabled listener targets: enabling pushes onto the end and disabling removes
 * the entry. GetCurrent returns the most recently enabled target that still exists, and returns
 * null when the list is empty.
 */
using UnityEngine;
namespace Oblelin.Engine
{
    public class AudioListenerTarget : MonoBehaviour
    {
        private static System.Collections.Generic.LinkedList<AudioListenerTarget> m_list = new System.Collections.Generic.LinkedList<AudioListenerTarget>();
        public static Transform GetCurrent()
        {
            while (m_list.Count > 0)
            {
                var node = m_list.Last;
                // Unity's overloaded null check treats a destroyed component as null, so dead
                // entries at the end are pruned before a live one is found.
                if (node == null || node.Value == null)
                {
                    m_list.RemoveLast();
                }
                else
                {
                    return node.Value.transform;
                }
            }

            return null;
        }

        private void OnEnable()
        {
            m_list.AddLast(this);
        }

        private void OnDisable()
        {
            m_list.Remove(this);
        }
    }
}
