#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class Oblelin_Game_General_PersistentGameData_PropertyBag : ContainerPropertyBag<Oblelin.Game.General.PersistentGameData>
    {
        public Oblelin_Game_General_PersistentGameData_PropertyBag()
        {
            base.AddProperty<bool>((Property<Oblelin.Game.General.PersistentGameData, bool>) new Oblelin_Game_General_PersistentGameData_PropertyBag.BaseCampUnlocked_Property());
            PropertyBag.RegisterSet<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<global::GameFeature>, global::GameFeature>();
            base.AddProperty<System.Collections.Generic.HashSet<global::GameFeature>>((Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<global::GameFeature>>) new Oblelin_Game_General_PersistentGameData_PropertyBag.UnlockedFeatures_Property());
            PropertyBag.RegisterSet<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId>, Oblelin.Engine.UniqueId>();
            base.AddProperty<System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId>>((Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId>>) new Oblelin_Game_General_PersistentGameData_PropertyBag.KilledTargets_Property());
            PropertyBag.RegisterSet<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId>, Oblelin.Engine.Database.ConfigId>();
            base.AddProperty<System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId>>((Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId>>) new Oblelin_Game_General_PersistentGameData_PropertyBag.UnlockConfigs_Property());
            PropertyBag.RegisterSet<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Game.Building.Interactions.BuildingConsoleType>, Oblelin.Game.Building.Interactions.BuildingConsoleType>();
            base.AddProperty<System.Collections.Generic.HashSet<Oblelin.Game.Building.Interactions.BuildingConsoleType>>((Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Game.Building.Interactions.BuildingConsoleType>>) new Oblelin_Game_General_PersistentGameData_PropertyBag.UnlockedConsoles_Property());
            base.AddProperty<bool>((Property<Oblelin.Game.General.PersistentGameData, bool>) new Oblelin_Game_General_PersistentGameData_PropertyBag.ShowPopOutTutorial_Property());
            PropertyBag.RegisterSet<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId>, Oblelin.Engine.Database.ConfigId>();
            base.AddProperty<System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId>>((Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId>>) new Oblelin_Game_General_PersistentGameData_PropertyBag.ExecutedEventActionConfigs_Property());
            PropertyBag.RegisterSet<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId>, Oblelin.Engine.UniqueId>();
            base.AddProperty<System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId>>((Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId>>) new Oblelin_Game_General_PersistentGameData_PropertyBag.ConvertedResources_Property());
            base.AddProperty<bool>((Property<Oblelin.Game.General.PersistentGameData, bool>) new Oblelin_Game_General_PersistentGameData_PropertyBag.IsMerchantUnlocked_Property());
        }

        private class BaseCampUnlocked_Property : Property<Oblelin.Game.General.PersistentGameData, bool>
        {
            public override string Name
            {
                get
                {
                    return "BaseCampUnlocked";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public BaseCampUnlocked_Property()
            {
            }

            public override bool GetValue(ref Oblelin.Game.General.PersistentGameData container)
            {
                return container.BaseCampUnlocked;
            }

            public override void SetValue(ref Oblelin.Game.General.PersistentGameData container, bool value)
            {
                container.BaseCampUnlocked = value;
            }
        }

        private class UnlockedFeatures_Property : Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<global::GameFeature>>
        {
            public override string Name
            {
                get
                {
                    return "UnlockedFeatures";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public UnlockedFeatures_Property()
            {
            }

            public override System.Collections.Generic.HashSet<global::GameFeature> GetValue(ref Oblelin.Game.General.PersistentGameData container)
            {
                return container.UnlockedFeatures;
            }

            public override void SetValue(ref Oblelin.Game.General.PersistentGameData container, System.Collections.Generic.HashSet<global::GameFeature> value)
            {
                container.UnlockedFeatures = value;
            }
        }

        private class KilledTargets_Property : Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId>>
        {
            public override string Name
            {
                get
                {
                    return "KilledTargets";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public KilledTargets_Property()
            {
            }

            public override System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId> GetValue(ref Oblelin.Game.General.PersistentGameData container)
            {
                return container.KilledTargets;
            }

            public override void SetValue(ref Oblelin.Game.General.PersistentGameData container, System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId> value)
            {
                container.KilledTargets = value;
            }
        }

        private class UnlockConfigs_Property : Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId>>
        {
            public override string Name
            {
                get
                {
                    return "UnlockConfigs";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public UnlockConfigs_Property()
            {
            }

            public override System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId> GetValue(ref Oblelin.Game.General.PersistentGameData container)
            {
                return container.UnlockConfigs;
            }

            public override void SetValue(ref Oblelin.Game.General.PersistentGameData container, System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId> value)
            {
                container.UnlockConfigs = value;
            }
        }

        private class UnlockedConsoles_Property : Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Game.Building.Interactions.BuildingConsoleType>>
        {
            public override string Name
            {
                get
                {
                    return "UnlockedConsoles";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public UnlockedConsoles_Property()
            {
            }

            public override System.Collections.Generic.HashSet<Oblelin.Game.Building.Interactions.BuildingConsoleType> GetValue(ref Oblelin.Game.General.PersistentGameData container)
            {
                return container.UnlockedConsoles;
            }

            public override void SetValue(ref Oblelin.Game.General.PersistentGameData container, System.Collections.Generic.HashSet<Oblelin.Game.Building.Interactions.BuildingConsoleType> value)
            {
                container.UnlockedConsoles = value;
            }
        }

        private class ShowPopOutTutorial_Property : Property<Oblelin.Game.General.PersistentGameData, bool>
        {
            public override string Name
            {
                get
                {
                    return "ShowPopOutTutorial";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public ShowPopOutTutorial_Property()
            {
            }

            public override bool GetValue(ref Oblelin.Game.General.PersistentGameData container)
            {
                return container.ShowPopOutTutorial;
            }

            public override void SetValue(ref Oblelin.Game.General.PersistentGameData container, bool value)
            {
                container.ShowPopOutTutorial = value;
            }
        }

        private class ExecutedEventActionConfigs_Property : Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId>>
        {
            public override string Name
            {
                get
                {
                    return "ExecutedEventActionConfigs";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public ExecutedEventActionConfigs_Property()
            {
            }

            public override System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId> GetValue(ref Oblelin.Game.General.PersistentGameData container)
            {
                return container.ExecutedEventActionConfigs;
            }

            public override void SetValue(ref Oblelin.Game.General.PersistentGameData container, System.Collections.Generic.HashSet<Oblelin.Engine.Database.ConfigId> value)
            {
                container.ExecutedEventActionConfigs = value;
            }
        }

        private class ConvertedResources_Property : Property<Oblelin.Game.General.PersistentGameData, System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId>>
        {
            public override string Name
            {
                get
                {
                    return "ConvertedResources";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public ConvertedResources_Property()
            {
            }

            public override System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId> GetValue(ref Oblelin.Game.General.PersistentGameData container)
            {
                return container.ConvertedResources;
            }

            public override void SetValue(ref Oblelin.Game.General.PersistentGameData container, System.Collections.Generic.HashSet<Oblelin.Engine.UniqueId> value)
            {
                container.ConvertedResources = value;
            }
        }

        private class IsMerchantUnlocked_Property : Property<Oblelin.Game.General.PersistentGameData, bool>
        {
            public override string Name
            {
                get
                {
                    return "IsMerchantUnlocked";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public IsMerchantUnlocked_Property()
            {
            }

            public override bool GetValue(ref Oblelin.Game.General.PersistentGameData container)
            {
                return container.IsMerchantUnlocked;
            }

            public override void SetValue(ref Oblelin.Game.General.PersistentGameData container, bool value)
            {
                container.IsMerchantUnlocked = value;
            }
        }
    }
}
#endif
