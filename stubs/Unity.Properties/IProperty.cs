// Stand-in for Unity.Properties.IProperty<TContainer>: a property seen without its value type, as a bag holds it.
namespace Unity.Properties
{
    public interface IProperty<TContainer>
    {
        void Accept(IVisitor visitor, ref TContainer container);
    }
}
