/*
 * A weather preset with a VFX object that is hidden while the player is inside a building; it
 * listens only while the component is enabled.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp;
using UnityEngine;


namespace Oblelin.Game
{
    public class VFXSceneWeatherLogic : SceneWeatherLogic
    {
        [SerializeField]
        private GameObject m_vfx;

        private void OnEnable()
        {
            EventBus.AddListener<bool>(RoofEvents.PLAYER_IN_BUILDING, OnPlayerInBuilding);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<bool>(RoofEvents.PLAYER_IN_BUILDING, OnPlayerInBuilding);

        }

        private void OnPlayerInBuilding(bool value)
        {
            // Entering a building hides the effect, and leaving shows it again.
            m_vfx.SetActive(!value);
        }

        public override void SetEnabled(bool value)
        {
            base.SetEnabled(value);
            m_vfx.SetActive(value);
        }
    }
}
