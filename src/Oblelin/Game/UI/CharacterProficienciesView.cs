/*
 * Lists each proficiency stored in an entity's visitor proficiency buffer, creating one
 * DataReceiver per entry and passing that entry to it.
 */
using Oblelin.Engine.UI;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Unity.Entities;
using System.Collections.Generic;

namespace Oblelin.Game.UI
{
    public class CharacterProficienciesView : DataListView<Entity, ProficiencyType, DataReceiver<ProficiencyType>>
    {
        protected override bool AlwaysRefreshSetup => true;

        protected override IEnumerable<ProficiencyType> ExtractData(Entity source)
        {
            // Reinterpret views the buffer's elements as ProficiencyType without copying them, so
            // each element must be the same size as ProficiencyType. AsNativeArray then exposes
            // the elements as an enumerable sequence.
            return ECS.GetDynamicBuffer<VisitorProficiencyElementData>(source)
                .Reinterpret<ProficiencyType>().AsNativeArray();
        }

        protected override bool IsValid(Entity data) => base.IsValid(data) && ECS.HasDynamicBuffer<VisitorProficiencyElementData>(data);
        protected override void Setup(DataReceiver<ProficiencyType> view, ProficiencyType proficiency)
        {
            view.Setup(proficiency);
        }
    }
}
