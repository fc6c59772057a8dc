/*
 * Fills name and description text targets from the general info of the building config attached to
 * the bound entity.
 */
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using UnityEngine;
using UnityEngine.Serialization;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class BuildingGeneralInfoView : EntityViewUI
    {
        [SerializeField]
        private TextTarget m_name;
        
        [SerializeField]
        private TextTarget m_description;
        
        protected override bool IsValid(Entity data)
        {
            // Refresh reads BuildingConfig without checking for it, so entities lacking that
            // config are rejected here.
            return base.IsValid(data) && ECS.HasConfig<BuildingConfig>(data);
        }
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            GeneralInfo info = ECS.GetConfig<BuildingConfig>(Data).GeneralInfo;
            m_name.Set(info.Name);
            m_description.Set(info.Description);
        }
    }
}
