/*
 * Supplies a fixed RollType to graph nodes: GetValue returns the serialized field and ignores the
 * processor. GetIntValue gives IEnum callers its numeric value.
 */
using UnityEngine;
using Game.General.Scripts.Player;

namespace Engine.NGraph.Runtime.Generated
{
    public class NGameGeneralScriptsPlayerRollTypeConstEnumParam : NConstGeneratedParam<RollType>, IEnum
    {
        [SerializeField] private RollType m_value;

        public override RollType GetValue(NProcessor processor)
        {
            return m_value;
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
}
