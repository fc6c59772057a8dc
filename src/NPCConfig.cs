/*
 * Config asset for plain NPCs: the base config initializes the entity, then an NPC tag is added,
 * and the constructor supplies level, gender, salary and recruitment-fee data.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Unity.Entities;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/NPC")]
public class NPCConfig : BaseNPCConfig
{
    public override void InitializeEntity(Entity entity)
    {
        // The base step runs first so the tag goes onto an already initialized entity.
        base.InitializeEntity(entity);

        EntityManager.AddComponent<NPCTagComponent>(entity);
    }

    public NPCConfig()
    {
        m_configComponentDatas = new List<IConfigComponentData>()
        {
            new LevelComponent(),
            new GenderComponent(),
            new SalaryComponent(),
            new VisitorRecruitmentFeeComponent(),
        };
    }
}
