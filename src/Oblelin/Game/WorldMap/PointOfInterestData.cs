/*
 * Runtime state of one placed point of interest: config, position, id, remaining lifetime in turns
 * and display flags. New points come from Create with an id from a global counter, and saved
 * points are restored through the save-data constructor. Setup starts the lifetime, OnNewTurn
 * counts it down, and Save writes the state back out.
 */
namespace Oblelin.Game.WorldMap
{
    using Oblelin.Engine;
    using Oblelin.Engine.GeneralECS.Common;
    using global::Game.Combat.Missions;
    using Game.Item;
    using Game.Loot;
    using Game.Phase;
    using UnityEngine;

    public class PointOfInterestData
    {
        #region Const

        private const int COUNTER_START_VALUE = 255;
        #endregion

        #region Static Members

        /// <summary>
        /// Shared by all points; Create takes the current value as the id and then increments it.
        /// </summary>
        private static int m_counter = COUNTER_START_VALUE;

        #endregion

        /// <summary>
        /// The day the lifetime started, or -1 for points with no lifetime, which keeps IsExpired
        /// and ExpireNextDay false.
        /// </summary>
        private int m_createdTurn;

        #region Constructors

        /// <summary>
        /// Resource-collect rewards are rolled once here and then stored, so saving and loading
        /// keeps the same rewards.
        /// </summary>
        private PointOfInterestData(int id, PointOfInterestConfig config)
        {
            Config = config;
            Position = config.Position;
            Id = id;

            if (config is ResourceCollectPOIConfig resourceCollectPOIConfig)
            {
                var rewards = LootHelper.CalculateRewards(resourceCollectPOIConfig.LootConfig);
                MissionData = new ResourceCollectData(rewards);
            }
        }

        /// <summary>
        /// Restores a saved point without calling Setup, so the saved turn and lifetime carry over.
        /// </summary>
        public PointOfInterestData(PointOfInterestSaveData saveData)
        {
            Id = saveData.Id;
            Position = saveData.Position;
            Config = SingletonScriptableObject<Engine.Database.ObjectDatabase>.Instance.GetObject<PointOfInterestConfig>(saveData.ConfigId);
            Lifetime = saveData.Lifetime;
            m_createdTurn = saveData.CreatedTurn;
            WasHovered = saveData.WasHovered;
            WasShown = saveData.WasShown;
            IsVisited = saveData.IsVisited;
            MissionData = saveData.MissionData;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Global counter will be
        /// auto incremented.
        /// </summary>
        public static int Counter
        {
            get => m_counter;
            // Setting 0 resets the counter to the start value; any other value, such as a restored
            // counter, is used as given.
            set => m_counter = value == 0 ? COUNTER_START_VALUE : value;
        }

        public int Id { get; }

        public Vector2 Position { get; set; }

        public PointOfInterestConfig Config { get; }

        public bool WasHovered { get; set; }

        public bool WasShown { get; set; }

        /// <summary>
        /// Until Setup runs on a newly created point, the created turn and Lifetime are both 0, so
        /// the point reads as expired.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                if (m_createdTurn < 0)
                {
                    return false;
                }

                return Lifetime == 0;
            }
        }

        public bool ExpireNextDay
        {
            get
            {
                if (m_createdTurn < 0)
                {
                    return false;
                }

                return Lifetime == 1;
            }
        }

        public int Lifetime { get; private set; }

        public bool IsVisited { get; set; }

        public IMissionData MissionData { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the current day from the ECS DaySystem, so that system must exist when a point
        /// with a lifetime is set up.
        /// </summary>
        public void Setup()
        {
            if (!Config.IsStatic && Config.Lifetime > 0)
            {
                m_createdTurn = ECS.GetExistingSystem<DaySystem>().CurrentDay;
                Lifetime = Config.Lifetime;
            }
            else
            {
                m_createdTurn = -1;
            }
        }

        /// <summary>
        /// Stops at 0: a Lifetime of 2 becomes 1, which sets ExpireNextDay, then 0, which sets
        /// IsExpired, and then stays 0.
        /// </summary>
        public void OnNewTurn()
        {
            if (Lifetime > 0)
            {
                Lifetime--;
            }
        }

        public override string ToString()
        {
            return $"lifetime: {Lifetime} config: '{Config.name}'";
        }

        public static PointOfInterestData Create(PointOfInterestConfig config)
        {
            // Post-increment: the first id is 255 and the counter then becomes 256.
            return new PointOfInterestData(m_counter++, config);
        }

        /// <summary>
        /// The created turn is saved too, so the -1 marker for points without a lifetime survives a
        /// reload.
        /// </summary>
        public PointOfInterestSaveData Save()
        {
            return new PointOfInterestSaveData
            {
                Id = Id,
                ConfigId = Config.Id,
                Position = Position,
                Lifetime = Lifetime,
                CreatedTurn = m_createdTurn,
                MissionData = MissionData,
                WasHovered = WasHovered,
                WasShown = WasShown,
                IsVisited = IsVisited,
            };
        }

        #endregion
    }
}
