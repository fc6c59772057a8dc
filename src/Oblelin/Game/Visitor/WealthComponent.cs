/*
 * Config component holding an int wealth value.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    public struct WealthComponent : IConfigComponentData
    {
        public int Value;
    }
}
