// Stand-in for BehaviorDesigner.Runtime.BehaviorManager: ticks every enabled behaviour tree from its Update.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorManager : MonoBehaviour
    {
        public static BehaviorManager instance;

        private readonly List<Behavior> m_Behaviors = new List<Behavior>();
        private float m_Elapsed;
        private int m_Tick;

        public UpdateIntervalType UpdateInterval { get; set; }

        public float UpdateIntervalSeconds { get; set; }

        internal static BehaviorManager Get()
        {
            if (instance == null)
            {
                var go = new GameObject("Behavior Manager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<BehaviorManager>();
            }
            return instance;
        }

        internal void Add(Behavior behavior)
        {
            if (!m_Behaviors.Contains(behavior))
            {
                m_Behaviors.Add(behavior);
            }
        }

        internal void Remove(Behavior behavior)
        {
            m_Behaviors.Remove(behavior);
        }

        private void Awake()
        {
            instance = this;
        }

        private void Update()
        {
            // With Manual, nothing here ever ticks the trees, because this stub has no public Tick
            // method. The real BehaviorManager offers public Tick methods for manual updates.
            if (UpdateInterval == UpdateIntervalType.Manual)
            {
                return;
            }
            if (UpdateInterval == UpdateIntervalType.SpecifySeconds)
            {
                m_Elapsed += Time.deltaTime;
                if (m_Elapsed < UpdateIntervalSeconds)
                {
                    return;
                }
                m_Elapsed = 0f;
            }
            m_Tick++;
            foreach (Behavior behavior in m_Behaviors.ToArray())
            {
                if (behavior != null)
                {
                    behavior.Tick(m_Tick);
                }
            }
        }
    }
}
