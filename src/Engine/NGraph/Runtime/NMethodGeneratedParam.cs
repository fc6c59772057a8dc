/*
 * Extends the subject-based generated parameter with the data for a chosen method. It adds a
 * ParamData that starts at ParamData.NULL and a Parameters object held with SerializeReference, so
 * a Parameters subclass keeps its own type when serialized. MethodTitle interpolates that object's
 * ToString.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    [NLabelBackgroundColor(76, 204, 204, 64)]
    public abstract class NMethodGeneratedParam<T> : NSubjectGeneratedParam<T>, IMethod
    {
        protected         string     MethodTitle => $"Method parameters: [{m_parameters}]";
        protected         Parameters Params { get => m_parameters; set => m_parameters = value; }

        protected override string Title { get; } = "Method data";

        protected ParamData MethodData => m_methodData;
        
        [SerializeField]
        private ParamData m_methodData = ParamData.NULL;

        [SerializeReference]
        private Parameters m_parameters = new Parameters();
    }
}
