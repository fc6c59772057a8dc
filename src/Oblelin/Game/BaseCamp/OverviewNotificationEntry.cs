/*
 * Defines a base-overview notification as a level plus a localization parameter pack, both set
 * only in the constructor. A readonly pack pairs such an entry with a context object of any type.
 */
using Oblelin.Game.Localization;
using Oblelin.Game.UI.BaseCamp;

namespace Oblelin.Game.BaseCamp
{
    public class OverviewNotificationEntry
    {
        public BaseOverviewNotificationLevel NotificationLevel { get; private set; }
        public LocalizationStringParmPack InfoTextPack { get; private set; }

        public OverviewNotificationEntry(BaseOverviewNotificationLevel level, LocalizationStringParmPack locPack)
        {
            NotificationLevel = level;
            InfoTextPack = locPack;
        }
    }

    public readonly struct OverviewNotificationEntryPack
    {
        public readonly OverviewNotificationEntry Entry;
        /// <summary>
        /// Context is typed as object, so receivers must cast it to whatever the dispatcher passed.
        /// </summary>
        public readonly object Context;

        public OverviewNotificationEntryPack(OverviewNotificationEntry entry, object context)
        {
            Entry = entry;
            Context = context;
        }
    }
}
