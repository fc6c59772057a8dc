/*
 * Drives zone loading: registered ZoneSystems run OnLoad in ascending priority order and OnUnload
 * in reverse order, each awaited before the next starts. Each load or unload is chained onto
 * m_currentOperation, so a call made while one is running waits its turn instead of overlapping.
 * Loading a zone first unloads the current one, and ZoneEvents are dispatched around both steps.
 * On application quit, every system is asked whether quitting may proceed.
 */
using System;
using System.Threading.Tasks;
using Oblelin.Engine.Events;
using JetBrains.Annotations;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
    [Serializable]
    public class ZoneManager : Singleton<ZoneManager>
    {
        private struct SystemHandle
        {
            public ZoneSystem System { get; private set; }
            public int Priority { get; private set; }

            public SystemHandle(ZoneSystem system, int priority)
            {
                System = system;
                Priority = priority;
            }
        }
        
        private Zone m_currentZone;

        /// <summary>
        /// Tail of the operation chain; it is never reset to null, so after the first call every
        /// later load or unload is queued behind the last one.
        /// </summary>
        private Task m_currentOperation;

        public Zone CurrentZone => m_currentZone;

        public int SystemIndex { get; private set; } = 0;
        /// <summary>
        /// Example: with 3 systems this is 4, and SystemIndex reaches 3 once the last system starts
        /// loading.
        /// </summary>
        public int SystemCount => m_systems.Count + 1;

        public bool IsLoading => m_currentOperation != null && !m_currentOperation.IsCompleted;

        private System.Collections.Generic.List<SystemHandle> m_systems = new System.Collections.Generic.List<SystemHandle>();

        public ZoneManager()
        {
            Application.wantsToQuit += OnApplicationWantsToQuit;
        }

        private bool OnApplicationWantsToQuit()
        {
            // Unsubscribes first, so only the first quit request consults the systems.
            Application.wantsToQuit -= OnApplicationWantsToQuit;

            bool systemResults = true;
            foreach (var handle in m_systems)
            {
                // &= still calls every system, and any false result cancels the quit.
                systemResults &= handle.System.OnApplicationWantsToQuit();
            }

            return systemResults;
        }

        public void RegisterSystem<T>(int priority) where T : ZoneSystem, new()
        {
            // List.Sort is not stable, so systems that share a priority have no guaranteed order.
            m_systems.Add(new SystemHandle(Activator.CreateInstance<T>(), priority));
            
            // Sort based on priority
            m_systems.Sort((a, b) => a.Priority - b.Priority);
        }

        public Task LoadZone(Zone zone, ZoneLoadingParameters parameters = null, bool reload = false)
        {
            if (parameters == null)
            {
                parameters = new ZoneLoadingParameters();
            }
            
            EventBus.Dispatch(ZoneEvents.ON_BEFORE_ZONE_LOAD, (zone, parameters));
            
            // If already some operation going
            if (m_currentOperation != null)
            {
                // Enqueue a new operation after finished
                m_currentOperation = m_currentOperation.UnityEnqueueWith(t =>
                {
                    // If the previous operation faulted, its exception is logged and passed on,
                    // and this load does not run.
                    if (t.IsFaulted)
                    {
                        Debug.LogException(t.Exception);
                        return Task.FromException(t.Exception);
                    }
                    
                    // Checked when the queued step runs, against the zone the previous operation
                    // left, not when LoadZone is called.
                    if (m_currentZone == zone && !reload)
                    {
                        return Task.CompletedTask;
                    }

                    return LoadZoneOperation(zone, parameters).UnityDebugCatch().UnityContinueWith(() =>
                    {
                        EventBus.Dispatch(ZoneEvents.ON_AFTER_ZONE_LOAD, zone);
                    });
                });
            }
            else
            {
                m_currentOperation = LoadZoneOperation(zone, parameters).UnityDebugCatch().UnityContinueWith(t =>
                {
                    EventBus.Dispatch(ZoneEvents.ON_AFTER_ZONE_LOAD, zone);
                });
            }
            
            return m_currentOperation;
        }

        private async Task LoadZoneOperation(Zone zone, [NotNull] ZoneLoadingParameters parameters)
        {
            SystemIndex = 0;
            
            // The old zone is fully unloaded before m_currentZone changes, so its systems still
            // see it during OnUnload.
            await UnloadZoneOperation().UnityDebugCatch();
            
            m_currentZone = zone;
            for (int i = 0; i < m_systems.Count; i++)
            {
                SystemIndex++;
                var handler = m_systems[i];
                await handler.System.OnLoad(m_currentZone, parameters).UnityDebugCatch();
            }
        }

        public Task UnloadZone()
        {
            if (m_currentOperation != null)
            {
                // Enqueue a new operation after finished
                m_currentOperation = m_currentOperation.UnityEnqueueWith(() => UnloadZoneOperation().UnityDebugCatch());
            }
            else
            {
                m_currentOperation = UnloadZoneOperation().UnityDebugCatch();
            }

            return m_currentOperation;
        }
        
        private async Task UnloadZoneOperation()
        {
            if (m_currentZone == null)
            {
                return;
            }
            
            EventBus.Dispatch(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, m_currentZone);
            
            // A fresh, empty parameter set, so unloading never sees the parameters the zone was
            // loaded with.
            var parameters = new ZoneLoadingParameters();

            for (int i = m_systems.Count - 1; i >= 0; i--)
            {
                await m_systems[i].System.OnUnload(m_currentZone, parameters).UnityDebugCatch();
            }
            
            EventBus.Dispatch(ZoneEvents.ON_AFTER_ZONE_UNLOAD, m_currentZone);
            
            m_currentZone = null;
        }
        
        public void SetZone(Zone zone)
        {
            // Changes the current zone without running any system or dispatching any event.
            m_currentZone = zone;
        }
    }
}
