/*
 * Aims a multi-rotation constraint's transform horizontally at a point, limited to m_maxAngle on
 * either side of this object's forward, and fades the rig's weight in or out over time. The weight
 * starts at 0 in Start. EnableIK and DisableIK each replace any running fade with a new coroutine
 * that moves the weight at m_speed per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Animations.Rigging;

namespace Oblelin.Game.AI
{
	public class RotationConstraintHelper : MonoBehaviour
	{
        [SerializeField]
        private Rig m_rig;
        [SerializeField]
        private float m_maxAngle = 60;
        [SerializeField]
        private MultiRotationConstraint m_constraint;
        [SerializeField]
        private float m_speed = 1;

        float m_weight;
        Coroutine m_weightCoroutine;

        private void Start()
        {
            m_weight = 0;
            m_rig.weight = 0;
        }

        public void SetLookAtPoint(Vector3 p)
        {
            Vector3 dir = p - m_constraint.transform.position;
            dir.y = 0;
            dir.Normalize();

            float angle = Vector3.SignedAngle(transform.forward, dir, Vector3.up);
            // Past the limit, the direction is held at the limit on the same side: a point 90
            // degrees to the left with a limit of 60 gives -60.
            if(Mathf.Abs(angle) > m_maxAngle)
            {
                dir = Quaternion.Euler(0, Mathf.Sign(angle) * m_maxAngle, 0) * transform.forward;
            }

            m_constraint.transform.rotation = Quaternion.FromToRotation(Vector3.forward, dir);
        }

        public void EnableIK()
        {
            // Skipped on an inactive object, where Unity cannot start coroutines.
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (m_weightCoroutine != null)
            {
                StopCoroutine(m_weightCoroutine);
            }

            m_weightCoroutine = StartCoroutine(AnimateWeight(true));
        }

        public void DisableIK()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (m_weightCoroutine != null)
            {
                StopCoroutine(m_weightCoroutine);
            }

            m_weightCoroutine = StartCoroutine(AnimateWeight(false));
        }

        IEnumerator AnimateWeight(bool enable)
        {
            if (enable)
            {
                while (m_weight < 1)
                {
                    // With m_speed 1 a full fade takes about one second; the loop stops on the
                    // first frame that reaches or passes 1.
                    m_weight += Time.deltaTime * m_speed;
                    m_rig.weight = m_weight;
                    yield return null;
                }
            }
            else
            {
                while(m_weight > 0)
                {
                    m_weight -= Time.deltaTime * m_speed;
                    m_rig.weight = m_weight;
                    yield return null;
                }
            }
        }
    }
}
