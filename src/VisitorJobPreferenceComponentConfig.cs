/*
 * Copies its configured job preference IDs into a VisitorJobPreferenceElementData buffer on an
 * entity, in array order.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

public struct VisitorJobPreferenceComponentConfig : IEntityComponentConfig
{
    [DatabaseId(ObjectType = typeof(JobSlotConfig))]
    public ConfigId[] m_jobPreference;

    public void AddComponentData(EntityManager entityManager, Entity entity)
    {
        // AddBuffer creates the buffer, and the loop below fills it; an empty array leaves an
        // empty buffer.
        var jobPreferenceElementData = entityManager.AddBuffer<VisitorJobPreferenceElementData>(entity);
        
        // Pop Type Job Preference
        for (int i = 0; i < m_jobPreference.Length; i++)
        {
            jobPreferenceElementData.Add(new VisitorJobPreferenceElementData() {Value = m_jobPreference[i]});
        }
    }
}
