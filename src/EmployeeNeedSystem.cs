/*
 * System that updates only when a NextDayComponent singleton exists. It holds constants for the
 * employee need quantity and for the item and talk need probability thresholds.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Item;
using Oblelin.Game.Phase;
using Unity.Entities;
using UnityEngine;

public class EmployeeNeedSystem : MainThreadSystemBase
{
    private const int EMPLOYEE_NEED_QUANTITY = 1;
    private const float ITEM_NEED_POSSBILITY_THRESHOLD = 0.66f;
    private const float TALK_NEED_POSSBILITY_THRESHOLD = 0.33f;

    protected override void OnCreate()
    {
        base.OnCreate();
        RequireSingletonForUpdate<NextDayComponent>();
    }
}
