/*
 * Serialized settings for a generated ExecuteUpdateAction call on a trap Trigger. The IEnumerator
 * method table casts its Parameters to this type before invoking it.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Generated
{
    [System.Serializable]
    public class GameCombatScriptsWeapons_NewDamageSourcesTrapTrigger_SystemCollectionsIEnumerator_ExecuteUpdateAction_ : Parameters
    {
        [SerializeField]
        private NGeneratedParam<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;

        /// <summary>
        /// ShowUsePropertyInstance is true here, so the result is just base.UsePropertyInstance.
        /// </summary>
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger> PropertyInstance => m_propertyInstance;
    }
}
