/*
 * Runs a group of spike waves. It configures each child SpikeSingleWave from the skill and sound
 * config, places and randomly rotates the group, and starts every wave's spread as a coroutine on
 * this component. Alongside that, Update repeatedly applies the slow dealer to the collider
 * group's target, gated by a cooldown. Init must run before Setup and SpreadWave, since both read
 * the stored config.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Oblelin.Engine.General.Runtime.BitMasks;

namespace Oblelin.Game.Combat.HyperCube {
    public class HyperCubeSpikeWave : MonoBehaviour, IDamageSource, IOwner {
        [SerializeField]
        List<SpikeSingleWave> m_waves;

        [SerializeField]
        int m_preWaveSegPopulation  = 16;

        [SerializeField]
        SimpleDamageDealer m_slowDealer;

        [SerializeField]
        float m_slowApplyInterval = 1;

        [SerializeField]
        ColliderGroupLogic m_colliderGroup;

        [SerializeField]
        LayerMask m_layerMask;
        public LayerMask LayerMask => m_layerMask;

        [SerializeField]
        TargetBitMask m_targetBitMask;
        public TargetBitMask TargetMask => m_targetBitMask;

        [SerializeField]
        BaseCharacterLogic m_owner;
        public MapNullable<BaseCharacterLogic> Owner => new MapNullable<BaseCharacterLogic>(m_owner);

        HyperCubeConfig m_coreConfig;

        const float RAND_ROTATE_ANGLE_MAX = 60f;

        float m_currentSlowCD;
        public SimpleDamageDealer DamageDealer => m_slowDealer;

        /// <summary>
        /// Gives the slow dealer its DamageHandler before any Update can call DealTo through it.
        /// </summary>
        void Awake() {
            m_slowDealer.DamageHandler = new DamageHandler();
        }

        public void Init(HyperCubeConfig config, Transform[] boundingWalls) {
            m_coreConfig = config;
            // Spread speed is segment length over timing gap, e.g. 1 / 0.1 = 10. A zero gap gives
            // infinity, not an exception.
            var segInverseSpawnSpeed = m_coreConfig.SkillConfig.Skill_thorn_waveSegmentLength / m_coreConfig.SkillConfig.Skill_thorn_waveSegmentTimingGap;
            for (int waveIdx = 0; waveIdx < m_waves.Count; waveIdx++) {
                var wave = m_waves[waveIdx];
                // Sound variants are picked by the wave's index, so each of the four variant
                // arrays needs at least as many entries as m_waves, or the lookup throws
                // IndexOutOfRangeException.
                wave.Init(
                    spreadSpeed   : segInverseSpawnSpeed,
                    waveAppearSfx : m_coreConfig.SoundConfig.SpikeWaveAppearVariants[waveIdx],
                    waveAppearSfxStop : m_coreConfig.SoundConfig.SpikeWaveAppearStopVariants[waveIdx],
                    waveVanishSfx : m_coreConfig.SoundConfig.SpikeWaveVanishVariants[waveIdx],
                    waveVanishSfxStop : m_coreConfig.SoundConfig.SpikeWaveVanishStopVariants[waveIdx],
                    boundingWalls : boundingWalls
                );
                // Pre-creates m_preWaveSegPopulation segments per wave, 16 by default.
                wave.PrepareSegments(
                    numSegments      : m_preWaveSegPopulation,
                    segLength        : m_coreConfig.SkillConfig.Skill_thorn_waveSegmentLength,
                    deltaWidthScale  : m_coreConfig.SkillConfig.Skill_thorn_waveSegmentWidthScaleDelta
                );
            }
        }

        // Should get called when rotating and placing the wave
        public void Setup(Vector3 center) {
            gameObject.transform.position = center;
            // The float overload of Random.Range picks a yaw from 0 to 60 degrees inclusive, which
            // is set as a world rotation about Y.
            var rotation = UnityEngine.Random.Range(0, RAND_ROTATE_ANGLE_MAX);
            var q = Quaternion.Euler(0, rotation, 0);
            transform.rotation = q;
            var segLength = m_coreConfig.SkillConfig.Skill_thorn_waveSegmentLength;
            var segWidthScaleDelta = m_coreConfig.SkillConfig.Skill_thorn_waveSegmentWidthScaleDelta;
            foreach (var wave in m_waves) {
                wave.Setup(segLength, segWidthScaleDelta);
            }
            return;
        }

        void Update() {
            // The cooldown only restarts after DealTo reports SUCCESS. A failed attempt
            // leaves it at or below zero, so a retry happens on the next frame.
            if (m_currentSlowCD <= 0) {
                // Each application hits only the collider group's single Target, even when more
                // than one collider overlaps.
                if (m_colliderGroup.OverlapCount > 0) {
                    var target = m_colliderGroup.Target;
                    var isSuccess = DamageDealer.DealTo(target, this, 
                        target.transform.position) == BaseDamageDealer.Result.SUCCESS;
                    if (isSuccess) {
                        m_currentSlowCD = m_slowApplyInterval;
                    }
                }
            } else {
                // Counts down in frame time. With the default 1 second interval at 60 frames per
                // second, the next attempt comes about 60 frames after a success.
                m_currentSlowCD -= Time.deltaTime;
            }
        }

        public void ShowIndicator() {
            foreach (var wave in m_waves) {
                wave.ShowIndicator();
            }
        }

        public void HideIndicator() {
            foreach (var wave in m_waves) {
                wave.HideIndicator();
            }
        }

        public void SpreadWave() {
            // Zeroing the cooldown lets the next Update apply the slow at once to anyone already
            // inside, instead of waiting out an earlier interval.
            m_currentSlowCD = 0;
            var segLength           = m_coreConfig.SkillConfig.Skill_thorn_waveSegmentLength;
            var segWidthScaleDelta  = m_coreConfig.SkillConfig.Skill_thorn_waveSegmentWidthScaleDelta;
            var segLifetime         = m_coreConfig.SkillConfig.Skill_thorn_waveSegmentLifeTime;
            var timingGap           = m_coreConfig.SkillConfig.Skill_thorn_waveSegmentTimingGap;
            foreach (var wave in m_waves) {
                // These coroutines run on this MonoBehaviour, so deactivating its GameObject or
                // destroying it stops every wave's spread.
                StartCoroutine(wave.SpreadWave(
                    segLength           : segLength,
                    deltaWidthScale     : segWidthScaleDelta,
                    segLifetime         : segLifetime,
                    segTimingGap        : timingGap));
            }
        }
        
        public void HardStopSfx() {
            foreach (var wave in m_waves) {
                wave.HardStopSfx();
            }
        }
    }
}
