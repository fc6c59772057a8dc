/*
 * Bundles the callback receivers, creator collection and override collection used during
 * serialization.
 */
using System.Collections.Generic;

namespace Oblelin.Game.SaveLoad
{
    internal struct DataContext
    {
        public List<ISavableCallbackReceiver> Receivers;

        public CreatorCollection Creators;
        public OverrideCollection Overrides;
    }
}
