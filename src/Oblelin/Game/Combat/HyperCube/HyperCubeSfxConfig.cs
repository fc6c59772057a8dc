/*
 * Holds the Wwise audio events for one boss character as a Unity asset, grouped by fight section:
 * a general alive loop, phase 1, the phase switch, phase 2 and death. Each event is a private
 * serialized field set in the inspector and read through a getter with no setter, so code can read
 * an event but cannot swap it for another one. Most cues come in left and right pairs. Looping
 * cues such as the alive loop and the phase 2 arm rotations each have a separate stop event.
 * Ripple sounds are nested as an array of rounds, each holding a list of per-ripple left/right
 * events.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Oblelin.Game.Combat.HyperCube
{
    /// <summary>
    /// Adds a Create menu entry at the given path so that designers can make instances of this
    /// asset in the editor; order sets its position within that menu.
    /// </summary>
    [CreateAssetMenu(fileName = "HyperCubeSfxConfig", menuName = "Characters/HyperCube/HyperCubeSfxConfig", order = 1)]
    public class HyperCubeSfxConfig : ScriptableObject
    {
        [Header("General")]
        [SerializeField] AK.Wwise.Event m_aliveLoop;
        public AK.Wwise.Event AliveLoop => m_aliveLoop;
        [SerializeField] AK.Wwise.Event m_aliveLoopStop;
        public AK.Wwise.Event AliveLoopStop => m_aliveLoopStop;

        [Header("Phase 1")]
        [SerializeField] AK.Wwise.Event m_turretSkillLaunch;
        public AK.Wwise.Event TurretSkillLaunch => m_turretSkillLaunch;
        [SerializeField] AK.Wwise.Event m_turretSpawn;
        public AK.Wwise.Event TurretSpawn => m_turretSpawn;
        [SerializeField] AK.Wwise.Event m_turretDespawn;
        public AK.Wwise.Event TurretDespawn => m_turretDespawn;
        [SerializeField] AK.Wwise.Event m_shieldActivate;
        public AK.Wwise.Event ShieldActivate => m_shieldActivate;
        [SerializeField] AK.Wwise.Event m_shieldBreak;
        public AK.Wwise.Event ShieldBreak => m_shieldBreak;
        [SerializeField] AK.Wwise.Event m_p1TentacleSweepL;
        public AK.Wwise.Event P1TentacleSweepL => m_p1TentacleSweepL;
        [SerializeField] AK.Wwise.Event m_p1TentacleSweepR;
        public AK.Wwise.Event P1TentacleSweepR => m_p1TentacleSweepR;
        [SerializeField] AK.Wwise.Event m_thornSkillLaunch;
        public AK.Wwise.Event ThornSkillLaunch => m_thornSkillLaunch;
        [SerializeField] AK.Wwise.Event m_thornSkillArmDisappearL;
        public AK.Wwise.Event ThornSkillArmDisappearL => m_thornSkillArmDisappearL;
        [SerializeField] AK.Wwise.Event m_thornSkillArmDisappearR;
        public AK.Wwise.Event ThornSkillArmDisappearR => m_thornSkillArmDisappearR;
        [SerializeField] AK.Wwise.Event m_thornSkillArmReappearL;
        public AK.Wwise.Event ThornSkillArmReappearL => m_thornSkillArmReappearL;
        [SerializeField] AK.Wwise.Event m_thornSkillArmReappearR;
        public AK.Wwise.Event ThornSkillArmReappearR => m_thornSkillArmReappearR;
        /// <summary>
        /// The getter name is spelled differently from the field. Renaming the field to match would
        /// drop the value already saved in existing assets, because Unity matches serialized data
        /// by field name.
        /// </summary>
        [SerializeField] AK.Wwise.Event m_spikeApear;
        public AK.Wwise.Event SpikeAppear => m_spikeApear;
        [SerializeField] AK.Wwise.Event m_spikeVanish;
        public AK.Wwise.Event SpikeVanish => m_spikeVanish;
        /// <summary>
        /// The appear and vanish arrays each have a matching stop array. Nothing here makes the
        /// paired arrays the same length, so a variant index chosen for an appear array may not
        /// exist in its stop array.
        /// </summary>
        [SerializeField] AK.Wwise.Event[] m_spikeWaveAppearVariants;
        /// <summary>
        /// Returns the serialized array itself, not a copy, so writing to its elements changes this
        /// asset's data in memory for every reader.
        /// </summary>
        public AK.Wwise.Event[] SpikeWaveAppearVariants => m_spikeWaveAppearVariants;
        [SerializeField] AK.Wwise.Event[] m_spikeWaveAppearStopVariants;
        public AK.Wwise.Event[] SpikeWaveAppearStopVariants => m_spikeWaveAppearStopVariants;
        [SerializeField] AK.Wwise.Event[] m_spikeWaveVanishVariants;
        public AK.Wwise.Event[] SpikeWaveVanishVariants => m_spikeWaveVanishVariants;
        [SerializeField] AK.Wwise.Event[] m_spikeWaveVanishStopVariants;
        public AK.Wwise.Event[] SpikeWaveVanishStopVariants => m_spikeWaveVanishStopVariants;
        [SerializeField] AK.Wwise.Event m_portalSkillArmDisappearL;
        public AK.Wwise.Event PortalSkillArmDisappearL => m_portalSkillArmDisappearL;
        [SerializeField] AK.Wwise.Event m_portalSkillArmDisappearR;
        public AK.Wwise.Event PortalSkillArmDisappearR => m_portalSkillArmDisappearR;
        [SerializeField] AK.Wwise.Event m_portalSkillArmReappearL;
        public AK.Wwise.Event PortalSkillArmReappearL => m_portalSkillArmReappearL;
        [SerializeField] AK.Wwise.Event m_portalSkillArmReappearR;
        public AK.Wwise.Event PortalSkillArmReappearR => m_portalSkillArmReappearR;
        [SerializeField] AK.Wwise.Event m_portalSpawn;
        public AK.Wwise.Event PortalSpawn => m_portalSpawn;
        [SerializeField] AK.Wwise.Event m_portalVanish;
        public AK.Wwise.Event PortalVanish => m_portalVanish;
        /// <summary>
        /// The notice cue and the pierce cue are separate events, so an early cue can be played
        /// before the pierce itself.
        /// </summary>
        [SerializeField] AK.Wwise.Event m_p1TentaclePierceGateNotice;
        public AK.Wwise.Event P1TentaclePierceGateNotice => m_p1TentaclePierceGateNotice;
        [SerializeField] AK.Wwise.Event m_p1TentaclePierce;
        public AK.Wwise.Event P1TentaclePierce => m_p1TentaclePierce;
        [SerializeField] AK.Wwise.Event m_p1TentacleVanish;
        public AK.Wwise.Event P1TentacleVanish => m_p1TentacleVanish;

        [Header("Phase Switch")]
        [SerializeField] AK.Wwise.Event m_phaseSwitchLaunch;
        public AK.Wwise.Event PhaseSwitchLaunch => m_phaseSwitchLaunch;
        [SerializeField] AK.Wwise.Event m_phaseSwitchArmExtendL;
        public AK.Wwise.Event PhaseSwitchArmExtendL => m_phaseSwitchArmExtendL;
        [SerializeField] AK.Wwise.Event m_phaseSwitchArmExtendR;
        public AK.Wwise.Event PhaseSwitchArmExtendR => m_phaseSwitchArmExtendR;

        [Header("Phase 2")]
        [SerializeField] AK.Wwise.Event m_p2IdleRotateArmL;
        public AK.Wwise.Event P2IdleRotateArmL => m_p2IdleRotateArmL;
        [SerializeField] AK.Wwise.Event m_p2IdleRotateArmLStop;
        public AK.Wwise.Event P2IdleRotateArmLStop => m_p2IdleRotateArmLStop;
        [SerializeField] AK.Wwise.Event m_p2IdleRotateArmR;
        public AK.Wwise.Event P2IdleRotateArmR => m_p2IdleRotateArmR;
        [SerializeField] AK.Wwise.Event m_p2IdleRotateArmRStop;
        public AK.Wwise.Event P2IdleRotateArmRStop => m_p2IdleRotateArmRStop;
        [SerializeField] AK.Wwise.Event m_p2TentacleRetractL;
        public AK.Wwise.Event P2TentacleRetractL => m_p2TentacleRetractL;
        [SerializeField] AK.Wwise.Event m_p2TentacleRetractR;
        public AK.Wwise.Event P2TentacleRetractR => m_p2TentacleRetractR;
        [SerializeField] AK.Wwise.Event m_p2TentacleStabL;
        public AK.Wwise.Event P2TentacleStabL => m_p2TentacleStabL;
        [SerializeField] AK.Wwise.Event m_p2TentacleStabR;
        public AK.Wwise.Event P2TentacleStabR => m_p2TentacleStabR;
        [SerializeField] AK.Wwise.Event m_CoreJump;
        public AK.Wwise.Event CoreJump => m_CoreJump;
        /// <summary>
        /// The Serializable attribute is what lets Unity save and show this nested type inside the
        /// rounds array. Without it the array would not be serialized.
        /// </summary>
        [System.Serializable]
        public class RippleSfxWholeRound
        {
            [System.Serializable]
            public class RippleSfxSingleRipple
            {
                [SerializeField] AK.Wwise.Event m_sfxL;
                public AK.Wwise.Event SfxL => m_sfxL;
                [SerializeField] AK.Wwise.Event m_sfxR;
                public AK.Wwise.Event SfxR => m_sfxR;
            }
            /// <summary>
            /// One entry per ripple in the round. The round's length is whatever was set in the
            /// inspector and is not tied to the number of rounds.
            /// </summary>
            [SerializeField] List<RippleSfxSingleRipple> m_ripples;
            /// <summary>
            /// Forwards to the list indexer, so an index below zero or at or past Count throws
            /// ArgumentOutOfRangeException. For a round with 3 ripples, the valid indices are 0, 1
            /// and 2.
            /// </summary>
            public RippleSfxSingleRipple this[int index] => m_ripples[index];
            public int Count => m_ripples.Count;
        }
        /// <summary>
        /// The outer index picks a round and the inner indexer picks a ripple in it. For example,
        /// RippleRounds[1][2].SfxL is the left event of the third ripple in the second round.
        /// Rounds can hold different numbers of ripples, so check Count before indexing.
        /// </summary>
        [SerializeField] RippleSfxWholeRound[] m_rippleRounds;
        public RippleSfxWholeRound[] RippleRounds => m_rippleRounds;
        [SerializeField] AK.Wwise.Event m_p2TentacleReextendL;
        public AK.Wwise.Event P2TentacleReextendL => m_p2TentacleReextendL;
        [SerializeField] AK.Wwise.Event m_p2TentacleReextendR;
        public AK.Wwise.Event P2TentacleReextendR => m_p2TentacleReextendR;
        [SerializeField] AK.Wwise.Event m_p2TentacleRaiseL;
        public AK.Wwise.Event P2TentacleRaiseL => m_p2TentacleRaiseL;
        [SerializeField] AK.Wwise.Event m_p2TentacleRaiseR;
        public AK.Wwise.Event P2TentacleRaiseR => m_p2TentacleRaiseR;
        [SerializeField] AK.Wwise.Event m_p2TentacleSmashL;
        public AK.Wwise.Event P2TentacleSmashL => m_p2TentacleSmashL;
        [SerializeField] AK.Wwise.Event m_p2TentacleSmashR;
        public AK.Wwise.Event P2TentacleSmashR => m_p2TentacleSmashR;
        [SerializeField] AK.Wwise.Event m_p2TentacleSpinL;
        public AK.Wwise.Event P2TentacleSpinL => m_p2TentacleSpinL;
        [SerializeField] AK.Wwise.Event m_p2TentacleSpinR;
        public AK.Wwise.Event P2TentacleSpinR => m_p2TentacleSpinR;
        [SerializeField] AK.Wwise.Event m_p2TentacleSpinEndToIdleL;
        public AK.Wwise.Event P2TentacleSpinEndToIdleL => m_p2TentacleSpinEndToIdleL;
        [SerializeField] AK.Wwise.Event m_p2TentacleSpinEndToIdleR;
        public AK.Wwise.Event P2TentacleSpinEndToIdleR => m_p2TentacleSpinEndToIdleR;
        /// <summary>
        /// The shrink events come in a left and right pair like the other tentacle cues, so each
        /// side can be voiced on its own.
        /// </summary>
        [SerializeField] AK.Wwise.Event m_deathTentacleShrinkL;
        public AK.Wwise.Event DeathTentacleShrinkL => m_deathTentacleShrinkL;
        [SerializeField] AK.Wwise.Event m_deathTentacleShrinkR;
        public AK.Wwise.Event DeathTentacleShrinkR => m_deathTentacleShrinkR;
    }
}
