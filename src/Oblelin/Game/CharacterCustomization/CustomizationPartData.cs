/*
 * Serializable pair of mesh and color LazyConfig references with value equality. Two values are
 * equal when both references compare equal through LazyConfig's operators.
 */
using System;
using Oblelin.Engine;

namespace Oblelin.Game.CharacterCustomization
{
    
    [Serializable]
    public struct CustomizationPartData
    {
        public LazyConfig MeshConfig;
        public LazyConfig ColorConfig;

        public override bool Equals(object obj)
        {
            if (obj is CustomizationPartData other)
            {
                return MeshConfig == other.MeshConfig && ColorConfig == other.ColorConfig;
            }
            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A multiply-and-add hash; unchecked lets the product wrap instead of throwing in
                // a checked context.
                return (MeshConfig.GetHashCode() * -1521134295) + ColorConfig.GetHashCode();
            }
            
        }

        public static bool operator ==(CustomizationPartData first, CustomizationPartData second)
        {
            return first.MeshConfig == second.MeshConfig && first.ColorConfig == second.ColorConfig;
        }

        public static bool operator !=(CustomizationPartData first, CustomizationPartData second)
        {
            // Mirrors == by using LazyConfig's != on each field.
            return first.MeshConfig != second.MeshConfig || first.ColorConfig != second.ColorConfig;
        }
    }
}
