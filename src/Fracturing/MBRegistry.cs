/*
 * Empty generic MonoBehaviour base whose two type parameters must both be components.
 */
using UnityEngine;

namespace Fracturing
{
   public abstract class MBRegistry<T, W> : MonoBehaviour
      where T : Component
      where W : Component
   { }
}
