using Oblelin.Engine.Events;
using Oblelin.Game.Item;

namespace Game.General.Scripts.Building.CloningFacility {
    
    public class CloningEvents {
        /// <summary>
        /// <para>
        /// Params : ItemQuantity
        /// </para>
        /// <para>
        /// Dispatcher : CloningFacilityHelper
        /// </para>
        /// <para>
        /// Trigger : CloningFacilityHelper.DeductRequiredResourcesForCharge(), after each required item is removed from the warehouse
        /// </para>
        /// </summary>
        public static readonly EventBusEvent<ItemQuantity> ON_CHARING_DEDUCT_RESOURCE = new EventBusEvent<ItemQuantity>();

        /// <summary>
        /// <para>
        /// Params : int
        /// </para>
        /// <para>
        /// Dispatcher : CloningFacilitySystem
        /// </para>
        /// <para>
        /// Trigger : CloningFacilitySystem.ChangeCloningCharges()
        /// </para>
        /// </summary>
        public static readonly EventBusEvent<int> ON_CLONING_CHARGED = new EventBusEvent<int>();

        /// <summary>
        /// Dispatched after a respec paid with cloning charges has reset skills and attributes.
        /// </summary>
        public static readonly EventBusEvent ON_RESPEC = new EventBusEvent();
    }
}
