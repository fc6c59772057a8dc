#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class Oblelin_Game_BaseCamp_AuraArrowInstanceComponent_PropertyBag : ContainerPropertyBag<Oblelin.Game.BaseCamp.AuraArrowInstanceComponent>
    {
        public Oblelin_Game_BaseCamp_AuraArrowInstanceComponent_PropertyBag()
        {
        }
    }
}
#endif
