#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class System_DateTime_PropertyBag : ContainerPropertyBag<System.DateTime>
    {
        public System_DateTime_PropertyBag()
        {
        }
    }
}
#endif
