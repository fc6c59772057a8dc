/*
 * Draws a minimap marker at every enabled MinimapNPCMarkerProvider. Registering as a listener on
 * enable delivers Add for the providers already enabled and for any enabled later, and each one
 * gets a marker at its transform. Release sends no Remove calls, so OnDisable clears the markers
 * itself.
 */
using UnityEngine;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// An empty subclass that gives NPC providers their own static instance and listener lists.
    /// </summary>
    public class MinimapNPCMarkerProvider : MarkerProvider<MinimapNPCMarkerProvider> {}

    public class MinimapNPCUI : MinimapMarkerDrawer<Transform, Oblelin.Engine.UI.UIWidget>, IMarkerProviderListener<MinimapNPCMarkerProvider>
    {
        protected override Vector3 GetTargetPosition(Transform target)
        {
            return target.position;
        }

        protected override bool IsValid(Transform target)
        {
            // A destroyed Transform compares equal to null, so markers for destroyed NPCs are
            // treated as invalid.
            return base.IsValid(target) && target != null;
        }

        private void OnEnable()
        {
            MinimapNPCMarkerProvider.Register(this);
        }

        private void OnDisable()
        {
            MinimapNPCMarkerProvider.Release(this);
            // Needed because Release does not call Remove for providers that are still enabled.
            Clear();
        }

        public void Add(MinimapNPCMarkerProvider instance)
        {
            AddMarker(instance.transform);
        }

        public void Remove(MinimapNPCMarkerProvider instance)
        {
            RemoveMarker(instance.transform);
        }
    }
}
