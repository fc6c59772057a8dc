/*
 * Reads a DroneState from one of several object types resolved at run time. GetValue selects the
 * type entry by TypeData.Index and the member entry by PropertyData.Index, then calls the delegate
 * with the processor. Each delegate fetches its own type through NTarget and reads DroneState.
 * GetIntValue casts the result to int for IEnum callers.
 */
using Game.Drone;
using Game.Combat.Scripts.Skills.AttackDrone;

namespace Engine.NGraph.Runtime.Generated
{
    public class NGameDroneDroneStateEnumPropertyParam : NPropertyGeneratedParam<DroneState>, IEnum
    {
        public override DroneState GetValue(NProcessor processor)
        {
            return m_funcMap[TypeData.Index][PropertyData.Index](processor);
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }

        #region Property Map

        /// <summary>
        /// Three type entries share the same inner member key, so the outer key alone decides which
        /// type NTarget resolves. For example, the DroneLogic entry with the DroneState key calls
        /// NTarget.Get&lt;DroneLogic&gt;(p).DroneState, while the MinigunDroneLogic entry with the
        /// same key reads from a MinigunDroneLogic. An index pair outside these makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, DroneState>>> m_funcMap = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, DroneState>>>
        {
            // Game.Drone,IBaseSpringDroneLogic
            {-2104354189531261831, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, DroneState>>
                {
                    // Game.Drone,DroneState DroneState
                    {-2959575437215673966, ( p) => NTarget.Get<IBaseSpringDroneLogic>(p).DroneState},

                }
            },
            // Game.Drone,DroneLogic
            {-4947430949073826033, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, DroneState>>
                {
                    // Game.Drone,DroneState DroneState
                    {-2959575437215673966, ( p) => NTarget.Get<DroneLogic>(p).DroneState},

                }
            },
            // Game.Combat.Scripts.Skills.AttackDrone,MinigunDroneLogic
            {-5016249148545625301, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, DroneState>>
                {
                    // Game.Drone,DroneState DroneState
                    {-2959575437215673966, ( p) => NTarget.Get<MinigunDroneLogic>(p).DroneState},

                }
            },
        };

        #endregion
    }
}
