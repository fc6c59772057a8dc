/*
 * Ties a MonoBehaviour's lifetime to InitializationManager: Awake registers it through Create, and
 * OnDestroy calls SafetyCheck, each before the subclass hook. Awake and OnDestroy are private, so
 * subclasses extend them through OnAwake and OnMonoDestroy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Engine
{
    public abstract class InitializableMonoBehavior : MonoBehaviour, IInitializable
    {
        /// <summary>
        /// The manager's Destroy is awaited before the GameObject itself is destroyed.
        /// </summary>
        public async Task DestroyGameObject()
        {
            await Singleton<InitializationManager>.Instance.Destroy(this);
            Destroy(gameObject);
        }

        public abstract IEnumerable<Type> Dependencies { get; }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnMonoDestroy()
        {
        }

        public abstract Task Deinit();

        public abstract Task Init();

        private void Awake()
        {
            Singleton<InitializationManager>.Instance.Create(this);
            this.OnAwake();
        }

        private void OnDestroy()
        {
            Singleton<InitializationManager>.Instance.SafetyCheck(this);
            this.OnMonoDestroy();
        }
    }
}
