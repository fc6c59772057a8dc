#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal class Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag : ContainerPropertyBag<Oblelin.Game.SaveLoad.SavefileMetaData>
    {
        public Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag()
        {
            base.AddProperty<System.DateTime>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, System.DateTime>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.Created_Property());
            base.AddProperty<float>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, float>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.PlaytimeDurationSec_Property());
            base.AddProperty<bool>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, bool>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.IsBeforeNextDay_Property());
            base.AddProperty<int>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, int>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.SaveSlotIndex_Property());
            base.AddProperty<int>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, int>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.Version_Property());
            base.AddProperty<int>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, int>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.DayCount_Property());
            base.AddProperty<ulong>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, ulong>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.Money_Property());
            base.AddProperty<int>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, int>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.BaseScore_Property());
            base.AddProperty<string>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, string>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.PlayerName_Property());
            base.AddProperty<Oblelin.Engine.Database.ConfigId>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, Oblelin.Engine.Database.ConfigId>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.CurrentPromotion_Property());
            base.AddProperty<int>((Property<Oblelin.Game.SaveLoad.SavefileMetaData, int>) new Oblelin_Game_SaveLoad_SavefileMetaData_PropertyBag.Level_Property());
        }

        private class Created_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, System.DateTime>
        {
            public override string Name
            {
                get
                {
                    return "Created";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public Created_Property()
            {
            }

            public override System.DateTime GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.Created;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, System.DateTime value)
            {
                container.Created = value;
            }
        }

        private class PlaytimeDurationSec_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, float>
        {
            public override string Name
            {
                get
                {
                    return "PlaytimeDurationSec";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public PlaytimeDurationSec_Property()
            {
            }

            public override float GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.PlaytimeDurationSec;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, float value)
            {
                container.PlaytimeDurationSec = value;
            }
        }

        private class IsBeforeNextDay_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, bool>
        {
            public override string Name
            {
                get
                {
                    return "IsBeforeNextDay";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public IsBeforeNextDay_Property()
            {
                base.AddAttributes(System.Reflection.CustomAttributeExtensions.GetCustomAttributes((System.Reflection.MemberInfo) typeof(Oblelin.Game.SaveLoad.SavefileMetaData).GetField("IsBeforeNextDay", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)));
            }

            public override bool GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.IsBeforeNextDay;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, bool value)
            {
                container.IsBeforeNextDay = value;
            }
        }

        private class SaveSlotIndex_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, int>
        {
            public override string Name
            {
                get
                {
                    return "SaveSlotIndex";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public SaveSlotIndex_Property()
            {
            }

            public override int GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.SaveSlotIndex;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, int value)
            {
                container.SaveSlotIndex = value;
            }
        }

        private class Version_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, int>
        {
            public override string Name
            {
                get
                {
                    return "Version";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public Version_Property()
            {
            }

            public override int GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.Version;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, int value)
            {
                container.Version = value;
            }
        }

        private class DayCount_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, int>
        {
            public override string Name
            {
                get
                {
                    return "DayCount";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public DayCount_Property()
            {
            }

            public override int GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.DayCount;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, int value)
            {
                container.DayCount = value;
            }
        }

        private class Money_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, ulong>
        {
            public override string Name
            {
                get
                {
                    return "Money";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public Money_Property()
            {
            }

            public override ulong GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.Money;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, ulong value)
            {
                container.Money = value;
            }
        }

        private class BaseScore_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, int>
        {
            public override string Name
            {
                get
                {
                    return "BaseScore";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public BaseScore_Property()
            {
            }

            public override int GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.BaseScore;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, int value)
            {
                container.BaseScore = value;
            }
        }

        private class PlayerName_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, string>
        {
            public override string Name
            {
                get
                {
                    return "PlayerName";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public PlayerName_Property()
            {
            }

            public override string GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.PlayerName;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, string value)
            {
                container.PlayerName = value;
            }
        }

        private class CurrentPromotion_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, Oblelin.Engine.Database.ConfigId>
        {
            public override string Name
            {
                get
                {
                    return "CurrentPromotion";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public CurrentPromotion_Property()
            {
            }

            public override Oblelin.Engine.Database.ConfigId GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.CurrentPromotion;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, Oblelin.Engine.Database.ConfigId value)
            {
                container.CurrentPromotion = value;
            }
        }

        private class Level_Property : Property<Oblelin.Game.SaveLoad.SavefileMetaData, int>
        {
            public override string Name
            {
                get
                {
                    return "Level";
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public Level_Property()
            {
            }

            public override int GetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container)
            {
                return container.Level;
            }

            public override void SetValue(ref Oblelin.Game.SaveLoad.SavefileMetaData container, int value)
            {
                container.Level = value;
            }
        }
    }
}
#endif
