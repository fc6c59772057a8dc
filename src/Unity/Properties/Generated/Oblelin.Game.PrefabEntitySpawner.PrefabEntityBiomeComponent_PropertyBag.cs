#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class Oblelin_Game_PrefabEntitySpawner_PrefabEntityBiomeComponent_PropertyBag : ContainerPropertyBag<Oblelin.Game.PrefabEntitySpawner.PrefabEntityBiomeComponent>
    {
        public Oblelin_Game_PrefabEntitySpawner_PrefabEntityBiomeComponent_PropertyBag()
        {
            base.AddProperty<Oblelin.Engine.Database.ConfigId>((Property<Oblelin.Game.PrefabEntitySpawner.PrefabEntityBiomeComponent, Oblelin.Engine.Database.ConfigId>) new Oblelin_Game_PrefabEntitySpawner_PrefabEntityBiomeComponent_PropertyBag.ConfigId_Property());
        }

        private class ConfigId_Property : Property<Oblelin.Game.PrefabEntitySpawner.PrefabEntityBiomeComponent, Oblelin.Engine.Database.ConfigId>
        {
            public override string Name
            {
                get
                {
                    return "ConfigId";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public ConfigId_Property()
            {
            }

            public override Oblelin.Engine.Database.ConfigId GetValue(ref Oblelin.Game.PrefabEntitySpawner.PrefabEntityBiomeComponent container)
            {
                return container.ConfigId;
            }

            public override void SetValue(ref Oblelin.Game.PrefabEntitySpawner.PrefabEntityBiomeComponent container, Oblelin.Engine.Database.ConfigId value)
            {
                container.ConfigId = value;
            }
        }
    }
}
#endif
