/*
 * Holds inspector-set timing, probability and count values for both phases of the HyperCube fight
 * as a Unity asset, mostly exposed through getter-only properties. Per-skill timers are entered as
 * lists of SkillTimerData pairs. Each list is turned into a string-keyed dictionary on first read
 * and cached for the life of the loaded asset. The skill-key arrays are instead rebuilt on every
 * read from each phase's cooldown list. Nothing here validates or clamps values, so ranges, array
 * lengths and key uniqueness depend only on what the asset holds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube {
    [CreateAssetMenu(
        fileName = "HyperCubeSkillConfig",
        menuName = "Characters/HyperCube/HyperCubeSkillConfig",
        order    = 0)]
    public class HyperCubeSkillConfig : ScriptableObject {
        /// <summary>
        /// Lazily built caches for the three phase 1 lists. Unity does not serialize these private
        /// dictionaries, so they start null on each load of the asset and are filled by the
        /// matching property on its first read.
        /// </summary>
        Dictionary<string, float> phase1Delay;
        Dictionary<string, float> phase1Cooldown;
        Dictionary<string, float> phase1PreSkillGap;

        /// <summary>
        /// Builds the SkillId-to-Time map once, on the first read, and returns that same instance
        /// afterwards. Edits to m_phase1Delay made after that read are not seen, and a caller that
        /// mutates the dictionary changes what every later reader gets. A SkillId listed twice
        /// makes Dictionary.Add throw ArgumentException. Because the field is assigned before the
        /// loop, later reads then return the partly filled map.
        /// </summary>
        public Dictionary<string, float> Phase1Delay {
            get {
                if (phase1Delay == null) {
                    phase1Delay = new Dictionary<string, float>();
                    foreach (var timer in m_phase1Delay) {
                        phase1Delay.Add(timer.SkillId, timer.Time);
                    }
                }
                return phase1Delay;
            }
        }

        /// <summary>
        /// Follows the same build-once pattern, keyed from m_phase1Cooldown. For example, entries
        /// (A, 5) and (B, 8) give a map where A looks up 5 and B looks up 8.
        /// </summary>
        public Dictionary<string, float> Phase1Cooldown {
            get {
                if (phase1Cooldown == null) {
                    phase1Cooldown = new Dictionary<string, float>();
                    foreach (var timer in m_phase1Cooldown) {
                        phase1Cooldown.Add(timer.SkillId, timer.Time);
                    }
                }
                return phase1Cooldown;
            }
        }

        /// <summary>
        /// Follows the same build-once pattern over m_phase1PreSkillGap. A skill missing from this
        /// list has no key, so an indexer lookup by that id throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, float> Phase1PreSkillGap {
            get {
                if (phase1PreSkillGap == null) {
                    phase1PreSkillGap = new Dictionary<string, float>();
                    foreach (var timer in m_phase1PreSkillGap) {
                        phase1PreSkillGap.Add(timer.SkillId, timer.Time);
                    }
                }
                return phase1PreSkillGap;
            }
        }

        /// <summary>
        /// Allocates a fresh array on every read, taken from m_phase1Cooldown in list order rather
        /// than from the delay or gap lists. The cooldown list therefore defines which skill ids
        /// this returns. Duplicate ids are kept, and an empty list yields an empty array.
        /// </summary>
        public string[] Phase1SkillKeys {
            get {
                var phase1SkillKeys = new string[m_phase1Cooldown.Count];
                for (int i = 0; i < m_phase1Cooldown.Count; i++) {
                    phase1SkillKeys[i] = m_phase1Cooldown[i].SkillId;
                }
                return phase1SkillKeys;
            }
        }

        /// <summary>
        /// These are the serialized sources for the phase 1 dictionaries, each entry pairing a
        /// SkillId with a Time. List order affects only Phase1SkillKeys, which reads the cooldown
        /// list.
        /// </summary>
        [SerializeField]
        [Header("Phase 1")]
        List<SkillTimerData> m_phase1Delay       = new List<SkillTimerData>();

        [SerializeField]
        List<SkillTimerData> m_phase1Cooldown    = new List<SkillTimerData>();

        [SerializeField]
        List<SkillTimerData> m_phase1PreSkillGap = new List<SkillTimerData>();

        [SerializeField]
        [InspectorName("The min gap between clearing a wave of turrets and before the subsequent TentacleSweep")]
        float m_turretClearingMinPostGap = 2f;
        public float TurretClearingMinPostGap => m_turretClearingMinPostGap;

        [SerializeField]
        [InspectorName("The gap for sweep to connect with the subsequent turret skill")]
        float m_sweepPostGap = 0.5f;
        public float SweepPostGap => m_sweepPostGap;

        /// <summary>
        /// Stored as given, 0.3 by default; nothing here keeps it within 0 to 1.
        /// </summary>
        [SerializeField]
        [InspectorName("The probability to thorn skill (as opposed to portal skill), apart from the cases when one of them is forced")]
        float m_thornProb = 0.3f;
        public float ThornProb => m_thornProb;

        /// <summary>
        /// Has no initializer, so it stays 0 unless the asset sets it. The same holds for
        /// m_p1InitResetCDProb below, while the pity delta defaults to 0.5.
        /// </summary>
        [SerializeField]
        [InspectorName("The default probability to clear cd of the sweep skill, the value to reset to when an attemp of clearing it succeeds")]
        float m_p1DefaultResetCDProb;
        public float P1DefaultResetCDProb => m_p1DefaultResetCDProb;

        [SerializeField]
        [InspectorName("The increment on probability to clear cd of the sweep skill, when an attempt of clearing it fails")]
        float m_p1ResetCDProbPityDelta = 0.5f;
        public float P1ResetCDProbPityDelta => m_p1ResetCDProbPityDelta;

        [SerializeField]
        [InspectorName("The initial probability to clear cd of the sweep skill")]
        float m_p1InitResetCDProb;
        public float P1InitResetCDProb => m_p1InitResetCDProb;

        [SerializeField]
        [InspectorName("Duration of a warning VFX for sweep skill")]
        float m_skill_sweep_warningDuration = 1.5f;
        public float Skill_sweep_warningDuration => m_skill_sweep_warningDuration;

        [SerializeField]
        [InspectorName("Delay each sweep after the warning VFX starts")]
        float m_skill_sweep_delay = 0.5f;
        public float Skill_sweep_delay => m_skill_sweep_delay;

        [SerializeField]
        [InspectorName("The first sweep first half (go) duration")]
        float m_skill_sweep_go_duration = 0.8f;
        public float Skill_sweep_go_duration => m_skill_sweep_go_duration;

        [SerializeField]
        [InspectorName("The stay duration of the folded pose in the middle of a sweep")]
        float m_skill_sweep_fold_stay = 0.5f;
        public float Skill_sweep_fold_stay => m_skill_sweep_fold_stay;

        [SerializeField]
        [InspectorName("The first sweep first half (go) duration")]
        float m_skill_sweep_back_duration = 1.2f;
        public float Skill_sweep_back_duration => m_skill_sweep_back_duration;

        /// <summary>
        /// Has no initializer, so it is false unless the asset turns it on.
        /// </summary>
        [SerializeField]
        [InspectorName("Is each sweep skill contain double sized sweep (or it is only one-sided).")]
        bool m_skill_sweep_isDoubleSided;
        public bool Skill_sweep_isDoubleSided => m_skill_sweep_isDoubleSided;

        [SerializeField]
        [InspectorName("The gap between two sweeps")]
        float m_skill_sweep_gap = 1f;
        public float Skill_sweep_gap => m_skill_sweep_gap;

        [SerializeField]
        [InspectorName("Duration of the mirror VFX")]
        float m_skill_thorn_mirrorVfxDuration = 3.5f;
        public float Skill_thorn_mirrorVfxDuration => m_skill_thorn_mirrorVfxDuration;

        [SerializeField]
        [InspectorName("Delay of the mirror shrink SFX (after the mirror spread SFX starts)")]
        float m_skill_thorn_mirrorShrinkDelay = 3;
        public float Skill_thorn_mirrorShrinkDelay => m_skill_thorn_mirrorShrinkDelay;

        /// <summary>
        /// Unlike the surrounding float timings, this is an integer count; zero or negative values
        /// are not rejected here.
        /// </summary>
        [SerializeField]
        [InspectorName("Thorn skill number of rounds")]
        int m_skill_thorn_numRounds = 2;
        public int Skill_thorn_numRounds => m_skill_thorn_numRounds;

        [SerializeField]
        [InspectorName("Duration of the circle warning VFX")]
        float m_skill_thorn_circleWarningDuration = 0.5f;
        public float Skill_thorn_circleWarningDuration => m_skill_thorn_circleWarningDuration;

        [SerializeField]
        [InspectorName("The delay of main spike becoming a pure obstacle (no damage) after appearing")]
        float m_skill_thorn_mainSpikeNeutralizeDelay = 0.3f;
        public float Skill_thorn_mainSpikeNeutralizeDelay => m_skill_thorn_mainSpikeNeutralizeDelay;

        [SerializeField]
        [InspectorName("Short delay of the circular spike VFX after the main spike appears")]
        float m_skill_thorn_circleSpikeDelay = 0.2f;
        public float Skill_thorn_circleSpikeDelay => m_skill_thorn_circleSpikeDelay;

        [SerializeField]
        [InspectorName("Duration of the circular spike VFX (disappear along with the main spike)")]
        float m_skill_thorn_circleSpikeDuration = 4;
        public float Skill_thorn_circleSpikeDuration => m_skill_thorn_circleSpikeDuration;

        [SerializeField]
        [InspectorName("Delay of wave warning VFX after the circle warning VFX ends")]
        float m_skill_thorn_waveWarningDelay = 0.5f;
        public float Skill_thorn_waveWarningDelay => m_skill_thorn_waveWarningDelay;

        [SerializeField]
        [InspectorName("Duration of the wave warning VFX")]
        float m_skill_thorn_waveWarningDuration = 0.7f;
        public float Skill_thorn_waveWarningDuration => m_skill_thorn_waveWarningDuration;

        [SerializeField]
        [InspectorName("The total wave duration (after the wave warning VFX ends), defining the end of this round")]
        float m_skill_thorn_waveDuration = 5;
        public float Skill_thorn_waveDuration => m_skill_thorn_waveDuration;

        /// <summary>
        /// Segment length and the timing gap below set the spread speed that
        /// HyperCubeSpikeWave.Init passes to each wave, as length divided by gap. The defaults of 1
        /// and 0.1 give 10. That is float division, so a gap of 0 yields infinity rather than an
        /// exception.
        /// </summary>
        [SerializeField]
        [InspectorName("Length of each segments in spike waves")]
        float m_skill_thorn_waveSegmentLength = 1;
        public float Skill_thorn_waveSegmentLength => m_skill_thorn_waveSegmentLength;

        /// <summary>
        /// HyperCubeSpikeWave passes this value to PrepareSegments, Setup and SpreadWave, so one
        /// value serves all three calls.
        /// </summary>
        [SerializeField]
        [InspectorName("The increment of width scale on each next segment in spike waves")]
        float m_skill_thorn_waveSegmentWidthScaleDelta = 0.2f;
        public float Skill_thorn_waveSegmentWidthScaleDelta => m_skill_thorn_waveSegmentWidthScaleDelta;

        [SerializeField]
        [InspectorName("The lifetime of each segment in spike waves")]
        float m_skill_thorn_waveSegmentLifeTime = 3;
        public float Skill_thorn_waveSegmentLifeTime => m_skill_thorn_waveSegmentLifeTime;

        /// <summary>
        /// Goes to each wave's SpreadWave as segTimingGap and also divides the segment length in
        /// HyperCubeSpikeWave.Init. Changing it alters both the gap argument and the derived spread
        /// speed.
        /// </summary>
        [SerializeField]
        [InspectorName("The lifetime of each segment in spike waves")]
        float m_skill_thorn_waveSegmentTimingGap = 0.1f;
        public float Skill_thorn_waveSegmentTimingGap => m_skill_thorn_waveSegmentTimingGap;

        [SerializeField]
        [InspectorName("The gap between rounds in a thorn skill")]
        float m_skill_thorn_roundGap = 0.5f;
        public float Skill_thorn_roundGap => m_skill_thorn_roundGap;

        [SerializeField]
        [InspectorName("Total duration pre-animation for portal attack skill")]
        float m_skill_portal_preAnimationDuration = 6;
        public float Skill_portal_preAnimationDuration => m_skill_portal_preAnimationDuration;

        [SerializeField]
        [InspectorName("Delay of tentacle disappearing (after the start of the pre-animation)")]
        float m_skill_portal_tentacleDisappearDelay = 3.5f;
        public float Skill_portal_tentacleDisappearDelay => m_skill_portal_tentacleDisappearDelay;

        [SerializeField]
        [InspectorName("The max deviation of portal pierce direction away from the forward direction of the corresponding portal")]
        float m_skill_portal_pierceAngleDeviationLimit = 45;
        public float Skill_portal_pierceAngleDeviationLimit => m_skill_portal_pierceAngleDeviationLimit;

        /// <summary>
        /// The four per-pierce arrays each default to five entries. Their properties return the
        /// arrays themselves, not copies, so a caller writing an element changes the asset's values
        /// for every user. The four lengths are not tied together anywhere here.
        /// </summary>
        [SerializeField]
        [InspectorName("The delay before each pierce")]
        float[] m_skill_portal_pierceDelays = new float[5] { 1, 0.8f, 0.6f, 0.4f, 0.2f};
        public float[] Skill_portal_pierceDelays => m_skill_portal_pierceDelays;

        [SerializeField]
        [InspectorName("The duration of warning VFX for each pierce")]
        float[] m_skill_portal_pierceWarningDurations = new float[5] { 0.5f, 0.5f, 0.5f, 0.5f, 0.5f};
        public float[] Skill_portal_pierceWarningDurations => m_skill_portal_pierceWarningDurations;

        [SerializeField]
        [InspectorName("The duration of each actual pierce part plus the duration the arm stays (the pierce part is controlled by animation)")]
        float[] m_skill_portal_piercePlusStayDurations = new float[5] { 1.5f, 1.5f, 1.5f, 1.5f, 1.5f};
        public float[] Skill_portal_piercePlusStayDurations => m_skill_portal_piercePlusStayDurations;

        [SerializeField]
        [InspectorName("The duration of arm vanishing for each pierce")]
        float[] m_skill_portal_armVanishDurations = new float[5] { 1, 1, 1, 1, 1};
        public float[] Skill_portal_armVanishDurations => m_skill_portal_armVanishDurations;

        /// <summary>
        /// Phase 2 caches, filled on first read exactly like the phase 1 ones.
        /// </summary>
        Dictionary<string, float> phase2Delay;
        Dictionary<string, float> phase2Cooldown;
        Dictionary<string, float> phase2PreSkillGap;

        /// <summary>
        /// Shares Phase1Delay's behavior: a duplicate SkillId throws, and the map is a snapshot
        /// taken on the first read.
        /// </summary>
        public Dictionary<string, float> Phase2Delay {
            get {
                if (phase2Delay == null) {
                    phase2Delay = new Dictionary<string, float>();
                    foreach (var timer in m_phase2Delay) {
                        phase2Delay.Add(timer.SkillId, timer.Time);
                    }
                }
                return phase2Delay;
            }
        }

        /// <summary>
        /// Follows the same build-once pattern, keyed from m_phase2Cooldown.
        /// </summary>
        public Dictionary<string, float> Phase2Cooldown {
            get {
                if (phase2Cooldown == null) {
                    phase2Cooldown = new Dictionary<string, float>();
                    foreach (var timer in m_phase2Cooldown) {
                        phase2Cooldown.Add(timer.SkillId, timer.Time);
                    }
                }
                return phase2Cooldown;
            }
        }

        /// <summary>
        /// Follows the same build-once pattern over m_phase2PreSkillGap; ids absent from the list
        /// have no key.
        /// </summary>
        public Dictionary<string, float> Phase2PreSkillGap {
            get {
                if (phase2PreSkillGap == null) {
                    phase2PreSkillGap = new Dictionary<string, float>();
                    foreach (var timer in m_phase2PreSkillGap) {
                        phase2PreSkillGap.Add(timer.SkillId, timer.Time);
                    }
                }
                return phase2PreSkillGap;
            }
        }

        /// <summary>
        /// Rebuilt from m_phase2Cooldown order on each read, so every access allocates a new array.
        /// </summary>
        public string[] Phase2SkillKeys {
            get {
                var phase2SkillKeys = new string[m_phase2Cooldown.Count];
                for (int i = 0; i < m_phase2Cooldown.Count; i++) {
                    phase2SkillKeys[i] = m_phase2Cooldown[i].SkillId;
                }
                return phase2SkillKeys;
            }
        }

        /// <summary>
        /// Serialized sources for the phase 2 dictionaries, with the same SkillId and Time pairing
        /// as phase 1.
        /// </summary>
        [SerializeField]
        [Header("Phase 2")]
        List<SkillTimerData> m_phase2Delay       = new List<SkillTimerData>();

        [SerializeField]
        List<SkillTimerData> m_phase2Cooldown    = new List<SkillTimerData>();

        [SerializeField]
        List<SkillTimerData> m_phase2PreSkillGap = new List<SkillTimerData>();

        [SerializeField]
        float m_skillShareWaitTimeP2 = 6;
        public float SkillShareWaitTimeP2 => m_skillShareWaitTimeP2;

        [SerializeField]
        [InspectorName("The probability to clear cd of phase 2 skills")]
        float m_p2ResetCDProb = 0.6f;
        public float P2ResetCDProb => m_p2ResetCDProb;

        [SerializeField]
        [InspectorName("Skill 3-2 wait duration")]
        float m_p2PierceWaitDuration = 0.5f;
        public float P2PierceWaitDuration => m_p2PierceWaitDuration;

        [SerializeField]
        [InspectorName("Skill 3-2 pierce plus stay duration")]
        float m_p2PiercePlusStayDuration = 0.4f;
        public float P2PiercePlusStayDuration => m_p2PiercePlusStayDuration;

        /// <summary>
        /// Integer repeat count, 4 by default, with no check for zero or negatives.
        /// </summary>
        [SerializeField]
        [InspectorName("Skill 3-2 repeat times")]
        int m_p2PierceTimes = 4;
        public int P2PierceTimes => m_p2PierceTimes;

        [SerializeField]
        [InspectorName("Skill 3-3 the room left for the final ripple to last (and maybe a small gap after it)")]
        float m_finalRippleRoom = 0.7f;
        public float FinalRippleRoom => m_finalRippleRoom;

        [SerializeField]
        [InspectorName("Skill 3-3 gap time (between waves)")]
        float m_rippleGapTime = 5;
        public float RippleGapTime => m_rippleGapTime;

        [SerializeField]
        [InspectorName("Skill 3-3 sub-gap time between rings in each wave (not including the warning duration)")]
        float m_rippleRingGapTime = 1.5f;
        public float RippleRingGapTime => m_rippleRingGapTime;

        [SerializeField]
        [InspectorName("Skill 3-3 sub-gap time between rings in each wave (not including the warning duration)")]
        float m_rippleRingWarningTime = 1;
        public float RippleRingWarningTime => m_rippleRingWarningTime;

        [SerializeField]
        [InspectorName("Skill 3-4 still time after slap")]
        float m_p2SlapStayDuration = 1;
        public float P2SlapStayDuration => m_p2SlapStayDuration;

        [SerializeField]
        [InspectorName("Skill 3-4 spin circle duration")]
        float m_p2SpinDuration = 0.8f;
        public float P2SpinDuration => m_p2SpinDuration;

        /// <summary>
        /// Stored as given, 180 by default; no wrapping or clamping of the angle happens here.
        /// </summary>
        [SerializeField]
        [InspectorName("Skill 3-4 spin angle")]
        float m_p2SpinAngle = 180;
        public float P2SpinAngle => m_p2SpinAngle;

        [SerializeField]
        [InspectorName("Skill 3-4 spin pause time")]
        float m_p2SpinPauseDuration = 2;
        public float P2SpinPauseDuration => m_p2SpinPauseDuration;
    }
}
