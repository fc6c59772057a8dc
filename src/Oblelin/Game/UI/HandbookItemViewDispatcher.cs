/*
 * Defines the handbook entry payload, a type tag plus an untyped config object that the handbook
 * views pattern-match on, and a dispatcher typed to it.
 */
using UnityEngine;

namespace Oblelin.Game.UI
{
    public struct HandbookItemData
    {
        public HandbookTypeEnum TypeEnum;
        public object ItemData;

        public HandbookItemData(HandbookTypeEnum typeEnum, object data)
        {
            TypeEnum = typeEnum;
            ItemData = data;
        }
    }

    public class HandbookItemViewDispatcher : Engine.UI.ViewDispatcher<HandbookItemData>
    {

    }
}
