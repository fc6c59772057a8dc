/*
 * Passes an entity's level data object to its child views. Each refresh reads the BaseLevelData
 * and adds the children's setup to the animation process. Entities without that object fail
 * validation.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Character.Scripts.Level;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class EntityLevelDataDispatcher : EntityViewUI
    {
        protected override bool IsValid(Entity data) => base.IsValid(data) && ECS.HasObject<BaseLevelData>(data);

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            BaseLevelData levelData = ECS.GetObject<BaseLevelData>(Data);

            process.Add(this.ISetupChildren(levelData, instant));
        }
    }
}
