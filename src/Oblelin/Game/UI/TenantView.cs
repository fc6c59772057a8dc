/*
 * Passes the tenant entity stored in a room's TenantComponent on to an entity view dispatcher.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using System.Threading;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class TenantView : EntityViewUI
    {
        [SerializeField] private EntityViewDispatcher m_dispatcher = null;

        protected override bool IsValid(Entity data)
        {
            // Entities without TenantComponent fail validation, so Refresh can read it without a
            // check.
            return base.IsValid(data) && data.Has<TenantComponent>();
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_dispatcher.Setup(Data.Get<TenantComponent>().Tenant, process, instant, cancellationToken);
        }
    }
}
