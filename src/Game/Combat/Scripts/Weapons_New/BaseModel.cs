/*
 * Abstract MonoBehaviour with no members, used as a common base type.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public abstract class BaseModel : MonoBehaviour
    {

    }
}
