// Stand-in for Sirenix.OdinInspector.SerializedMonoBehaviour: a MonoBehaviour whose fields Odin serializes.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}
