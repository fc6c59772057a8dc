/*
 * A view dispatcher for equipment item configs, with no members of its own.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EquipmentViewDispatcher : ViewDispatcher<EquipmentItemConfig>
    {
    }
}
