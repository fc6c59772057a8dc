/*
 * Generated parameter that adds a serialized ParamData for the chosen property, starting at
 * ParamData.NULL, and overrides Title.
 */
namespace Engine.NGraph.Runtime
{
    [NLabelBackgroundColor(126, 233, 25, 64)]
    public abstract class NPropertyGeneratedParam<T> : NSubjectGeneratedParam<T>, IProperty
    {
        protected override string Title { get; } = "Property data";
        protected ParamData       PropertyData => m_propertyData;
        
        [UnityEngine.SerializeField]
        private ParamData m_propertyData = ParamData.NULL;
    }
}
