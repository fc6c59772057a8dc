/*
 * Supplies a fixed DroneState to graph nodes: GetValue returns the serialized field and ignores
 * the processor. GetIntValue gives IEnum callers its numeric value.
 */
using UnityEngine;
using Game.Drone;

namespace Engine.NGraph.Runtime.Generated
{
    public class NGameDroneDroneStateConstEnumParam : NConstGeneratedParam<DroneState>, IEnum
    {
        [SerializeField] private DroneState m_value;

        public override DroneState GetValue(NProcessor processor)
        {
            return m_value;
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
}
