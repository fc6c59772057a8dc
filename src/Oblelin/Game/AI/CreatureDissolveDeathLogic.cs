/*
 * On death, tweens a dissolve value from 0 to 1 and writes it into the "_Dissolve" float of every
 * material collected from the listed renderers on each tween update, then optionally destroys the
 * object. Awake gathers the materials once, HandleDeath starts the DOTween tween after a delay,
 * and OnDestroy kills any tween still running.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    public class CreatureDissolveDeathLogic : CreatureDeathLogic
    {
        [SerializeField]
        private float m_dissolveTime = 3;
        [SerializeField]
        private float m_dissolveDelay = 3;
        [SerializeField]
        private Renderer[] m_renderers;
        [SerializeField]
        private bool m_destroyOnEnd = true;

        List<Material> m_materials = new List<Material>();
        const string DISSOLVE_NAME = "_Dissolve";
        const float DISSOLVE_START = 0;
        const float DISSOLVE_END = 1;
        float m_dissolve;
        Tween m_tween;

        /// <summary>
        /// Getter and setter pair handed to DOTween.To, which tweens m_dissolve through them.
        /// </summary>
        void SetValue(float val)
        {
            m_dissolve = val;
        }
        float GetValue()
        {
            return m_dissolve;
        }

        protected override void Awake()
        {
            base.Awake();

            foreach (var renderer in m_renderers)
            {
                // Renderer.materials gives this renderer's own material instances, so the shader
                // value changes only this creature.
                m_materials.AddRange(renderer.materials);
            }
        }

        void UpdateMaterials()
        {
            for (int i = 0; i < m_materials.Count; i++)
            {
                m_materials[i].SetFloat(DISSOLVE_NAME, m_dissolve);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            m_tween?.Kill();
        }

        void OnDissolveComplete()
        {
            // Cleared so OnDestroy, which Destroy then triggers, finds no tween left to kill.
            m_tween = null;
            if (m_destroyOnEnd)
            {
                Destroy(gameObject);
            }
        }

        protected override void HandleDeath()
        {
            SetValue(DISSOLVE_START);

            // With the defaults (delay 3, time 3) the dissolve begins 3 seconds after death and
            // reaches 1 at 6 seconds, when OnDissolveComplete runs.
            m_tween =
                DOTween.To(GetValue, SetValue, DISSOLVE_END, m_dissolveTime)
                .OnUpdate(UpdateMaterials)
                .OnComplete(OnDissolveComplete)
                .SetDelay(m_dissolveDelay);
        }
    }
}
