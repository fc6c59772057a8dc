#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class Oblelin_Game_Dialog_LiteDialogActorComponent_PropertyBag : ContainerPropertyBag<Oblelin.Game.Dialog.LiteDialogActorComponent>
    {
        public Oblelin_Game_Dialog_LiteDialogActorComponent_PropertyBag()
        {
            base.AddProperty<Oblelin.Engine.Database.ConfigId>((Property<Oblelin.Game.Dialog.LiteDialogActorComponent, Oblelin.Engine.Database.ConfigId>) (new Oblelin_Game_Dialog_LiteDialogActorComponent_PropertyBag.m_configId()));
        }

        private class m_configId : ReflectedMemberProperty<Oblelin.Game.Dialog.LiteDialogActorComponent, Oblelin.Engine.Database.ConfigId>
        {
            public m_configId() : base(typeof(Oblelin.Game.Dialog.LiteDialogActorComponent).GetField("m_configId", (System.Reflection.BindingFlags) ((int) System.Reflection.BindingFlags.Instance | (int) System.Reflection.BindingFlags.NonPublic)), "m_configId")
            {
            }
        }
    }
}
#endif
