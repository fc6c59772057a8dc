/*
 * Places randomly chosen point-of-interest configs from one pool into a zone's free position
 * slots. Run rolls a target count and subtracts the existing points that count toward this pool.
 * It then collects free positions whose masks fit the pool and the allowed types. For each missing
 * point it picks a random position, filters the pool against that position, draws a config by
 * weight, and creates the point. The caller's existing-points list, slot array and weight
 * dictionary are changed in place. The per-position fields must be filled in this order: position,
 * compatible configs, weights, selection, recalculation.
 */
namespace Oblelin.Game.WorldMap
{
    using System.Collections.Generic;
    using Oblelin.Engine;
    using Oblelin.Engine.Database;
    using Oblelin.Engine.Events;
    using Oblelin.Game.Combat.Missions;
    using global::Game.Combat.Missions;
    using UnityEngine;
    using UnityEngine.Rendering;
    using Random = UnityEngine.Random;

    internal struct GeneratePoIContext
    {
        #region Readonly

        private readonly PoIPoolConfig m_data;
        private readonly ZoneConfig m_zoneConfig;
        /// <summary>
        /// Caller-owned list; each created point is appended, so later code that reads it sees the
        /// new points.
        /// </summary>
        private readonly List<PointOfInterestData> m_existingPOIs;
        /// <summary>
        /// Configs already on the map, built from the list and extended on each creation, so a
        /// config is never placed twice through this context.
        /// </summary>
        private readonly HashSet<PointOfInterestConfig> m_existingPOISet;
        /// <summary>
        /// Indexed in step with the zone's AvailablePositions; a slot whose POI is non-null counts
        /// as taken.
        /// </summary>
        private readonly PointOfInterestSlotData[] m_positionSlots;
        /// <summary>
        /// Weights carried between draws, keyed by config id; RecalculateWeights overwrites them
        /// after every pick.
        /// </summary>
        private readonly Dictionary<ConfigId, int> m_lastGenerationWeights;
        private readonly PointOfInterestTypeMask m_lockedPointOfInterestTypes;
        private readonly MissionTypeMask m_lockedMissionTypes;
        private readonly int m_poiPoolIndex;
    #endregion

        /// <summary>
        /// Working state for the position currently being filled; it is reset before each draw
        /// inside Run.
        /// </summary>
        private AvailablePoIPosition m_position;
        private List<PointOfInterestConfig>? m_compatiblePoIConfigs;
        private List<int>? m_weights;
        private int m_totalWeight;
        private PointOfInterestConfig? m_selectedPoI;
        private PointOfInterestTypeMask m_allowedPointOfInterestTypes;
        private MissionTypeMask m_allowedMissionTypeMask;

        #region Public Methods

        public GeneratePoIContext(
            ZoneConfig zoneConfig,
            List<PointOfInterestData> existingPOIs,
            PointOfInterestSlotData[] slots,
            Dictionary<ConfigId, int> weights,
            PoIPoolConfig data,
            int poiGeneratorIndex,
            PointOfInterestTypeMask lockedPoiTypes,
            MissionTypeMask lockedMissionTypes)
        {
            m_zoneConfig = zoneConfig;
            m_existingPOIs = existingPOIs;
            m_positionSlots = slots;
            m_lastGenerationWeights = weights;
            m_data = data;
            m_lockedPointOfInterestTypes = lockedPoiTypes;
            m_lockedMissionTypes = lockedMissionTypes;
            m_poiPoolIndex = poiGeneratorIndex;

            m_existingPOISet = new HashSet<PointOfInterestConfig>();
            for (int i = 0; i < m_existingPOIs.Count; i++)
            {
                m_existingPOISet.Add(m_existingPOIs[i].Config);
            }

            m_position = default(AvailablePoIPosition);
            m_compatiblePoIConfigs = null;
            m_weights = null;
            m_totalWeight = 0;
            m_selectedPoI = null;
            // Full masks mean no extra narrowing unless SelectiveRun replaces them.
            m_allowedPointOfInterestTypes = FlagEnumTraits<PointOfInterestTypeMask>.FullMask;
            m_allowedMissionTypeMask = FlagEnumTraits<MissionTypeMask>.FullMask;
        }

        /// <summary>
        /// The narrowed masks stay in the struct, so a later Run on the same value keeps filtering
        /// by them.
        /// </summary>
        public void SelectiveRun(PointOfInterestTypeMask onlyPoiType, MissionTypeMask onlyMissionType)
        {
            m_allowedPointOfInterestTypes = onlyPoiType;
            m_allowedMissionTypeMask = onlyMissionType;
            Run(false);
        }

        /// <summary>
        /// Returns false when nothing fits and force is off. With force on, it falls back to every
        /// config in the pool, ignoring all filters, and fails only if the pool itself is empty.
        /// </summary>
        private bool TryGetCompatiblePoIConfigs(bool force)
        {
            GetCompatiblePoIConfigsImpl();

            if (m_compatiblePoIConfigs!.Count == 0)
            {
                if (force)
                {
                    Debug.LogError(
                        $"[POI_GENERATION] ({m_zoneConfig.name}):{m_poiPoolIndex} " +
                        $"Not enough POI cofigs from pool that are compatible with the selected position");
                    m_compatiblePoIConfigs.AddRange(m_data.Pool);

                    if (m_compatiblePoIConfigs.Count == 0)
                    {
                        Debug.LogError($"[POI_GENERATION] ({m_zoneConfig.name}):{m_poiPoolIndex} Zone does not have poi pool");
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A single candidate is taken without rolling, so its weight does not matter.
        /// </summary>
        private void SelectPoIFromPool()
        {
            if (m_compatiblePoIConfigs!.Count == 1)
            {
                m_selectedPoI = m_compatiblePoIConfigs[0];
            }
            else
            {
                // The integer Random.Range excludes its upper bound, so the roll lies in [0,
                // m_totalWeight). For example, weights 3, 0 and 5 give a total of 8; a roll of 3
                // yields running sums 3, 3, 8 and selects the third config.
                int weightValue = Random.Range(0, m_totalWeight);

                // This fails when no weight is positive: all zeros give a total of 0, a roll of 0,
                // and no running sum above 0. The first candidate is then used.
                if (!TrySelectPoI(weightValue))
                {
                    Debug.LogError(
                        $"[POI_GENERATION] ({m_zoneConfig.name}):{m_poiPoolIndex} " +
                        $"POI is not selected from the list of compatible POIs");
                    m_selectedPoI = m_compatiblePoIConfigs[0];
                }
            }
        }

        /// <summary>
        /// The list and set are updated before the next iteration, so the same config is excluded
        /// from later draws in the same Run.
        /// </summary>
        private PointOfInterestData CreatePoIFromSelectedConfig()
        {
            PointOfInterestData dataInstance = PointOfInterestData.Create(m_selectedPoI!);
            // Replaces the position copied from the config with the chosen slot's position.
            dataInstance.Position = m_position.Position;
            m_existingPOIs.Add(dataInstance);
            m_existingPOISet.Add(dataInstance.Config);
            // Setup stamps the current day and lifetime before the event is sent, so listeners see
            // the final values.
            dataInstance.Setup();
            EventBus.Dispatch(WorldMapEvents.POI_CREATED, dataInstance);
            return dataInstance;
        }

        /// <summary>
        /// Fills both lists in step: positions and their slot indices. If the filtered pass finds
        /// nothing and force is set, it retries without masks, which still skips taken slots.
        /// </summary>
        private bool TryGetCompatiblePositions(
            List<AvailablePoIPosition> positions,
            List<int> indices,
            bool force)
        {
            GetCompatiblePositionsImpl(positions, indices, true);

            if (positions.Count == 0)
            {
                if (force)
                {
                    Debug.LogError(
                        $"[POI_GENERATION] ({m_zoneConfig.name}):{m_poiPoolIndex} " +
                        $"No positions " +
                        "to generate POIs getting all available positions without filter");

                    GetCompatiblePositionsImpl(positions, indices, false);
                    return positions.Count != 0;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// With force off, a missing position or config ends generation quietly; with force on, the
        /// unfiltered fallbacks are used.
        /// </summary>
        public void Run(bool force = false)
        {
            Range count = m_data.Count;
            // Adding 1 makes Max inclusive: for example, Min 2 and Max 4 roll 2, 3 or 4.
            int targetCount = Random.Range(count.Min, count.Max + 1);

            // Only existing points that count toward this pool reduce how many are still needed.
            CalcExistingPoIs(out int existingCount);

            List<AvailablePoIPosition> positions = ListPool<AvailablePoIPosition>.Get();
            List<int> indices = ListPool<int>.Get();

            if (!TryGetCompatiblePositions(positions, indices, force))
            {
                return;
            }

            // If the existing count already meets the target, nothing is created: a target of 3
            // with 5 existing gives 0.
            int missingCount = Mathf.Max(0, targetCount - existingCount);

            // This only logs; the loop still fills what it can and stops once the positions run
            // out.
            if (missingCount > positions.Count)
            {
                Debug.LogError(
                    $"[POI_GENERATION] ({m_zoneConfig.name}):{m_poiPoolIndex} " +
                    "Not enough empty positions" +
                    $" ({positions.Count}) to put random POIs ({missingCount})");
            }

            for (int i = 0; i < missingCount; i++)
            {
                if (positions.Count == 0)
                {
                    Debug.LogError($"[POI_GENERATION] ({m_zoneConfig.name}):{m_poiPoolIndex} " +
                            $"No available positions for new POIs");
                    return;
                }

                // The position is chosen uniformly, independent of the config weights.
                int positionIndex = Random.Range(0, positions.Count);
                m_position = positions[positionIndex];

                // A new list is taken for every position; the selected config is kept in
                // m_selectedPoI, so releasing the list afterwards does not lose it.
                m_compatiblePoIConfigs = ListPool<PointOfInterestConfig>.Get();

                // When no config fits, the position stays available and this iteration creates
                // nothing, so fewer than missingCount points may appear.
                if (TryGetCompatiblePoIConfigs(force))
                {
                    m_weights = ListPool<int>.Get();
                    GetWeights();
                    SelectPoIFromPool();
                    // This must run after the selection, because it reads m_selectedPoI and the
                    // m_totalWeight that GetWeights computed.
                    RecalculateWeights();
                    ListPool<int>.Release(m_weights);
                    ListPool<PointOfInterestConfig>.Release(m_compatiblePoIConfigs);

                    PointOfInterestData dataInstance = CreatePoIFromSelectedConfig();
                    // The slot index is read before the removals, because indices and positions
                    // share one index and must be removed together to stay aligned.
                    int slotIndex = indices[positionIndex];
                    m_positionSlots[slotIndex] = new PointOfInterestSlotData
                    {
                        POI = dataInstance,
                        PoolIndex = m_poiPoolIndex,
                    };

                    indices.RemoveAt(positionIndex);
                    positions.RemoveAt(positionIndex);
                }
            }

            ListPool<int>.Release(indices);
            ListPool<AvailablePoIPosition>.Release(positions);
        }
    #endregion

        #region Private Methods

        /// <summary>
        /// Each candidate uses its carried weight if the dictionary has one, otherwise its config's
        /// GenerationWeight.
        /// </summary>
        private void GetWeights()
        {
            m_totalWeight = 0;

            int totalDefaultWeight = 0;

            for (int i = 0; i < m_compatiblePoIConfigs!.Count; i++)
            {
                PointOfInterestConfig config = m_compatiblePoIConfigs[i];

                if (m_lastGenerationWeights.TryGetValue(config.Id, out int weightValue))
                {
                    m_weights!.Add(weightValue);
                }
                else
                {
                    m_weights!.Add(config.GenerationWeight);
                }

                // m_totalWeight is a signed sum; the sum of absolute values serves only to detect
                // that every weight is zero. For example, weights 4 and -4 give a total of 0 but
                // an absolute sum of 8, so nothing is logged.
                m_totalWeight += m_weights![i];
                totalDefaultWeight += Mathf.Abs(m_weights[i]);
            }

            if (totalDefaultWeight == 0)
            {
                Debug.LogError($"[POI_GENERATION] ({m_zoneConfig.name}):{m_poiPoolIndex} Weight is not set ");
            }
        }

        /// <summary>
        /// Checks are applied in order: static configs are logged and skipped; then dilemma
        /// missions with unmet unlock requirements, locked types, configs already present and types
        /// outside the allowed mask are dropped.
        /// </summary>
        private void GetCompatiblePoIConfigsImpl()
        {
            MissionTypeMask mask = m_position.Mask;
            PointOfInterestTypeMask poiMask = m_position.POIMask;
            PointOfInterestConfig[] configs = m_data.Pool;
            int inactiveCount = 0;
            int existsCount = 0;
            int noMaskCompatibleCount = 0;

            for (int i = 0; i < configs.Length; i++)
            {
                PointOfInterestConfig config = configs[i];

                if (config.IsStatic)
                {
                    Debug.LogError(
                        $"[POI_GENERATION] ({m_zoneConfig.name}):{m_poiPoolIndex} " +
                        $"Invalid POI in zone pool {config.name}");
                }
                else
                {
                    if (config is DilemmaMissionPOIConfig diller)
                    {
                        if (!diller.MissionConfig.UnlockRequirements.AreAllRequirementsMet())
                        {
                            inactiveCount++;
                            continue;
                        }
                    }

                    if (m_lockedPointOfInterestTypes.Contains(config.Type))
                    {
                        inactiveCount++;
                        continue;
                    }

                    if (m_existingPOISet.Contains(config))
                    {
                        existsCount++;
                        continue;
                    }

                    // If it is planet this position only avaliable poi types in
                    // If it is pool POI types are what should be filtered
                    if (!m_allowedPointOfInterestTypes.Contains(config.Type))
                    {
                        inactiveCount++;
                        continue;
                    }

                    // Mission-based configs are matched by their mission type against the
                    // position's mission mask. The locked mission types apply only when the
                    // config's type is Mission.
                    if (config is MissionPoIConfig poiConfig)
                    {
                        MissionType missionType = poiConfig.Mission.Type;

                        if (config.Type == PointOfInterestType.Mission && m_lockedMissionTypes.Contains(missionType))
                        {
                            inactiveCount++;
                            continue;
                        }

                        if (!m_allowedMissionTypeMask.Contains(missionType))
                        {
                            inactiveCount++;
                            continue;
                        }

                        if (mask.Contains(missionType))
                        {
                            m_compatiblePoIConfigs!.Add(poiConfig);
                        }
                        else
                        {
                            noMaskCompatibleCount++;
                        }
                    }
                    else
                    {
                        // All other configs are matched by their own type against the position's
                        // type mask.
                        if (poiMask.Contains(config.Type))
                        {
                            m_compatiblePoIConfigs!.Add(config);
                        }
                        else
                        {
                            noMaskCompatibleCount++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Slot i corresponds to available[i]. Taken slots are always skipped; the four mask checks
        /// apply only when considerMask is true.
        /// </summary>
        private void GetCompatiblePositionsImpl(
            List<AvailablePoIPosition> output,
            List<int> indicesOutput,
            bool considerMask)
        {
            IReadOnlyList<AvailablePoIPosition> available = m_zoneConfig.AvailablePositions;

            int takenCount = 0;
            int inCompatibleMaskCount = 0;

            for (int i = 0; i < m_positionSlots.Length; i++)
            {
                if (m_positionSlots[i].POI != null)
                {
                    takenCount++;
                    continue;
                }

                AvailablePoIPosition position = available[i];

                // The pool's types must share at least one type with what the position accepts.
                if (considerMask && !m_data.POIType.Overlap(position.POIMask))
                {
                    inCompatibleMaskCount++;
                    continue;
                }

                // The two mission-mask checks apply only when the pool can produce missions.
                if (considerMask && m_data.POIType.Contains(PointOfInterestType.Mission) &&
                        !m_data.MissionType.Overlap(position.Mask))
                {
                    inCompatibleMaskCount++;
                    continue;
                }

                // Positions are also limited to the types allowed by SelectiveRun.
                if (considerMask && !position.POIMask.Overlap(m_allowedPointOfInterestTypes))
                {
                    inCompatibleMaskCount++;
                    continue;
                }

                if (considerMask && m_data.POIType.Contains(PointOfInterestType.Mission) &&
                        !position.Mask.Overlap(m_allowedMissionTypeMask))
                {
                    {
                        inCompatibleMaskCount++;
                        continue;
                    }
                }

                output.Add(available[i]!);
                indicesOutput.Add(i);
            }
        }

        /// <summary>
        /// Cumulative pick with negative weights counted as zero: the roll in [0, total) selects
        /// the first config whose running sum exceeds it, so a zero weight is never picked.
        /// </summary>
        private bool TrySelectPoI(int weightValue)
        {
            int weightSum = 0;

            for (int i = 0; i < m_compatiblePoIConfigs!.Count; i++)
            {
                // For example, weights 2, -1 and 3 with a roll of 2 give running sums 2, 2, 5, so
                // the third config is chosen.
                weightSum += Mathf.Max(m_weights![i], 0);

                if (weightValue < weightSum)
                {
                    m_selectedPoI = m_compatiblePoIConfigs[i];
                    return true;
                }
            }

            m_selectedPoI = null;
            return false;
        }

        /// <summary>
        /// Every candidate gains its base GenerationWeight, and the chosen one also loses the whole
        /// total, so recent picks become less likely. For example, A and B both have base 5 and
        /// stored 5, giving a total of 10; if A is picked, A becomes 0 and B becomes 10. Configs
        /// that were not candidates keep their stored values.
        /// </summary>
        private void RecalculateWeights()
        {
            for (int i = 0; i < m_compatiblePoIConfigs!.Count; i++)
            {
                PointOfInterestConfig config = m_compatiblePoIConfigs[i];

                if (m_selectedPoI == config)
                {
                    m_weights![i] = m_weights[i] + config.GenerationWeight - m_totalWeight;
                }
                else
                {
                    m_weights![i] = m_weights[i] + config.GenerationWeight;
                }

                m_lastGenerationWeights[config.Id] = m_weights[i];
            }
        }

        /// <summary>
        /// A mission point counts only if the pool produces missions of its type. Static points,
        /// points whose config lifetime is zero or less, and types outside the pool never count.
        /// </summary>
        private void CalcExistingPoIs(out int totalCount)
        {
            totalCount = 0;

            for (int i = 0; i < m_existingPOIs.Count; i++)
            {
                PointOfInterestConfig config = m_existingPOIs[i].Config;

                // Filter not related missions
                if (config is MissionPoIConfig mission)
                {
                    if (!m_data.POIType.Contains(PointOfInterestType.Mission) ||
                        !m_data.MissionType.Contains(mission.Mission.Type))
                    {
                        continue;
                    }
                }

                if (config.IsStatic ||
                    config.Lifetime <= 0 ||
                    !m_data.POIType.Contains(config.Type))
                {
                    continue;
                }

                totalCount++;
            }
        }
        #endregion
    }
}
