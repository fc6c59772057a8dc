/*
 * Tracks game systems that declare dependency types, activates each one only once all its
 * dependency types are active, and runs their async Init and Deinit calls one after another on a
 * shared task chain. Create parks a system in the missing-dependencies set until its dependencies
 * appear, then activates it and rechecks the parked systems that list its type. While stopped,
 * activation only records order; StartAsync later initializes every activated system in that
 * order, and StopAsync deinitializes them in reverse initialization order. Destroy deactivates a
 * system, tears down its active direct dependents and sends them back to the missing set, so they
 * can return when the dependency is created again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Oblelin.Engine
{
    public class InitializationManager : Singleton<InitializationManager>
    {
        /// <summary>
        /// Every declared dependency type must be assignable to this interface, otherwise IsDepsMet
        /// rejects it.
        /// </summary>
        private static readonly Type BASE_INTERFACE_TYPE = typeof(IInitializable);
        
        /// <summary>
        /// Concrete types of active systems; IsDepsMet matches dependencies against this set, so
        /// two instances of one type share a single entry.
        /// </summary>
        private HashSet<Type> m_activatedTypes = new HashSet<Type>();
        private HashSet<IInitializable> m_activatedSystems = new HashSet<IInitializable>();
        /// <summary>
        /// Activated systems in activation order; a system is only added after its dependencies are
        /// active, so walking this list reaches dependencies before their dependents.
        /// </summary>
        private List<IInitializable> m_activationOrder = new List<IInitializable>();
        /// <summary>
        /// Systems whose Init has finished or thrown, in completion order; StopAsync walks it
        /// backwards.
        /// </summary>
        private List<IInitializable> m_initialized = new List<IInitializable>();
        /// <summary>
        /// Systems waiting for dependencies. Entries come from a failed IsDepsMet or from
        /// DeinitDependent, so each one has non-null Dependencies, which
        /// TryActivateDependentSystems relies on.
        /// </summary>
        private HashSet<IInitializable> m_missingDependencies = new HashSet<IInitializable>();
        /// <summary>
        /// Scratch list filled by TryActivateDependentSystems; Create removes these from
        /// m_missingDependencies afterwards, because the set cannot be modified while it is being
        /// enumerated.
        /// </summary>
        private List<IInitializable> m_justActivated = new List<IInitializable>();
        private List<IInitializable> m_registeredInstances = new List<IInitializable>();

        private State m_state = State.Stopped;
        /// <summary>
        /// Tail of the chain of queued init and deinit steps; each queued step replaces it with the
        /// returned task.
        /// </summary>
        private Task m_asyncOperation = Task.CompletedTask;

        private enum State
        {
            Started,
            Stopped
        }

        /// <summary>
        /// Logs three lines: active types, initialized systems and systems waiting for
        /// dependencies, each name followed by a comma.
        /// </summary>
        public void DebugLog()
        {
            var builder = new System.Text.StringBuilder(512);
            
            builder.Append("[GAME_INITIALIZATION] Activated: ");
            foreach (var item in m_activatedTypes)
            {
                builder.Append(item.Name).Append(", ");
            }
            Debug.Log(builder);
            builder.Clear();

            builder.Append("[GAME_INITIALIZATION] Initialized: ");
            foreach (var item in m_initialized)
            {
                builder.Append(item.GetType().Name).Append(", ");
            }
            Debug.Log(builder);
            builder.Clear();

            builder.Append("[GAME_INITIALIZATION] Missing dependencies: ");
            foreach (var item in m_missingDependencies)
            {
                builder.Append(item.GetType().Name).Append(", ");
            }
            Debug.Log(builder);
    
        }

        /// <summary>
        /// Calls each factory in InitializableCollection.InstanceMethods, remembers the instance
        /// for DestroyInstances and passes it to Create.
        /// </summary>
        public void CreateInstances()
        {
            foreach (var method in InitializableCollection.InstanceMethods)
            {
                var system = method();
                m_registeredInstances.Add(system);
                Create(system);
            }
        }

        /// <summary>
        /// Destroys registered instances one at a time, awaiting each teardown before starting the
        /// next, then forgets them all.
        /// </summary>
        public async Task DestroyInstances()
        {
            foreach (var instance in m_registeredInstances)
            {
                if(instance != null){
                    await Destroy(instance);
                }
            }
            m_registeredInstances.Clear();
        }

        public Task StartAsync()
        {
            // A second start logs a warning and returns a completed task rather than the pending
            // chain.
            if (m_state == State.Started)
            {
                Debug.LogWarning("Duplicate start call");
                return Task.CompletedTask;
            }

            m_state = State.Started;

            // Each system's Init is queued behind the previous one, so dependencies finish Init
            // before their dependents start.
            foreach (var sys in m_activationOrder)
            {
                m_asyncOperation = m_asyncOperation.UnityEnqueueWith(() =>
                {
                    return InitializeSystem(sys);
                });
            }

            return m_asyncOperation;
        }

        public Task StopAsync()
        {
            if (m_state is State.Stopped)
            {
                return Task.CompletedTask;
            }
            // Reverse order of completed Init, so dependents are deinitialized before what they
            // depend on; m_state stays Started until the last queued step runs SetStoppedState.
            for (int i = m_initialized.Count - 1; i >= 0; i--)
            {
                var system = m_initialized[i];
                m_asyncOperation = m_asyncOperation.UnityEnqueueWith(() =>
                {
                    return DeinitializeSystem(system);
                });
            }

            m_asyncOperation = m_asyncOperation.UnityContinueWith(SetStoppedState);
            return m_asyncOperation;
        }

        /// <summary>
        /// Resets only the task chain and the initialized, missing and scratch collections;
        /// activated systems, activation order, registered instances and m_state are kept.
        /// </summary>
        public void Clear()
        {
            m_asyncOperation = Task.CompletedTask;
            m_initialized.Clear();
            m_missingDependencies.Clear();
            m_justActivated.Clear();
        }

        private void SetStoppedState()
        {
            m_state = State.Stopped;
        }

        public void Create(IInitializable system)
        {
            // Unmet dependencies: the system waits in m_missingDependencies until a system of a
            // type it lists is created.
            if (!TryActivate(system))
            {
                m_missingDependencies.Add(system);
                return;
            }

            // Only parked systems that list this system's exact type are rechecked; a system
            // waiting on one of m_justActivated is rechecked only when a later Create matches a
            // type it lists.
            TryActivateDependentSystems(system);

            // While stopped nothing is initialized here; StartAsync later initializes everything
            // in m_activationOrder.
            if (m_state is State.Stopped)
            {
                foreach (var sys in m_justActivated)
                {
                    m_missingDependencies.Remove(sys);
                }
                m_justActivated.Clear();
                return;
            }

            // While started, the new system and then each system it unblocked are initialized on
            // the shared chain.
            m_asyncOperation = m_asyncOperation.UnityEnqueueWith(() =>
            {
                return InitializeSystem(system);
            });
            foreach (var sys in m_justActivated)
            {
                m_asyncOperation = m_asyncOperation.UnityEnqueueWith(() =>
                {
                    return InitializeSystem(sys);
                });
                m_missingDependencies.Remove(sys);
            }

            m_justActivated.Clear();
        }

        /// <summary>
        /// Starts from a completed task, so the teardown is neither queued behind pending work on
        /// m_asyncOperation nor added to it.
        /// </summary>
        public Task Destroy(IInitializable system)
        {
            return DestroyImpl(system, Task.CompletedTask);
        }
        
        

        /// <summary>
        /// Destroys the system only if it is still active, chaining the teardown after the pending
        /// work on m_asyncOperation.
        /// </summary>
        public void SafetyCheck(IInitializable system)
        {
            if (!m_activatedSystems.Contains(system))
            {
                return;
            }

            DestroyDelayed(system);
        }

        private Task DestroyImpl(IInitializable system, Task continueAfter)
        {
            // Deactivated immediately, before any queued step runs, so later Create calls already
            // see its type as missing.
            Deactivate(system);
            foreach (var dependency in FindActiveDependent(system))
            {
                var (dependent, inited) = dependency;
                // Each direct dependent is torn down before the system itself; whether it was
                // initialized is captured now, while FindActiveDependent is enumerated.
                continueAfter = continueAfter.UnityEnqueueWith(() =>
                {
                    return DeinitDependent(dependent, inited);
                });
            }
            continueAfter = continueAfter.UnityEnqueueWith(() =>
            {
                // Checked when the step runs, so a system whose Init has not completed by then is
                // not deinitialized.
                return m_initialized.Contains(system) ? DeinitializeSystem(system) : Task.CompletedTask;
            });
            return continueAfter;
        }

        private Task DestroyDelayed(IInitializable system)
        {
            return DestroyImpl(system, m_asyncOperation);
        }

        /// <summary>
        /// Deinit runs only if the dependent was initialized when the teardown was queued; either
        /// way it returns to the missing set and is deactivated, so creating the dependency again
        /// reactivates it through TryActivateDependentSystems.
        /// </summary>
        private async Task DeinitDependent(IInitializable system, bool wasInited)
        {
            if (wasInited)
            {
                await system.Deinit();
                m_initialized.Remove(system);
            }
            m_missingDependencies.Add(system);
            Deactivate(system);
        }

        private IEnumerable<(IInitializable, bool)> FindActiveDependent(IInitializable system)
        {
            // Snapshot of the active set, because this iterator is lazy and the set may change
            // between yields.
            var systems = new IInitializable[m_activatedSystems.Count];
            m_activatedSystems.CopyTo(systems);
            
            foreach (var dependent in systems)
            {
                if (dependent.Dependencies != null && dependent.Dependencies.Contains(system.GetType()))
                {
                    bool wasInitialized = m_initialized.Contains(dependent);
                    yield return (dependent, wasInitialized);
                }
            }
        }

        /// <summary>
        /// Init exceptions are logged and the system is still recorded as initialized, so the chain
        /// continues and StopAsync will deinitialize it.
        /// </summary>
        private async Task InitializeSystem(IInitializable system)
        {
            try
            {
                await system.Init();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            
            m_initialized.Add(system);
        }

        /// <summary>
        /// Deinit exceptions are logged and the system is removed from m_initialized anyway.
        /// </summary>
        private async Task DeinitializeSystem(IInitializable system)
        {
            try
            {
                await system.Deinit();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            
            m_initialized.Remove(system);
        }

        private void TryActivateDependentSystems(IInitializable lastAdded)
        {
            var type = lastAdded.GetType();

            foreach (var gameSystem in m_missingDependencies)
            {
                if (gameSystem.Dependencies.Contains(type) && TryActivate(gameSystem))
                {
                    m_justActivated.Add(gameSystem);
                }
            }
        }

        private bool TryActivate(IInitializable gameSystem)
        {
            var isDepsMeet = IsDepsMet(gameSystem);

            if (isDepsMeet)
            {
                Activate(gameSystem);
            }

            return isDepsMeet;
        }

        private void Activate(IInitializable gameSystem)
        {
            m_activatedTypes.Add(gameSystem.GetType());
            // HashSet.Add returns false for an instance that is already active, which keeps
            // duplicates out of m_activationOrder.
            if (m_activatedSystems.Add(gameSystem))
            {
                m_activationOrder.Add(gameSystem);
            }
        }

        private void Deactivate(IInitializable gameSystem)
        {
            // Removes the type entry even if another instance of the same type is still active.
            m_activatedTypes.Remove(gameSystem.GetType());
            m_activatedSystems.Remove(gameSystem);
            m_activationOrder.Remove(gameSystem);
        }

        private bool IsDepsMet(IInitializable gameSystem)
        {
            // Null Dependencies means no dependencies, so the system activates at once.
            if (gameSystem.Dependencies != null)
            {
                foreach (var type in gameSystem.Dependencies)
                {
                    // A type that is not an IInitializable can never appear in m_activatedTypes,
                    // so the error is logged and the system stays unmet.
                    if (!BASE_INTERFACE_TYPE.IsAssignableFrom(type))
                    {
                        Debug.LogError($"Failed to check dependencies of {gameSystem.GetType().Name}. '{type.FullName}' could not be tracked by the InitializationManager");
                        return false;
                    }

                    if (!m_activatedTypes.Contains(type))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
