using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using IPooledExtensions = Oblelin.Engine.UI.IPooledExtensions;

using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// See <see cref="UIManager"/>.
    /// </summary>
    public class UIScreenContainer : MonoBehaviour {

        [SerializeField]
        AK.Wwise.Event m_screenShowSfx;
        [SerializeField]
        AK.Wwise.Event m_screenHideSfx;

        [SerializeField]
        AK.Wwise.Event m_screenCancelSfx;

        /// <summary>
        /// Retrieves an instance of the <see cref="UIScreen"/> <paramref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The <see cref="UIScreen"/> to open.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <returns>True, if the instance was successfully received. False if it couldn't be found in the <see cref="UIWindowConfig"/>.</returns>
        public bool Get<T>(out T instance) where T : UIScreen {
            // A cached instance is returned as is, without checking whether it is already open or
            // visible.
            if (m_instances.TryGetValue(typeof(T), out var storedInstance)) {
                instance = (T)storedInstance;
                // Sound events are pushed on every retrieval, so a changed container setting
                // reaches cached screens too.
                instance.SetContainerScreenShowSfx(m_screenShowSfx);
                instance.SetContainerScreenHideSfx(m_screenHideSfx);
                instance.SetContainerScreenCancelSfx(m_screenCancelSfx);
                return true;
            }

            // Only when no instance is cached is the config asked for a prefab; a new instance is
            // parented to this container and cached under T.
            if (UIWindowConfig.Instance.TryGetScreenPrefab(out T prefab)) {
                instance = Instantiate(prefab, transform);
                // Keyed by typeof(T), so at most one live instance exists per requested screen
                // type.
                m_instances.Add(typeof(T), instance);
                instance.SetContainerScreenShowSfx(m_screenShowSfx);
                instance.SetContainerScreenHideSfx(m_screenHideSfx);
                instance.SetContainerScreenCancelSfx(m_screenCancelSfx);
                return true;
            }

            // No prefab for T: nothing is cached and the caller gets null with false.
            instance = null;
            return false;
        }

        /// <summary>
        /// Closes a <paramref name="instance"/> and stores it in the corresponding pool. If no pool is set as its parent, it will be removed from the list of instances and destroyed.
        /// </summary>
        /// <param name="instance"></param>
        public async Task Store(UIScreen instance, bool instant, CancellationToken cancellationToken) {
            // Visibility is hidden first, and the awaited call finishes before Close and
            // destruction, so a hide animation is not cut off by the object going away.
            await instance.SetVisibility(false, instant, cancellationToken);

            instance.Close();

            // Instance won't be reused, destroy it.
            if (!instance.IsPooled) {
                GameObjectUtils.Destroy(instance.gameObject);
                // Removal uses the runtime type, which matches the key from Get only when T was
                // the exact screen type; otherwise the stale entry stays cached.
                m_instances.Remove(instance.GetType());
            }
            // Instance can be reused, store it in its pool.
            else {
                // Pooled instances stay in the cache, so the next Get for the type returns this
                // same object.
                IPooledExtensions.Store(instance.gameObject);
            }
        }

        /// <summary>
        /// Maps a requested screen type to its one created instance.
        /// </summary>
        private readonly Dictionary<Type, UIScreen> m_instances = new Dictionary<Type, UIScreen>();
    }
}
