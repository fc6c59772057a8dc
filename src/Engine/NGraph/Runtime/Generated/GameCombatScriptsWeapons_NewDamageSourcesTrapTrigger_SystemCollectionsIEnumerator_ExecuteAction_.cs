/*
 * Serialized settings for a generated ExecuteAction call on a trap Trigger. The IEnumerator method
 * table casts its Parameters to this type before making that call.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Generated
{
    [System.Serializable]
    public class GameCombatScriptsWeapons_NewDamageSourcesTrapTrigger_SystemCollectionsIEnumerator_ExecuteAction_ : Parameters
    {
        [SerializeField]
        private NGeneratedParam<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;

        /// <summary>
        /// Because ShowUsePropertyInstance is always true, this simply equals the base setting.
        /// </summary>
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;

        public NGeneratedParam<Game.Combat.Scripts.Weapons_New.DamageSources.Trap.Trigger> PropertyInstance => m_propertyInstance;
    }
}
