/*
 * Asset wrapping one CalendarEventData. The implicit conversion instantiates the asset, takes the
 * clone's data and destroys the clone, giving a copy separate from the asset.
 */
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.Calendar
{
    [CreateAssetMenu(menuName = "Oblelin/Calendar/Event")]
    public class CalendarEventConfig: DatabaseObject
    {
        [SerializeField]
        private CalendarEventData m_data;

        public static implicit operator CalendarEventData(CalendarEventConfig config)
        {
            var clone = Instantiate(config);
            var data = clone.m_data;
            Destroy(clone);
            return data;
        }
    }
}
