#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class Oblelin_Game_BaseCamp_DebugAuraMaterialComponent_PropertyBag : ContainerPropertyBag<Oblelin.Game.BaseCamp.DebugAuraMaterialComponent>
    {
        public Oblelin_Game_BaseCamp_DebugAuraMaterialComponent_PropertyBag()
        {
            base.AddProperty<UnityEngine.Material>((Property<Oblelin.Game.BaseCamp.DebugAuraMaterialComponent, UnityEngine.Material>) (new Oblelin_Game_BaseCamp_DebugAuraMaterialComponent_PropertyBag.m_material()));
        }

        private class m_material : ReflectedMemberProperty<Oblelin.Game.BaseCamp.DebugAuraMaterialComponent, UnityEngine.Material>
        {
            public m_material() : base(typeof(Oblelin.Game.BaseCamp.DebugAuraMaterialComponent).GetField("m_material", (System.Reflection.BindingFlags) ((int) System.Reflection.BindingFlags.Instance | (int) System.Reflection.BindingFlags.NonPublic)), "m_material")
            {
            }
        }
    }
}
#endif
