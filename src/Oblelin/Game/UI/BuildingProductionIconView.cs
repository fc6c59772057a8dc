/*
 * Sets an image sprite to the production icon that the global UI config picks for the bound
 * building entity, on every refresh.
 */
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine;
using UnityEngine.UI;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class BuildingProductionIconView : EntityViewUI
    {
        [SerializeField]
        private Image m_icon;
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_icon.sprite = GlobalUIConfig.Instance.GetProductionIcon(Data);
        }
    }
}
