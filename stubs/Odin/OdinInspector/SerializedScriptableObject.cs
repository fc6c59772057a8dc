// Stand-in for Sirenix.OdinInspector.SerializedScriptableObject: a ScriptableObject whose fields Odin serializes.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }
}
