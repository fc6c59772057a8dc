/*
 * Event dispatched with the entry's handbook type each time a new handbook entry is unlocked.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.UI;

namespace Oblelin.Game.Handbook
{
    public class HandbookEvents
    {
        public static readonly EventBusEvent<HandbookTypeEnum> ON_HANDBOOK_ENTRY_UNLOCKED = new EventBusEvent<HandbookTypeEnum>();
    }
}
