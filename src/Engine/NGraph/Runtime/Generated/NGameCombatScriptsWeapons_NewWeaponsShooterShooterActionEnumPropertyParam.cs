/*
 * Reads a ShooterAction from an object resolved at run time. GetValue picks a delegate by
 * TypeData.Index and then by PropertyData.Index, and the delegate fetches the target through
 * NTarget and reads its property. GetIntValue casts that result to int for IEnum callers.
 */
using UnityEngine;
using Game.Combat.Scripts.Weapons_New.Weapons.Shooter;

namespace Engine.NGraph.Runtime.Generated
{
    public class NGameCombatScriptsWeapons_NewWeaponsShooterShooterActionEnumPropertyParam : NPropertyGeneratedParam<ShooterAction>, IEnum
    {
        public override ShooterAction GetValue(NProcessor processor)
        {
            return m_funcMap[TypeData.Index][PropertyData.Index](processor);
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }

        #region Property Map

        /// <summary>
        /// Only Shooter's ShooterAction is mapped; any other index pair makes the indexer throw
        /// KeyNotFoundException. Each instance builds its own copy of this map.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, ShooterAction>>> m_funcMap = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, ShooterAction>>>
        {
            // Game.Combat.Scripts.Weapons_New.Weapons.Shooter,Shooter
            {6680959865443268376, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, ShooterAction>>
                {
                    // Game.Combat.Scripts.Weapons_New.Weapons.Shooter,ShooterAction ShooterAction
                    {2428319882742461851, ( p) => NTarget.Get<Shooter>(p).ShooterAction},

                }
            },
        };

        #endregion
    }
}
