/*
 * Tracks which objects are locked under each filter, in one hidden singleton per lock type. Lock
 * adds an object to the filter's set, IsLocked checks membership, and Unlock removes it. Locks are
 * not counted: locking the same object twice under ENABLE and unlocking it once makes IsLocked
 * false. Empty sets stay in the map after their last Unlock.
 */
namespace Game.Combat.Scripts.Weapons_New
{
    public class VfxFilter : LockFilter { public static readonly VfxFilter ENABLE = new VfxFilter();
        public static readonly VfxFilter DISABLE = new VfxFilter();
    }
    public abstract class BaseLock<T, W> where T : BaseLock<T, W>, new() where W : LockFilter {
        private readonly System.Collections.Generic.Dictionary<W, System.Collections.Generic.HashSet<object>> m_map = new System.Collections.Generic.Dictionary<W, System.Collections.Generic.HashSet<object>>();
        /// <summary>
        /// Created once per closed lock type; the new() constraint guarantees the parameterless
        /// constructor.
        /// </summary>
        private static T Instance { get; } = System.Activator.CreateInstance<T>();
        public static void Lock(W filter, object obj) {
            if (BaseLock<T, W>.Instance.m_map.ContainsKey(filter)) {
                BaseLock<T, W>.Instance.m_map[filter].Add(obj);
                return;
            }

            // First lock for this filter creates its set.
            BaseLock<T, W>.Instance.m_map.Add(filter, new System.Collections.Generic.HashSet<object> { obj });
        }

        public static bool IsLocked(W filter, object obj) {
            return BaseLock<T, W>.Instance.m_map.ContainsKey(filter) && BaseLock<T, W>.Instance.m_map[filter].Contains(obj);
        }

        public static bool IsNotLocked(W filter, object obj) {
            return !IsLocked(filter, obj);
        }

        public static void Unlock(W filter, object obj) {
            if (BaseLock<T, W>.Instance.m_map.TryGetValue(filter, out var set)) {
                set.Remove(obj);
            }
        }
    }

    public class VfxLock : BaseLock<VfxLock, VfxFilter> { }

}
