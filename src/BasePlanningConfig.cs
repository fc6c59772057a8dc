/*
 * Project asset, made from the Create menu entry below, that holds the materials, meshes, prefabs,
 * colors and Wwise sound events used by base planning. It is reached through
 * SingletonScriptableObject<BasePlanningConfig>.Instance. Fields are serialized so they can be set
 * in the inspector, and each one is exposed through a read-only property. The base planning state
 * reads ConstructionSitePrefab from it when it turns a preview into a construction site.
 */
using Oblelin.Engine;
using Oblelin.Game.Building;
using UnityEngine;
using AK.Wwise;
using Oblelin.Game.BaseCamp;
using Event = AK.Wwise.Event;

/// <summary>
/// Adds the asset under Oblelin/BasePlanning in the Create menu.
/// </summary>
[CreateAssetMenu(menuName = "Oblelin/BasePlanning/BasePlanning Config")]
public class BasePlanningConfig : SingletonScriptableObject<BasePlanningConfig>
{
    [SerializeField] private Material m_buildingPreviewMat;
    [SerializeField] private Material m_buildingSelectedMat;
    [SerializeField] private Material m_positiveHappinessAuraMaterial;
    [SerializeField] private Material m_negativeHappinessAuraMaterial;
    /// <summary>
    /// The base state instantiates this at the preview clone's position with identity rotation,
    /// then calls Setup with the clone, the target entity and the occupied tiles.
    /// </summary>
    [SerializeField] private Oblelin.Game.Building.ConstructionSite m_constructionSitePrefab;
    [SerializeField] private Shader m_decalShader;
    [SerializeField] private Material m_constructionMaterial;
    [SerializeField, Tooltip("Material is used in base planning for preview building before it's placed")] private Material m_hologramMaterial;
    [SerializeField] private Material m_blockedMaterial;
    [SerializeField] private Material m_entryTileMaterial;
    /// <summary>
    /// Stored in 2D for the inspector, with Vector2.down as the default; the
    /// EntryTileTextureRotation property converts it to a Vector3.
    /// </summary>
    [SerializeField] private Vector2 m_entryTileTextureRotation = Vector2.down;
    [SerializeField] private Mesh m_foundationMesh;
    [SerializeField] private Material m_redHologramMaterial;

    [SerializeField] private AK.Wwise.Event m_clickToPutFoundationSound;
    [SerializeField] private AK.Wwise.Event m_denyBuildFoundationSound;
    [SerializeField] private AK.Wwise.Event m_constructionFoundationSound;
    [SerializeField] private AK.Wwise.Event m_deconstructionFoundationSound;
    [SerializeField] private AK.Wwise.Event m_deconstructionSound;

    /// <summary>
    /// These have no access modifier, so they are private just like the fields above.
    /// </summary>
    [SerializeField] AK.Wwise.Event m_buildingMoveSound;
    [SerializeField] AK.Wwise.Event m_buildingRotateSound;
    [SerializeField] AK.Wwise.Event m_buildingPlaceSound;
    [SerializeField] AK.Wwise.Event m_buildingErrorSound;
    [SerializeField] AK.Wwise.Event m_buildingPrintingSoundStart;
    [SerializeField] AK.Wwise.Event m_buildingPrintingSoundEnd;
    [SerializeField] AK.Wwise.Event m_buildingPrintingSoundCancel;

    [SerializeField, Tooltip("Prefab of the object that shows the grid in the build mode")] private GridPreviewLogic m_gridPreview;

    [SerializeField, Tooltip("Material that does fade in/fade out animator for the foundation")] private Material m_foundationConstructionMat;

    [SerializeField] private PeaScanControl m_peaScanVFX;

    [SerializeField, Tooltip("Prefab of the arrow that goes from building with aura to building that gets the aura bonus")] private AuraArrowLogic m_auraArrowPrefab;
    [SerializeField, Tooltip("Color of the building outline when it gives positive bonus from an aura")] private Color m_positiveOutlineColor;
    [SerializeField, Tooltip("Color of the building outline when it gives negative bonus from an aura")] private Color m_negativeOutlineColor;
    /// <summary>
    /// These two are public fields, so code can read them directly as well as through
    /// PositiveAuraVFX and NegativeAuraVFX.
    /// </summary>
    [SerializeField, Tooltip("Prefab for the aura that gives positive bonus")] public GameObject m_positiveAuraVFX;
    [SerializeField, Tooltip("Prefab for the aura that gives negative bonus")] public GameObject m_negativeAuraVFX;

    [SerializeField, Tooltip("Color of the building outline when it's hovered over")] private Color m_hoveredBuildingOutlineColor;
    [SerializeField, Tooltip("Color of the building outline when it's hovered over in deconstruction mode")] private Color m_deconstructionOutlineColor;
    [SerializeField, Tooltip("Color of the foundation outline when it's hovered over")] private Color m_foundationOutlineColor;

    [SerializeField, Tooltip("material of foundation tiles when it's not possible to put the building but the tile position is fine")] private Material m_blockedDefaultTile;
    [SerializeField, Tooltip("material of foundation tile when it's not possible to put the building but the entry tile position is fine")] private Material m_blockedEntryTile;

    public Material BuildingPreviewMat => m_buildingPreviewMat;
    public Material BuildingSelectedMat => m_buildingSelectedMat;
    public Material PositiveHappinessAuraMaterial => m_positiveHappinessAuraMaterial;
    public Material NegativeHappinessAuraMaterial => m_negativeHappinessAuraMaterial;
    public ConstructionSite ConstructionSitePrefab => m_constructionSitePrefab;
    public Shader BuildingDecalShader => m_decalShader;
    public Material ConstructionMaterial => m_constructionMaterial;
    public Material HologramMaterial => m_hologramMaterial;

    public Material BlockedMaterial => m_blockedMaterial;
    public Material EntryTileMaterial => m_entryTileMaterial;
    /// <summary>
    /// The conversion runs again on every read; nothing is cached.
    /// </summary>
    public Vector3 EntryTileTextureRotation => m_entryTileTextureRotation.ToVector3XZ();
    public Mesh FoundationMesh => m_foundationMesh;
    public Material RedHologramMaterial => m_redHologramMaterial;

    /// <summary>
    /// Event here refers to AK.Wwise.Event through the alias, not UnityEngine.Event.
    /// </summary>
    public Event ClickToPutFoundationSound => m_clickToPutFoundationSound;
    public Event DenyBuildFoundationSound => m_denyBuildFoundationSound;
    public Event ConstructionFoundationSound => m_constructionFoundationSound;
    public Event DeconstructionFoundationSound => m_deconstructionFoundationSound;
    public Event DeconstructionSound => m_deconstructionSound;

    public Event BuildingMoveSound => m_buildingMoveSound;
    public Event BuildingRotateSound => m_buildingRotateSound;
    public Event BuildingPlaceSound => m_buildingPlaceSound;
    public Event BuildingErrorSound => m_buildingErrorSound;
    public Event BuildingPrintingSoundStart => m_buildingPrintingSoundStart;
    public Event BuildingPrintingSoundEnd => m_buildingPrintingSoundEnd;
    public Event BuildingPrintingSoundCancel => m_buildingPrintingSoundCancel;

    /// <summary>
    /// The prefab that shows the build-mode grid.
    /// </summary>
    public GridPreviewLogic GridPreview => m_gridPreview;
    public Material FoundationConstructionMat => m_foundationConstructionMat;
    public PeaScanControl PeaScanVFX => m_peaScanVFX;

    public AuraArrowLogic AuraArrowPrefab => m_auraArrowPrefab;
    public Color PositiveOutlineColor => m_positiveOutlineColor;
    public Color NegativeOutlineColor => m_negativeOutlineColor;
    public GameObject PositiveAuraVFX => m_positiveAuraVFX;
    public GameObject NegativeAuraVFX => m_negativeAuraVFX;

    public Color HoveredBuildingOutlineColor => m_hoveredBuildingOutlineColor;
    public Color DeconstructionOutlineColor => m_deconstructionOutlineColor;
    public Color FoundationOutlineColor => m_foundationOutlineColor;

    public Material BlockedDefaultTile => m_blockedDefaultTile;
    public Material BlockedEntryTile => m_blockedEntryTile;
}
