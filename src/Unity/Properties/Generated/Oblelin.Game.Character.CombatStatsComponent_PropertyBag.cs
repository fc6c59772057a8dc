#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal partial class Oblelin_Game_Character_CombatStatsComponent_PropertyBag : ContainerPropertyBag<Oblelin.Game.Character.CombatStatsComponent>
    {
        public Oblelin_Game_Character_CombatStatsComponent_PropertyBag()
        {
            PropertyBag.RegisterList<Oblelin.Game.Character.CombatStatsComponent, Oblelin.Game.Character.CombatStatsComponent.StatData[], Oblelin.Game.Character.CombatStatsComponent.StatData>();
            base.AddProperty<Oblelin.Game.Character.CombatStatsComponent.StatData[]>((Property<Oblelin.Game.Character.CombatStatsComponent, Oblelin.Game.Character.CombatStatsComponent.StatData[]>) (new Oblelin_Game_Character_CombatStatsComponent_PropertyBag.m_stats()));
        }
    }
}
#endif
