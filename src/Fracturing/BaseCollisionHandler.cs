/*
 * A ScriptableObject asset whose virtual Handle receives a collision and the DRigidBody involved;
 * this base version does nothing, so an asset of this type ignores collisions.
 */
using UnityEngine;

namespace Fracturing
{
    [CreateAssetMenu(fileName = FILENAME, menuName = MENUNAME, order = 0)]
    public class BaseCollisionHandler : ScriptableObject
    {
        private const string FILENAME = "EmptyCollisionHandler";
        private const string MENUNAME = "Empty Collision Handler";

        public virtual void Handle(Collision collision, DRigidBody rigidBody)
        {

        }
    }
}
