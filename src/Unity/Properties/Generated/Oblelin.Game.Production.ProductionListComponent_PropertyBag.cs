#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class Oblelin_Game_Production_ProductionListComponent_PropertyBag : ContainerPropertyBag<Oblelin.Game.Production.ProductionListComponent>
    {
        public Oblelin_Game_Production_ProductionListComponent_PropertyBag()
        {
            PropertyBag.RegisterList<Oblelin.Game.Production.ProductionListComponent, System.Collections.Generic.List<Oblelin.Engine.Database.ConfigId>, Oblelin.Engine.Database.ConfigId>();
            base.AddProperty<System.Collections.Generic.List<Oblelin.Engine.Database.ConfigId>>((Property<Oblelin.Game.Production.ProductionListComponent, System.Collections.Generic.List<Oblelin.Engine.Database.ConfigId>>) (new Oblelin_Game_Production_ProductionListComponent_PropertyBag.m_ids()));
        }

        private class m_ids : ReflectedMemberProperty<Oblelin.Game.Production.ProductionListComponent, System.Collections.Generic.List<Oblelin.Engine.Database.ConfigId>>
        {
            public m_ids() : base(typeof(Oblelin.Game.Production.ProductionListComponent).GetField("m_ids", (System.Reflection.BindingFlags) ((int) System.Reflection.BindingFlags.Instance | (int) System.Reflection.BindingFlags.NonPublic)), "m_ids")
            {
            }
        }
    }
}
#endif
