/*
 * Shows a debug list of activity types on a text mesh, one per line under an "Activities:"
 * heading.
 */
using Oblelin.Game.BaseCamp;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class ActivityListDebug : MonoBehaviour
    {
        [SerializeField] private TextMesh m_activityListText;


        public void Setup(DynamicBuffer<ActivityComponent> activities)
        {
            // Resetting the heading first makes each Setup call replace the list rather than
            // append to it.
            m_activityListText.text = "Activities:\n";
            for (int i = 0; i < activities.Length; i++)
            {
                m_activityListText.text += activities[i].ActivityType.ToString() + System.Environment.NewLine;
            }
        }
    }
}
