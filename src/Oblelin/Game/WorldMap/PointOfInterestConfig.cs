/*
 * Abstract database asset shared by every kind of point of interest. It holds the localized texts,
 * type, overview image, owning continent and zone, map position, generation weight, lifetime and
 * static flag. Subclasses such as ScenePoI add data of their own. ContinentData.AddPOI uses Zone
 * to route a POI into the right ZoneData, and ZoneConfig.OnValidate reports static POIs placed in
 * generation pools.
 */
using Oblelin.Engine.Database;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.WorldMap
{
    public abstract class PointOfInterestConfig : DatabaseObject
    {
        //=========================================
        // Inspector members

        [SerializeField] private LocalizedString m_name;
        [SerializeField] private LocalizedString m_description;
        [SerializeField] private PointOfInterestType m_type;
        [SerializeField] private Sprite m_overviewImage;

        [SerializeField] private ContinentConfig m_continentConfig;
        [SerializeField] private ZoneConfig m_zoneConfig;
        [SerializeField] private Vector2 m_position;

        [SerializeField] private int m_generationWeight;
        [SerializeField] private int m_lifetime;
        [SerializeField] private bool m_isStatic;

        //=========================================
        // Public members

        public string Name => m_name.ToString();
        /// <summary>
        /// Name returns the resolved string through ToString, while LocalizedName hands back the
        /// LocalizedString itself.
        /// </summary>
        public LocalizedString LocalizedName => m_name;
        public LocalizedString Description => m_description;
        public PointOfInterestType Type => m_type;
        public Sprite OverviewImage => m_overviewImage;
        public Vector2 Position => m_position;
        public int GenerationWeight => m_generationWeight;

        public bool IsStatic => m_isStatic;
        public int Lifetime => m_lifetime;
        public ContinentConfig Continent => m_continentConfig;
        public ZoneConfig Zone => m_zoneConfig;
    }
}
