// Stand-in for Unity.Properties.IPropertyBag: a property bag seen without its container type.
namespace Unity.Properties
{
    internal interface IPropertyBag
    {
        bool IsContainer { get; }
        void Accept(IVisitor visitor, ref object container);
    }
}
