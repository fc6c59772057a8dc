/*
 * Reads a TriggerActionType from an object resolved at run time. GetValue picks a delegate by
 * TypeData.Index and then by PropertyData.Index, and the delegate fetches the target through
 * NTarget and reads its property. GetIntValue casts that result to int for IEnum callers.
 */
using UnityEngine;
using Game.Combat.Scripts.Weapons_New.StatusEffects;

namespace Engine.NGraph.Runtime.Generated
{
    public class NGameCombatScriptsWeapons_NewStatusEffectsTriggerActionTypeEnumPropertyParam : NPropertyGeneratedParam<TriggerActionType>, IEnum
    {
        public override TriggerActionType GetValue(NProcessor processor)
        {
            return m_funcMap[TypeData.Index][PropertyData.Index](processor);
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }

        #region Property Map

        /// <summary>
        /// Only PlayerBehaviour's TriggerActionType is mapped; any other TypeData or PropertyData
        /// index makes the indexer throw KeyNotFoundException. The map is built per instance, since
        /// the field uses an instance initializer.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, TriggerActionType>>> m_funcMap = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, TriggerActionType>>>
        {
            // Game.General.Scripts.Player.PlayerCharacterLogic,PlayerBehaviour
            {4320824884302337881, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, TriggerActionType>>
                {
                    // Game.Combat.Scripts.Weapons_New.StatusEffects,TriggerActionType TriggerActionType
                    {-4782112615508002535, ( p) => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).TriggerActionType},

                }
            },
        };

        #endregion
    }
}
