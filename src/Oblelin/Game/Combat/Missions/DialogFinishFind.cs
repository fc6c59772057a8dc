/*
 * On start, plays the assigned dialog graph at medium priority and chains FinishedOutsideLogic
 * onto the call's result, or finishes at once if no graph is set. After that it stops the director
 * and hides the target object.
 */
using UnityEngine;
using UnityEngine.Playables;
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Game.Dialog;

namespace Oblelin.Game.Combat.Missions
{
    public class DialogFinishFind : OutsideLogicBase
    {
        [SerializeField] private Graph m_communicatorGraph;
        [SerializeField] private GameObject m_targetPea;
        [SerializeField] private PlayableDirector m_director;

        public override void StartLogic()
        {
            if (m_communicatorGraph != null)
            {
                DialogExecuteManager.Instance.Play(m_communicatorGraph, DialogPriority.Medium).UnityContinueWith(
                    FinishedOutsideLogic);
            }
            else
            {
                FinishedOutsideLogic();
            }
            // Stopping and hiding happen right after the dialog is started, not when it ends.
            m_director.Stop();
            m_targetPea.SetActive(false);

        }
    }
}
