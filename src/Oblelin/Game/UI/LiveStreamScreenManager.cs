/*
 * A singleton that owns the live stream chat widget. It listens on the event bus from Awake until
 * it is destroyed and hides the widget before any zone unloads. SetActiveLivestreamUI returns the
 * widget's visibility task so callers can await it.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using System.Threading.Tasks;

namespace Oblelin.Game.UI
{
    public class LiveStreamScreenManager : MonoSingleton<LiveStreamScreenManager>
    {
        [SerializeField] private LiveStreamChatWidget m_widget = null;

        protected override void OnAwake()
        {
            EventBus.AddListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnBeforeZoneUnload);
        }

        protected override void OnMonoDestroy()
        {
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_BEFORE_ZONE_UNLOAD, OnBeforeZoneUnload);
        }

        private void OnBeforeZoneUnload(Zone zone)
        {
            // The returned task is not awaited here.
            SetActiveLivestreamUI(false);
        }

        public Task SetActiveLivestreamUI(bool value)
        {
            return m_widget.SetVisibility(value);
        }
    }
}
