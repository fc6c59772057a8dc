/*
 * Asks for a player stats refresh when research carrying a stamina modifier is completed. It does
 * this by dispatching FORCE_UPDATE_STATS on the player entity's event context for each matching
 * entity whose ResearchDoneComponent changed.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Oblelin.Game.Research.UnlockRequirement;
using Unity.Entities;

namespace Oblelin.Game.Character
{
    public partial class PlayerStaminaModifierSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            Entities
                .WithAll<ResearchComponent, ResearchDoneComponent, PlayerStaminaModifierComponent>()
                .WithChangeFilter<ResearchDoneComponent>()
                .WithoutBurst()
                .WithStructuralChanges()
                .ForEach((Entity entity) =>
                {
                    EventBus.WithContext(Singleton<GameData>.Instance.PlayerEntity).Dispatch(CharacterEvents.FORCE_UPDATE_STATS);
                }).Run();
        }
    }
}
