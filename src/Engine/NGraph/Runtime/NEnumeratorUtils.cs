/*
 * Coroutine helper that yields once per frame and subtracts scaled Time.deltaTime until the
 * remaining seconds reach zero or below; input of zero or less ends without yielding.
 */
using System.Collections;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    public class NEnumeratorUtils
    {
        public static IEnumerator WaitFor(float seconds)
        {
            while (seconds > 0)
            {
                seconds -= Time.deltaTime;
                yield return null;
            }
        }
    }
}
