/*
 * A view dispatcher for equipment tooltip data, with no members of its own.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EquipmentComparisonViewDispatcher : ViewDispatcher<EquipmentTooltipUIData>
    {
    }
}
