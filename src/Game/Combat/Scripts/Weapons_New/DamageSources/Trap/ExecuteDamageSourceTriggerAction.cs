/*
 * Drives one damage source executor per valid serialized entry until each has finished a cycle.
 * Init creates the executors, keeps each next to its Data entry at the same index and wires
 * callbacks. A reload is needed when capacity is below the computed cost. The aim point follows
 * the entry transform's flattened forward direction, and each finalized shot spends that cost. Run
 * steps unfinished executors, and each one that returns false is reset and marked finished. Begin
 * sets everything up again for a new activation, End drains each executor, and Destroy tears them
 * down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Cinemachine.Utility;
using Oblelin.Engine.General.Runtime.BitMasks;
using static Game.Combat.Scripts.Weapons_New.DamageSources.Trap.TriggerUtils;
using IDamageSourceExecutor = Game.Combat.Scripts.Weapons_New.Weapons.IDamageSourceExecutor;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class ExecuteDamageSourceTriggerAction : BaseTriggerAction
    {
        [Serializable]
        protected class Data
        {
            [SerializeField] private Transform m_transform;
            [SerializeField] private BaseDamageSourceConfig m_sourceConfig;
            [SerializeField] private BaseDamageDealerConfig m_dealerConfig;
            
            [SerializeField, Min(1)] private float m_maxCapacity = 1f;
            /// <summary>
            /// Reset overwrites this with m_maxCapacity, so the serialized value matters only until
            /// the first Reset.
            /// </summary>
            [SerializeField, Min(1)] private float m_capacity = 1f;
            [SerializeField, Min(1)] private int m_cost = 1;
            
            public int Cost => m_cost;

            public float Capacity
            {
                get => m_capacity;
                set => m_capacity = value;
            }
            
            public Transform Transform => m_transform;

            public BaseDamageSourceConfig SourceConfig => m_sourceConfig;

            public BaseDamageDealerConfig DealerConfig => m_dealerConfig;

            public void Reset()
            {
                m_capacity = m_maxCapacity;
            }

            public bool Valid()
            {
                // All three references must be assigned. Init skips entries that fail this, so
                // they never get an executor.
                return m_transform && m_sourceConfig && m_dealerConfig;
            }
        }

        [SerializeField] protected Data[] m_sources;
        [SerializeField] private LayerMask m_excludeLayerMask;
        [SerializeField] private TargetBitMask m_excludeTargetMask;
        
        protected List<IDamageSourceExecutor> m_executors;
        protected List<Data> m_executorData;
        protected HashSet<IDamageSourceExecutor> m_executed;

        /// <summary>
        /// Invalid entries are skipped. m_executorData holds the source entry of each executor
        /// at the same index as m_executors.
        /// </summary>
        public override void Init(Trigger trigger)
        {
            base.Init(trigger);

            var loop = m_sources.Length;
            // The collections are rebuilt on each Init.
            m_executed = new HashSet<IDamageSourceExecutor>();
            m_executors = new List<IDamageSourceExecutor>();
            m_executorData = new List<Data>();
            for (var i = 0; i < loop; i++)
            {
                var data = m_sources[i];
                
                if (!data.Valid())
                {
                    continue;
                }
                
                var executor = data.SourceConfig.CreateExecutor();
                m_executors.Add(executor);
                m_executorData.Add(data);
                SetupExecutor(executor, data, trigger);
                // Each lambda captures the data and executor declared in this iteration. Example:
                // capacity 1 with computed cost 1 needs no reload; after one finalized shot
                // capacity is 0, and 0 < 1 requests a reload.
                executor.CheckReload = () => data.Capacity < executor.CalculateCost(data.Cost);
                executor.GetTargetPoint = () =>
                {
                    var maximumDistance = GetDistance(data.SourceConfig);
                    // The vertical component is removed without normalizing, so a tilted transform
                    // aims shorter. Example: forward (0, -0.866, 0.5) becomes (0, 0, 0.5), and a
                    // distance of 10 puts the point 5 units ahead at the transform's height.
                    var dir = data.Transform.forward.ProjectOntoPlane(Vector3.up);
                    var worldPoint = dir * maximumDistance;
                    return worldPoint + data.Transform.position;
                };
                executor.Finalize = () =>
                {
                    data.Capacity -= executor.CalculateCost(data.Cost);
                };
                executor.Init();
            }
        }

        /// <summary>
        /// Copies the owner, narrowed masks, transform, dealer config and handler getter into the
        /// executor and allows it to run. It is called at Init and again at each Begin, so changes
        /// to the trigger reach the executors.
        /// </summary>
        protected virtual void SetupExecutor(IDamageSourceExecutor executor, Data data, Trigger trigger)
        {
            executor.Owner = trigger.Owner;
            executor.LayerMask = ~m_excludeLayerMask & trigger.LayerMask;
            executor.TargetMask = ~m_excludeTargetMask & trigger.TargetMask;
            executor.Transform = data.Transform;
            executor.DealerConfig = data.DealerConfig;
            executor.GetDamageHandler = trigger.GetDamageHandler;
            executor.IsAllowed = true;
        }

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);
            for (int i = m_executors.Count, j = 0; j < i; j++)
            {
                var data = m_executorData[j];
                var executor = m_executors[j];
                // An executor that finished in the last activation was already reset in Run, so it
                // is only set up again; the others are reset first. Both paths refill capacity and
                // allow execution.
                if (m_executed.Contains(executor))
                {
                    SetupExecutor(executor, data, trigger);
                    data.Reset();
                    executor.IsAllowed = true;
                    continue;
                }
                
                executor.Reset();
                SetupExecutor(executor, data, trigger);
                data.Reset();
                executor.IsAllowed = true;
            }
            // Clearing the finished set makes every executor eligible in the next Run.
            m_executed.Clear();
        }

        public override void End(Trigger trigger)
        {
            m_executed.Clear();
            for (int i = m_executors.Count, j = 0; j < i; j++)
            {
                var data = m_executorData[j];
                var executor = m_executors[j];
                // After execution is disallowed, Execute is called repeatedly until it returns
                // false, and only then are the executor and its entry reset.
                executor.IsAllowed = false;
                do {} while (executor.Execute());
                executor.Reset();
                data.Reset();
            }
        }

        public override bool Run(Trigger trigger)
        {
            // Execute returning true keeps an executor in progress. False resets it and refills
            // its entry, ready for the next Begin. With no executors, count is 0 and Run returns
            // false at once.
            var count = m_executors.Count;
            for (var i = 0; i < count; i++)
            {
                var executor = m_executors[i];
                if (m_executed.Contains(executor))
                {
                    continue;
                }

                if (executor.Execute())
                {
                    continue;
                }

                executor.Reset();
                executor.IsAllowed = true;
                // Index i is valid here because Init fills m_executorData and m_executors in step.
                m_executorData[i].Reset();
                m_executed.Add(executor);
            }
            
            // Returns true until every executor is in the finished set.
            return m_executed.Count != count;
        }

        public override void Destroy(Trigger trigger)
        {
            base.Destroy(trigger);
            // Each executor is destroyed, but the lists are kept.
            for (int i = m_executors.Count, j = 0; j < i; j++)
            {
                m_executors[j].Destroy();
            }
        }
    }
}
