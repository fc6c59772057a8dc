/*
 * Routes control to one of several Case outputs, chosen by the integer value of an enum parameter.
 * After deserialization it maps each declared enum value to its position in GetEnumValues. For
 * values 0, 5 and 7, a value of 5 leaves through m_cases[1].
 */
using System.Collections.Generic;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [NNode("Invoke SWITCH", "Method", "#D4AC0D", false, false, false)]
    public class NSwitchParamNode : NBaseParamNode<NParam>, ISerializationCallbackReceiver
    {
        [SerializeField, HideInInspector, Output(Name = "Case")] List<NOutput> m_cases = new();

        Dictionary<int, int> m_valueToIndex;

        protected override bool ValidParam(NParam param)
        {
            return base.ValidParam(param) && param is IEnum;
        }

        internal override NResult Run(NProcessor processor)
        {
            var enums = Param as IEnum;

            int value = enums.GetIntValue(processor);

            // A value that is not among the enum's declared values has no entry, so the lookup
            // throws KeyNotFoundException.
            return NResult.COMPLETE.SetOutput(m_cases[m_valueToIndex[value]]);
        }

        public void OnBeforeSerialize() {}

        public void OnAfterDeserialize()
        {
            m_valueToIndex = new Dictionary<int, int>();

            var values = ((Param as IEnum).ParamType).GetEnumValues();

            for (int i = 0; i < values.Length; i++)
            {
                int value = (int)values.GetValue(i);

                // Add throws on a repeated key, so each declared enum value must map to a distinct
                // integer.
                m_valueToIndex.Add(value, i);
            }
        }
    }
}
