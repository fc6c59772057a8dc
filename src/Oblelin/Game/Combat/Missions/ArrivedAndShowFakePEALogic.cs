/*
 * Activates the two target objects as soon as the logic starts, then a coroutine waits
 * m_timeForNextNode seconds (0.01 by default) before calling FinishedOutsideLogic.
 */
using System.Collections;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public class ArrivedAndShowFakePEALogic : OutsideLogicBase
    {
        [SerializeField] private float m_timeForNextNode = 0.01f;
        [SerializeField] private GameObject m_targetPea;
        [SerializeField] private GameObject m_targetHp;

        public override void StartLogic()
        {
            // The coroutine runs only up to its first yield here, so both objects are active
            // before FinishedOutsideLogic runs, even with a zero delay.
            StartCoroutine(WaitForNextNode());
            m_targetPea.SetActive(true);
            m_targetHp.SetActive(true);
        }

        IEnumerator WaitForNextNode()
        {
            yield return new WaitForSeconds(m_timeForNextNode);

            FinishedOutsideLogic();
        }
    }
}
