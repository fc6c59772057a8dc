/*
 * Colors a build preview's outline by whether it can be placed. Init stores the preview entity and
 * shows the outline, then Update checks every frame for CantBuildComponent and picks the invalid
 * or valid color.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.General.Building;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

public class BuildingPreviewOutlineLogic : OutlineLogic, IEntityRefHandler
{
    private Entity m_entity;
    [SerializeField] private Color m_validColor;
    [SerializeField] private Color m_invalidColor;

    public void Init(EntityManager entityManager, Entity entity)
    {
        this.m_entity = entity;
        base.EnableOutline();
    }

    private void Update()
    {
        if (ECS.Has<CantBuildComponent>(m_entity))
        {
            base.SetColor(m_invalidColor);
        }
        else
        {
            base.SetColor(m_validColor);
        }
    }
}
