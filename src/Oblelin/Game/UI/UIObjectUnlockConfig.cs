/*
 * Database asset describing when a UI object becomes available: IsUnlocked checks its unlock
 * requirements, and CreateHandle wraps the same requirements in a handle.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Research.UnlockRequirement;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [CreateAssetMenu(fileName = "UIObjectUnlockConfig", menuName = "Oblelin/UI/Unlock")]
    public class UIObjectUnlockConfig : DatabaseObject
    {
        [Header("ui object will be unlock after meet those requirements")]
        [SerializeField]
        private UnlockRequirements m_unlockRequirements;


        public bool IsUnlocked()
        {
            // Counts as unlocked when there are no requirements or UI locking is inactive;
            // otherwise every requirement must be met, and the loop stops at the first failure.
            if (!m_unlockRequirements.HasRequirements || UILock.IsActive == false)
                return true;
            foreach (IUnlockRequirement itm in m_unlockRequirements.Requirements)
            {
                if (!itm.AreRequirementsMet())
                    return false;
            }
            return true;
        }

        public UnlockRequirementHandle CreateHandle()
        {
            return new UnlockRequirementHandle(m_unlockRequirements);
        }
    }
}
