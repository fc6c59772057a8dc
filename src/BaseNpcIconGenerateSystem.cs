/*
 * Gives each entity passed to HandleOnCreated an icon component. It uses the icon from the
 * entity's BaseNPCConfig when it has one, and otherwise the default icon from the visitor
 * generator config.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Unity.Entities;

public partial class BaseNpcIconGenerateSystem : MainThreadSystemBase
{
    private void HandleOnCreated(Entity entity)
    {
        if (EntityManager.HasConfig<BaseNPCConfig>(entity))
        {
            EntityManager.AddComponentData(entity, new BaseNpcIconComponent
            {
                Icon = EntityManager.GetConfig<BaseNPCConfig>(entity).Icon
            });
            // Returning here keeps the default icon from being added a second time on top of the
            // config's icon.
            return;
        }

        EntityManager.AddComponentData(entity, new BaseNpcIconComponent
        {
            Icon = SingletonScriptableObject<VisitorGeneratorConfig>.Instance.DefaultIcon
        });
    }
}
