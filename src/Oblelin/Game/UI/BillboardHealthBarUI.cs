/*
 * Positions a health gauge over a creature on the UI canvas and drives its gauge and visibility
 * state. Setup stores the anchor transform and screen offset, Bind hooks the gauge to an enemy's
 * health and places the bar once, and UpdatePosition re-projects the anchor each time it is
 * called. Setup should come before Bind, because Bind's placement reads the stored anchor position
 * and offset. SetInvisible sends a custom bit through the widget's dispatcher, which
 * AdditionalEvents exposes via the BarState enum type.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class BillboardHealthBarUI : UIWidget, IUICustomEventProvider
    {
        private enum BarState
        {
            /// <summary>
            /// The bit value is cast to UIEventMask in SetInvisible and dispatched.
            /// </summary>
            BarInvisible = 1 << 20
        }
        
        [SerializeField] private GaugeUI    m_healthBarGauge;
        
        private EnemyDamageable m_enemyDamageable;
        
        private Transform anchorCreature;
        private Vector3 anchorLastPosition;
        private Vector3 offset;
        
        public System.Type AdditionalEvents 
            => typeof(BarState); 
        
        public void Setup(Transform anchorCreature, Vector3 offset)
        {
            this.anchorCreature = anchorCreature;
            this.anchorLastPosition = this.anchorCreature.position;
            this.offset = offset;
        }
        
        public void UpdatePosition() 
        {
            // A destroyed or unset anchor tests false here, so the bar stays at the last recorded
            // position instead of failing.
            if (anchorCreature)
            {
                anchorLastPosition = anchorCreature.position;
            }

            Vector3 pointInUI = UIUtility.ToUISpace(anchorLastPosition);

            // Set the UI element's position
            transform.position = pointInUI;

            // Set the offset
            Vector3 localOffsetPos = transform.localPosition + offset;
            // Zeroing local z keeps the bar on the canvas plane even if the offset or projection
            // adds depth.
            localOffsetPos.z = 0;
            transform.localPosition = localOffsetPos;
        }
        
        public void Bind(EnemyDamageable enemyDamageable)
        {
            m_enemyDamageable = enemyDamageable;
            
            // The gauge binds to the enemy's health logic, so the enemy must be non-null.
            m_healthBarGauge.Setup(m_enemyDamageable.HealthLogic);

            // Places the bar right away so it does not show at a stale position until the next
            // UpdatePosition.
            UpdatePosition();
        }

        public void Unbind()
        {
            m_enemyDamageable = null;
        }

        public void SetInvisible(bool invisible, bool instant)
        {
            m_dispatcher.Dispatch((UIEventMask)BarState.BarInvisible, invisible, instant);
        }
    }
}
