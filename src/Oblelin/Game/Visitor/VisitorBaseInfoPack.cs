/*
 * Readonly pair of visitor info and entity; its fields can be set only during construction.
 */
using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    public readonly struct VisitorBaseInfoPack
    {
        public readonly GeneralInfo VisitorGeneralInfo;
        public readonly Entity VisitorEntity;
    }
}
