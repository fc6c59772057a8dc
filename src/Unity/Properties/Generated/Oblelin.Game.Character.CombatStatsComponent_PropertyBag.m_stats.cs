#if !UNITY_DOTSRUNTIME
namespace Unity.Properties.Generated
{
    internal partial class Oblelin_Game_Character_CombatStatsComponent_PropertyBag
    {
        private class m_stats : ReflectedMemberProperty<Oblelin.Game.Character.CombatStatsComponent, Oblelin.Game.Character.CombatStatsComponent.StatData[]>
        {
            public m_stats() : base(typeof(Oblelin.Game.Character.CombatStatsComponent).GetField("m_stats", (System.Reflection.BindingFlags) ((int) System.Reflection.BindingFlags.Instance | (int) System.Reflection.BindingFlags.NonPublic)), "m_stats")
            {
            }
        }
    }
}
#endif
