/*
 * Gives an entity a proficiency buffer holding one element per serialized proficiency, in the same
 * order as the array.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

public class ProficiencyEntityComponentConfig : IEntityComponentConfig
{
    [SerializeField]
    private ProficiencyType[] m_proficiencies;
    
    public void AddComponentData(EntityManager entityManager, Entity entity)
    {
        // The buffer is added even when the array is empty, leaving the entity with an empty
        // buffer.
        var bufferElements = entityManager.AddBuffer<VisitorProficiencyElementData>(entity);
        for (int i = 0; i < m_proficiencies.Length; ++i)
        {
            bufferElements.Add(new VisitorProficiencyElementData()
            {
                Value = m_proficiencies[i]
            });
        }
    }
}
