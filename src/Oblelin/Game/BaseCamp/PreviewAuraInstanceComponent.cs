/*
 * Managed system-state component that holds a GameObject reference for a preview aura entity.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class PreviewAuraInstanceComponent : ISystemStateComponentData
    {
        public GameObject Instance;
    }
}
