/*
 * Minimap marker for one enemy, which tells its UI whether the enemy is a boss through a custom
 * event state.
 */
using System;
using Oblelin.Game.AI;
using Oblelin.Engine.UI;
using Game.General.Scripts.Player.Base;

namespace Oblelin.Game.UI
{
    public class MinimapEnemyMarkerUI : UIWidget, IUICustomEventProvider, ISetupable<BaseCharacterLogic>
    {
        private enum State
        {
            /// <summary>
            /// A single bit flag, exposed through AdditionalEvents so the dispatcher accepts it as
            /// a custom state.
            /// </summary>
            IsBoss = (1 << 25),
        }

        public Type AdditionalEvents => typeof(State);

        public void Setup(BaseCharacterLogic characterLogic)
        {
            // Characters that are not AI characters count as non-boss, because the
            // null-conditional result is not true.
            bool isBoss = (characterLogic as AICharacterLogic)?.IsBoss == true;
            m_dispatcher.Dispatch(State.IsBoss, isBoss, true);
        }
    }
}
