/*
 * A task first normalizes its bones' weights so they sum to one, then runs its subclass Handle
 * step IterationsCount times. A processor executes its queued tasks once in insertion order and
 * then empties the queue, so tasks must be re-added before every Process call.
 */
namespace Game.General.Scripts.IK
{
    using System;
    using System.Collections.Generic;
    using Sirenix.OdinInspector;
    using UnityEngine;


    [Serializable]
    [InlineProperty]
    [HideLabel]
    public class IKBone
    {
        [SerializeField] private Transform m_transform;

        /// <summary>
        /// The lower bound above zero keeps every bone's share positive after normalization.
        /// </summary>
        [SerializeField] [Range(0.0001f, 1)] private float m_weight;

        public Transform Transform => m_transform;
        public float Weight => m_weight;
    }

    [Serializable]
    public abstract class IkTask
    {
        [SerializeField] private IKBone[] m_bones;
        [SerializeField] [Range(0, 1)] private float m_weight = 1;
        [SerializeField] [Min(1)] private int m_iterationsCount = 1;

        [Range(0.01f, 1)] [SerializeField] private float m_accuracy = 0.5f;

        /// <summary>
        /// Rebuilt on each Execute; entry i is bone i's share of the total weight.
        /// </summary>
        private List<float> m_weignts = new();
        protected abstract void Handle();

        protected List<float> Weights => m_weignts;
        protected float Accuracy => m_accuracy;

        public float Weight
        {
            get => m_weight;
            set => m_weight = value;
        }

        public IKBone[] Bones
        {
            get => m_bones;
            set => m_bones = value;
        }

        public int IterationsCount
        {
            get => m_iterationsCount;
            set => m_iterationsCount = value;
        }

        public virtual void Execute()
        {
            m_weignts.Clear();
            CalcWeights(Bones, ref m_weignts);

            for (var i = 0; i < m_iterationsCount; i++)
            {
                Handle();
            }
        }

        protected static void CalcWeights(IKBone[] bones, ref List<float> result)
        {
            int length = bones.Length;

            float whole = 0;

            for (int i = 0; i < length; i++)
            {
                IKBone b = bones[i];
                whole += b.Weight;
            }

            // A zero or negative total leaves the list empty rather than dividing by it. For
            // example, weights 0.2 and 0.6 give shares 0.25 and 0.75.
            if (whole <= 0) return;

            for (int i = 0; i < length; i++)
            {
                result.Add(bones[i].Weight / whole);
            }
        }
    }

    public class IkProcessor
    {
        private List<IkTask> m_tasks = new();

        public void Add(IkTask task)
        {
            m_tasks.Add(task);
        }

        public void Process()
        {
            for (int i = 0; i < m_tasks.Count; i++)
            {
                m_tasks[i].Execute();
            }

            // Clearing after the run makes each Process call a one-shot pass over the queue.
            m_tasks.Clear();
        }
    }
}
