/*
 * Event bus events that carry a resource config and an amount. ResourceSystem adds or subtracts
 * the amount on the matching resource entity.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.Resources
{
    public class ResourceEvents
    {
        /// <summary>
        /// 资源增加事件
        /// </summary>
        public static readonly EventBusEvent<(ResourceConfig, int)> ADD = new EventBusEvent<(ResourceConfig, int)>();

        /// <summary>
        /// 资源减少事件
        /// </summary>
        public static readonly EventBusEvent<(ResourceConfig, int)> REMOVE = new EventBusEvent<(ResourceConfig, int)>();
    }
}
