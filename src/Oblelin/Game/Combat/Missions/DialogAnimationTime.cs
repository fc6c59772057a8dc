/*
 * On start, plays the assigned dialog graph at medium priority and chains FinishedOutsideLogic
 * onto the call's result, or finishes at once if no graph is set. In both cases it then shows the
 * target object and starts the director.
 */
using UnityEngine;
using UnityEngine.Playables;
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Game.Dialog;

namespace Oblelin.Game.Combat.Missions
{
    public class DialogAnimationTime : OutsideLogicBase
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
                // Without a graph the logic reports completion before the object is shown and the
                // director plays, because those steps come after the branch.
                FinishedOutsideLogic();
            }
            m_targetPea.SetActive(true);
            m_director.Play();
        }
    }
}
