#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class Oblelin_Game_Building_ConstructionSiteComponent_PropertyBag : ContainerPropertyBag<Oblelin.Game.Building.ConstructionSiteComponent>
    {
        public Oblelin_Game_Building_ConstructionSiteComponent_PropertyBag()
        {
        }
    }
}
#endif
