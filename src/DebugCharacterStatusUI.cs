/*
 * Keeps a debug label on a character. Each LateUpdate first moves the label to Target's screen
 * point through the main camera. It then rewrites the text from the entity given to Setup: the
 * entity's name, plus one line for each need component the entity has.
 */
using System.Text;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Visitor.Needs;
using TMPro;
using Unity.Entities;
using UnityEngine;

/// <summary>
/// Debug panel that follows a character on screen and lists its name and open needs.
/// </summary>
public class DebugCharacterStatusUI : MonoBehaviour
{
    [SerializeField] private TMP_Text m_statusText;

    private Entity m_entity;
    private readonly StringBuilder m_builder = new StringBuilder();

    public Transform Target { get; set; }

    public void Setup(Entity entity)
    {
        m_entity = entity;
    }

    private void LateUpdate()
    {
        Camera camera = Camera.main;
        if (Target != null && camera != null)
        {
            transform.position = camera.WorldToScreenPoint(Target.position);
        }

        // Positioning has already run, so with no text field or a gone entity the label still
        // follows Target but keeps its last text.
        if (m_statusText == null || !ECS.Exists(m_entity))
        {
            return;
        }

        // The builder is reused every frame, so it must be emptied before appending.
        m_builder.Clear();
        if (ECS.HasObject<EntityNameComponent>(m_entity))
        {
            m_builder.AppendLine(ECS.GetObject<EntityNameComponent>(m_entity).Name);
        }
        if (ECS.Has<FoodNeedComponent>(m_entity)) m_builder.AppendLine("Hungry");
        if (ECS.Has<HousingNeedComponent>(m_entity)) m_builder.AppendLine("Homeless");
        if (ECS.Has<JobNeedComponent>(m_entity)) m_builder.AppendLine("Unemployed");
        m_statusText.text = m_builder.ToString();
    }
}
