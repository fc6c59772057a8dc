/*
 * Widget that records the entity passed through its ISetupable Setup as its target.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Character.UI
{
    public class SkillTreeAttributeBuffDetail : UIWidget, ISetupable<Entity>
    {
        private Entity m_target;

        public void Setup(Entity entity)
        {
            m_target = entity;
        }
    }
}
