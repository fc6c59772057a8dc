#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class Oblelin_Game_PrefabEntitySpawner_RequestSpawnSparklesComponent_PropertyBag : ContainerPropertyBag<Oblelin.Game.PrefabEntitySpawner.RequestSpawnSparklesComponent>
    {
        public Oblelin_Game_PrefabEntitySpawner_RequestSpawnSparklesComponent_PropertyBag()
        {
            base.AddProperty<System.Collections.Generic.IReadOnlyCollection<Oblelin.Game.PrefabEntitySpawner.PrefabEntitySpawnPoint>>((Property<Oblelin.Game.PrefabEntitySpawner.RequestSpawnSparklesComponent, System.Collections.Generic.IReadOnlyCollection<Oblelin.Game.PrefabEntitySpawner.PrefabEntitySpawnPoint>>) new Oblelin_Game_PrefabEntitySpawner_RequestSpawnSparklesComponent_PropertyBag.SpawnPoints_Property());
        }

        private class SpawnPoints_Property : Property<Oblelin.Game.PrefabEntitySpawner.RequestSpawnSparklesComponent, System.Collections.Generic.IReadOnlyCollection<Oblelin.Game.PrefabEntitySpawner.PrefabEntitySpawnPoint>>
        {
            public override string Name
            {
                get
                {
                    return "SpawnPoints";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public SpawnPoints_Property()
            {
            }

            public override System.Collections.Generic.IReadOnlyCollection<Oblelin.Game.PrefabEntitySpawner.PrefabEntitySpawnPoint> GetValue(ref Oblelin.Game.PrefabEntitySpawner.RequestSpawnSparklesComponent container)
            {
                return container.SpawnPoints;
            }

            public override void SetValue(ref Oblelin.Game.PrefabEntitySpawner.RequestSpawnSparklesComponent container, System.Collections.Generic.IReadOnlyCollection<Oblelin.Game.PrefabEntitySpawner.PrefabEntitySpawnPoint> value)
            {
                container.SpawnPoints = value;
            }
        }
    }
}
#endif
