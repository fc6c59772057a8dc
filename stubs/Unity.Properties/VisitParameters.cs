// Stand-in for Unity.Properties.VisitParameters: options of PropertyContainer.Visit (none are read).
namespace Unity.Properties
{
    public struct VisitParameters
    {
    }
}
