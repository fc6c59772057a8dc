/*
 * ECS system derived from SystemBase whose OnUpdate does no work.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Building
{
    public partial class RequireFoundationSystem : SystemBase
    {
        protected override void OnUpdate()
        {
        }
    }
}
