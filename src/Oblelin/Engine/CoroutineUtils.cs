/*
 * Runs a coroutine through a wrapper that reports how it ended: the callback gets the exception
 * thrown by MoveNext or Current, or null once the iterator finishes normally.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Oblelin.Engine
{
    public static class CoroutineUtils
    {
        public static Coroutine RunCoroutine(this MonoBehaviour monoBehaviour, IEnumerator enumerator, Action<Exception> done)
        {
            return monoBehaviour.StartCoroutine(RunCoroutineIterator(enumerator, done));
        }

        public static IEnumerator RunCoroutineIterator(this IEnumerator enumerator, Action<Exception> done)
        {
            while (true)
            {
                // Current is held outside the try because C# forbids yield return inside a try
                // block that has a catch.
                object current;
                try
                {
                    if (enumerator.MoveNext() == false)
                    {
                        break;
                    }

                    current = enumerator.Current;
                }
                catch (Exception ex)
                {
                    done(ex);
                    yield break;
                }

                yield return current;
            }

            done(null);
        }
    }
}
