/*
 * A single config asset, read through the Instance of SingletonScriptableObject, that holds the
 * quest marker prefab instantiated for resource and building console markers. It also holds a
 * marker scale, two arrow indicator prefabs (one for side quests) and a Wwise event.
 */
using AK.Wwise;
using Oblelin.Engine;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Config/Quests/Quest System Configuration")]
public class QuestSystemConfiguration : SingletonScriptableObject<QuestSystemConfiguration>
{
    [SerializeField]
    private GameObject m_questMarkerPrefab;

    /// <summary>
    /// Inspector default only; a value serialized on the asset replaces it.
    /// </summary>
    [SerializeField] 
    private float m_questMarkerScale = 1.75f;

    [SerializeField]
    private GameObject m_arrowIndicatorPrefab;

    [SerializeField]
    private GameObject m_arrowIndicatorSideQuestPrefab;

    [SerializeField] 
    private AK.Wwise.Event m_goToPosReachSfx;

    public GameObject QuestMarkerPrefab => m_questMarkerPrefab;
    public float QuestMarkerScale => m_questMarkerScale;
    public GameObject ArrowIndicatorPrefab => m_arrowIndicatorPrefab;
    public GameObject ArrowIndicatorSideQuestPrefab => m_arrowIndicatorSideQuestPrefab;
    public AK.Wwise.Event GoToPosReachSfx => m_goToPosReachSfx;
}
