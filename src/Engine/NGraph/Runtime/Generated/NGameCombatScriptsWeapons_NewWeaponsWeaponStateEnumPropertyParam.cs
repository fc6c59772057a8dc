/*
 * Reads a WeaponState from an object resolved at run time. GetValue picks a delegate by
 * TypeData.Index and then by PropertyData.Index, and the delegate fetches the target through
 * NTarget and reads its property. GetIntValue casts that result to int for IEnum callers.
 */
using UnityEngine;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;

namespace Engine.NGraph.Runtime.Generated
{
    public class NGameCombatScriptsWeapons_NewWeaponsWeaponStateEnumPropertyParam : NPropertyGeneratedParam<WeaponState>, IEnum
    {
        public override WeaponState GetValue(NProcessor processor)
        {
            return m_funcMap[TypeData.Index][PropertyData.Index](processor);
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }

        #region Property Map

        /// <summary>
        /// Only PistolWeapon's WeaponState is mapped; any other index pair makes the indexer throw
        /// KeyNotFoundException. Each instance builds its own copy of this map.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, WeaponState>>> m_funcMap = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, WeaponState>>>
        {
            // Game.Combat.Scripts.Weapons_New.Weapons.Ranged,PistolWeapon
            {4760207238185124464, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, WeaponState>>
                {
                    // Game.Combat.Scripts.Weapons_New.Weapons,WeaponState WeaponState
                    {-5971100512827386948, ( p) => NTarget.Get<PistolWeapon>(p).WeaponState},

                }
            },
        };

        #endregion
    }
}
