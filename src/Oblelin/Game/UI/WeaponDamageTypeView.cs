/*
 * Sets a linked UI event dispatcher to the first primary damage type of a pistol weapon config,
 * and exposes that dispatcher through the enum event provider interface. Configs that are not
 * pistol configs return without changing the dispatcher.
 */
using Oblelin.Engine.UI;

using EquipmentItemConfig = Oblelin.Game.Item.EquipmentItemConfig;
using PistolWeaponConfig = Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeaponConfig;
using DamageType = Game.Combat.Scripts.Weapons_New.Damages.Base.DamageType;
using UI_Event_Dispatcher = Oblelin.Engine.UI.UIEventDispatcher;
using threads = System.Threading;

using unity_eng = UnityEngine;

namespace Oblelin.Game.UI
{
    public class WeaponDamageTypeView : ViewUI<EquipmentItemConfig>, IUIEnumEventProvider<DamageType>
    {
        #region Editor
        [unity_eng.SerializeField] private UI_Event_Dispatcher m_dispatcher;
        public UI_Event_Dispatcher LinkedDispatcher => m_dispatcher;
        #endregion

        protected override void Refresh(IAnimationProcess process, bool instant, threads.CancellationToken cancellationToken)
        {            
            var weaponConfig = Data.EquipmentConfig as PistolWeaponConfig;

            if(weaponConfig == null)
            {
                return;
            }

            // Only the first damage type is used, so the handler is expected to have at least one.
            var type = weaponConfig.PrimaryDamageDataHandler.DamageDataTypes[0];
            // The state is set directly on the dispatcher with the refresh's cancellation token,
            // not through the animation process.
            m_dispatcher.SetState(type, false, cancellationToken);
        }
    }
}
