/*
 * Displays a weapon's heat as a fill and toggles an overheat effect. The fill is polled every
 * frame from the cached heat handler, while the effect follows the handler's overheated event.
 * Releasing the data clears the cache and hides the effect.
 */
using Oblelin.Engine.UI;
using Engine.OperationGraph.Operations.Interfaces;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CombatInfoHeatUI : DataWidget<IWeaponHeat>
    {
        [SerializeField] private FloatBehaviour.DispatchList m_ammoFiller;
        [SerializeField] private GameObject m_overheatVfx;

        private IHeatHandler m_iHeatHandler;

        protected override void OnDataSet(IWeaponHeat data)
        {
            data.IHeatHandler.OverheatedEvent += OnOverheated;
            m_iHeatHandler = data.IHeatHandler;
            // Syncs the effect to the current state, since the event only reports later changes.
            OnOverheated(m_iHeatHandler.IsOverheated);
            m_ammoFiller.Dispatch(m_iHeatHandler.Heat, true, default);
        }

        protected override void OnDataRelease(IWeaponHeat data)
        {
            data.IHeatHandler.OverheatedEvent -= OnOverheated;
            m_iHeatHandler = null;
            OnOverheated(false);
        }

        private void OnOverheated(bool overheat)
        {
            m_overheatVfx.SetActive(overheat);
        }
        
        private void Update()
        {
            if (m_iHeatHandler != null)
            {
                m_ammoFiller.Dispatch(m_iHeatHandler.Heat, true, default);
            }
        }
    }
}
