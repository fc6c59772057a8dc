#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class Oblelin_Game_ResourceNodes_RequestSpawnResourcesComponent_PropertyBag : ContainerPropertyBag<Oblelin.Game.ResourceNodes.RequestSpawnResourcesComponent>
    {
        public Oblelin_Game_ResourceNodes_RequestSpawnResourcesComponent_PropertyBag()
        {
            base.AddProperty<System.Collections.Generic.IReadOnlyCollection<Oblelin.Game.ResourceNodes.ResourceSpawnPoint>>((Property<Oblelin.Game.ResourceNodes.RequestSpawnResourcesComponent, System.Collections.Generic.IReadOnlyCollection<Oblelin.Game.ResourceNodes.ResourceSpawnPoint>>) new Oblelin_Game_ResourceNodes_RequestSpawnResourcesComponent_PropertyBag.ResourceSpawnPoints_Property());
        }

        private class ResourceSpawnPoints_Property : Property<Oblelin.Game.ResourceNodes.RequestSpawnResourcesComponent, System.Collections.Generic.IReadOnlyCollection<Oblelin.Game.ResourceNodes.ResourceSpawnPoint>>
        {
            public override string Name
            {
                get
                {
                    return "ResourceSpawnPoints";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public ResourceSpawnPoints_Property()
            {
            }

            public override System.Collections.Generic.IReadOnlyCollection<Oblelin.Game.ResourceNodes.ResourceSpawnPoint> GetValue(ref Oblelin.Game.ResourceNodes.RequestSpawnResourcesComponent container)
            {
                return container.ResourceSpawnPoints;
            }

            public override void SetValue(ref Oblelin.Game.ResourceNodes.RequestSpawnResourcesComponent container, System.Collections.Generic.IReadOnlyCollection<Oblelin.Game.ResourceNodes.ResourceSpawnPoint> value)
            {
                container.ResourceSpawnPoints = value;
            }
        }
    }
}
#endif
