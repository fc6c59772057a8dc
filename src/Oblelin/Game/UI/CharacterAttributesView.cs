/*
 * Lists every CharacterAttribute for a character entity, creating one CharacterAttributeView per
 * enum value and filling each with the value read from the entity's attributes component.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class CharacterAttributesView : DataListView<Entity, CharacterAttribute, CharacterAttributeView>
    {
        protected override bool AlwaysRefreshSetup => true;
        protected override IEnumerable<CharacterAttribute> ExtractData(Entity source)
        {
            // The list ignores the entity and always yields all enum values; the entity only
            // supplies the values in Setup.
            return EnumTraits<CharacterAttribute>.Values;
        }

        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data) && ECS.Has<CharacterAttributesComponent>(data);
        }

        protected override void Setup(CharacterAttributeView view, CharacterAttribute attribute)
        {
            CharacterAttributeView.Parameters parameters = new()
            {
                Attribute = attribute, 
                Value = ECS.Get<CharacterAttributesComponent>(Data).Get(attribute)
            };
            view.Setup(parameters);
        }
    }
}
