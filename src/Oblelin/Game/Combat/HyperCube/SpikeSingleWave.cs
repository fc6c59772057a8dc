/*
 * Drives a line of ground spikes that spreads outward from this object along the horizontal
 * direction of its first segment. Init stores the speed, sounds and bounding walls, and hides the
 * segments and the indicator. Setup measures how far the wave may spread, using m_stopSpreadSphere
 * capped at 50 units, then derives the segment count and sizes the indicator. SpreadWave creates
 * any missing segments and switches them on one after another. Meanwhile Update moves a sound
 * attach point along the same direction while the status is SPREADING or RETREATING. Init must
 * precede Setup, and Setup must precede SpreadWave for the count to match the current geometry.
 */
using System.Collections;
using System.Collections.Generic;
using AK.Wwise;
using Oblelin.Engine;
using Game.General.Scripts.MathUtils;
using UnityEngine;
using UnityEngine.VFX;
using Event = AK.Wwise.Event;

namespace Oblelin.Game.Combat.HyperCube
{
    public class SpikeSingleWave : MonoBehaviour
    {
        /// <summary>
        /// Serialized list whose first entry is both the template for extra segments and the source
        /// of the start distance and direction. It grows in PrepareSegments and is never shrunk.
        /// </summary>
        [SerializeField] private List<SpikeWaveSegment> m_segments;
        private SpikeWaveSegment m_segPrefab;
        private Transform m_segPrefabParentTransform;
        
        private float m_spreadRange = MAX_SPREAD_RANGE; // init to max spread range
        private const float MAX_SPREAD_RANGE = 50.0f;
        private const float START_HIT_BOX_WIDTH = 1.0f;
        
        private float m_startRange;
        /// <summary>
        /// Segment count used by SpreadWave; stays 1 until Setup computes it.
        /// </summary>
        private int m_numSpreadSegs = 1;
        /// <summary>
        /// Unit horizontal direction taken from the first segment's local position. It is reused as
        /// a local direction for new segments and for the sound attach point.
        /// </summary>
        private Vector3 m_localDirection;

        [SerializeField] private VisualEffect m_indicator;
        [SerializeField] private HyperCubePlatformVFXClippingLogic m_indicatorVfxClip;
        private const float INDICATOR_VFX_WIDTH = 0.5f; // this is the width of particle mesh in vfx asset
        
        private static readonly int VFX_SIZE_HASH = Shader.PropertyToID("Size");
        [SerializeField] private Transform m_sfxAttachPoint;
        [SerializeField] private SphereCollider m_stopSpreadSphere;
        private Vector3 m_initSfxAttachLocalPos;
        

        private float m_spreadSpeed;
        private float m_currentSpreadDist;
        private Event m_waveAppearSfx;
        private Event m_waveAppearSfxStop;
        private Event m_waveVanishSfx;
        private Event m_waveVanishSfxStop;

        /// <summary>
        /// DEFAULT leaves the attach point alone; both other states move it outward each frame.
        /// </summary>
        private enum SpikeWaveStatus
        {
            DEFAULT,
            SPREADING,
            RETREATING
        }

        private SpikeWaveStatus m_status;

        private Transform[] m_boundingWalls;
        
        private void Awake()
        {
            // Needs at least one serialized segment, because index 0 is read here.
            m_segPrefab = m_segments[0];
            m_segPrefabParentTransform = m_segPrefab.transform.parent;
            var pos = m_segments[0].transform.localPosition;
            // Height is dropped so the range and direction are horizontal. For example, a local
            // position of (3, 1, 4) gives a start range of 5 and a direction of (0.6, 0, 0.8).
            pos.y = 0;
            m_startRange = pos.magnitude;
            m_localDirection = pos / m_startRange;
        }

        private void Update()
        {
            if (m_status != SpikeWaveStatus.DEFAULT)
            {
                // The same outward motion serves both the appear and the vanish sound. Each
                // restarts from m_startRange in DoWaveSfx and advances at m_spreadSpeed.
                m_currentSpreadDist += m_spreadSpeed * Time.deltaTime;
                // Example: a start range of 2, spread range of 20 and speed of 6 reach the end
                // after 3 s. The matching stop event is then posted once, and the status returns
                // to DEFAULT.
                if (m_currentSpreadDist > m_spreadRange)
                {
                    m_currentSpreadDist = m_spreadRange;
                    m_sfxAttachPoint.localPosition = m_currentSpreadDist * m_localDirection;

                    // end sfx
                    if (m_status == SpikeWaveStatus.SPREADING)
                    {
                        // appear sfx
                        m_waveAppearSfxStop.Post(m_sfxAttachPoint.gameObject);
                    } else if (m_status == SpikeWaveStatus.RETREATING)
                    {
                        // vanish sfx
                        m_waveVanishSfxStop.Post(m_sfxAttachPoint.gameObject);
                    }
                    m_status = SpikeWaveStatus.DEFAULT;
                }
                else 
                {
                    m_sfxAttachPoint.localPosition = m_currentSpreadDist * m_localDirection;
                }
            }
        }

        /// <summary>
        /// Hides every segment, including runtime-created ones, whenever the wave is disabled.
        /// </summary>
        private void OnDisable()
        {
            foreach (var seg in m_segments)
            {
                seg.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Relies on Init having captured m_initSfxAttachLocalPos.
        /// </summary>
        private void ResetSfxAttackPoint()
        {
            m_currentSpreadDist = m_startRange;
            m_sfxAttachPoint.localPosition = m_initSfxAttachLocalPos;
        }

        public void Init(float spreadSpeed, Event waveAppearSfx, Event waveAppearSfxStop, 
            Event waveVanishSfx, Event waveVanishSfxStop, Transform[] boundingWalls)
        {
            m_spreadSpeed = spreadSpeed;

            // Captured once so ResetSfxAttackPoint can return the point here each time a sound
            // starts.
            m_initSfxAttachLocalPos = m_sfxAttachPoint.localPosition;
            
            m_waveAppearSfx = waveAppearSfx;
            m_waveAppearSfxStop = waveAppearSfxStop;
            
            m_waveVanishSfx = waveVanishSfx;
            m_waveVanishSfxStop = waveVanishSfxStop;

            m_boundingWalls = boundingWalls;

            foreach (var seg in m_segments)
            {
                seg.gameObject.SetActive(false);
                seg.Init(m_boundingWalls);
            }

            m_indicator.gameObject.SetActive(false);
            // The indicator is clipped against the same walls as the segments.
            m_indicatorVfxClip.Setup(m_boundingWalls);
        }

        /// <summary>
        /// Casts a horizontal ray from this object toward the first segment and uses the distance
        /// that RaySphereIntersectLargerDist returns against the stop sphere as the spread limit.
        /// </summary>
        private void ComputeSpreadRange()
        {
            var sphereOrigin = transform.position; // sphere center 
            var rayOrigin = sphereOrigin.XZ(); // ray origin
            var rayDirection = (m_segments[0].transform.position - sphereOrigin).XZ(); // ray direction

            var capsuleCenter = (m_stopSpreadSphere.transform.position + m_stopSpreadSphere.center).XZ();
            var capsuleRadius = m_stopSpreadSphere.radius;
            
            var distToCapsule = RaySphereUtils.RaySphereIntersectLargerDist(rayOrigin, rayDirection, 
                capsuleCenter, capsuleRadius);

            // Capped at MAX_SPREAD_RANGE; for example, a sphere reaching 80 units away still gives
            // 50.
            m_spreadRange = Mathf.Min(distToCapsule, MAX_SPREAD_RANGE);
        }

        private void ComputeNumSpreadSegs(float segLength)
        {
            // Counts the segments needed to cover the distance past the start range, rounding up
            // with a minimum of 1. For example, spread 20, start 2 and length 4 give ceil(4.5) =
            // 5. A spread at or below the start range also gives 1.
            var numSegs = Mathf.CeilToInt((m_spreadRange - m_startRange) / segLength);
            m_numSpreadSegs = numSegs > 1 ? numSegs : 1;
        }

        private void ResizeIndicatorVFX(float segLength, float deltaWidthScale)
        {
            // The indicator sits one segment beyond the last spread segment. With 5 segments,
            // length 4, start 2 and a width step of 0.1, its width is 1 × (1 + 0.5) = 1.5. It
            // spans 22 to 26, and its far-end width is 1.5 × 26 / 22 ≈ 1.77.
            var indicatorWidth = START_HIT_BOX_WIDTH * (1.0f + m_numSpreadSegs * deltaWidthScale);
            var indicatorStartRange = m_startRange + m_numSpreadSegs * segLength;
            var indicatorEndRange = indicatorStartRange + segLength;
            var indicatorRangeWidth = indicatorWidth * indicatorEndRange / indicatorStartRange;
            var indicatorRange = indicatorEndRange;
            // The effect's Size is the far-end distance, which is 26 in that example.
            m_indicator.SetFloat(VFX_SIZE_HASH, indicatorRange);
            
            // The X scale divides the far-end width by the mesh width times the range, giving 1.77
            // / (0.5 × 26) ≈ 0.14 in that example.
            m_indicator.transform.localScale = new Vector3(indicatorRangeWidth / (INDICATOR_VFX_WIDTH * indicatorRange), 1.0f, 1.0f);
        }

        /// <summary>
        /// Order matters: the segment count needs the new spread range, and the indicator needs the
        /// new count.
        /// </summary>
        public void Setup(float segLength, float deltaWidthScale)
        {
            ComputeSpreadRange();
            ComputeNumSpreadSegs(segLength);
            ResizeIndicatorVFX(segLength, deltaWidthScale);
        }

        public void ShowIndicator()
        {
            m_indicator.gameObject.SetActive(true);
        }

        public void HideIndicator()
        {
            m_indicator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows a segment for lifetime seconds, then starts the segment's own disable sequence as
        /// a coroutine on this wave.
        /// </summary>
        private IEnumerator DoSingleSegment(int index, float lifetime)
        {
            m_segments[index].gameObject.SetActive(true);
            yield return new WaitForSeconds(lifetime);
            
            StartCoroutine(m_segments[index].DoDisableSequence());
        }

        /// <summary>
        /// Posts the appear sound and sets SPREADING. After lifetime, it resets the attach point,
        /// posts the vanish sound and sets RETREATING. Update posts the matching stop event when
        /// the point reaches m_spreadRange.
        /// </summary>
        private IEnumerator DoWaveSfx(float lifetime)
        {
            ResetSfxAttackPoint();
            
            m_waveAppearSfx.Post(m_sfxAttachPoint.gameObject);
            m_status = SpikeWaveStatus.SPREADING;

            yield return new WaitForSeconds(lifetime);

            ResetSfxAttackPoint();

            m_waveVanishSfx.Post(m_sfxAttachPoint.gameObject);
            m_status = SpikeWaveStatus.RETREATING;
        }
        
        /// <summary>
        /// Example: 5 segments with a 0.2 s gap and 1 s lifetime turn segment i on at 0.2·i s and
        /// start its disable at 0.2·i + 1 s. The coroutine itself ends after the last gap, at 1.0
        /// s.
        /// </summary>
        public IEnumerator SpreadWave(float segLength, float deltaWidthScale, float segLifetime, float segTimingGap)
        {
            // Missing segments are created before any is switched on, because the loop below
            // indexes up to m_numSpreadSegs - 1.
            PrepareSegments(m_numSpreadSegs, segLength, deltaWidthScale);
            StartCoroutine(DoWaveSfx(segLifetime));
            
            for (var i = 0; i < m_numSpreadSegs; i++)
            {
                StartCoroutine(DoSingleSegment(i, segLifetime));
                yield return new WaitForSeconds(segTimingGap);
            }
        }
        
        public void PrepareSegments(int numSegments, float segLength, float deltaWidthScale)
        {
            // Only indices from the current list length upward are created, so existing segments
            // keep their position and width. For example, a list of 3 and a request for 5 create
            // indices 3 and 4.
            for (int i = m_segments.Count; i < numSegments; i++)
            {
                // Segment i sits i segment lengths beyond the start range; with start 2 and length
                // 4, index 3 lands at distance 14.
                var localPos = (m_startRange + i * segLength) * m_localDirection;
                var newSeg = Instantiate(m_segPrefab, m_segPrefabParentTransform);
                newSeg.transform.localPosition = localPos;
                newSeg.Init(m_boundingWalls);
                // Width grows linearly with the index, matching the 1 + n × deltaWidthScale used
                // for the indicator.
                newSeg.ResizeWidth(1.0f + i * deltaWidthScale);
                newSeg.gameObject.SetActive(false);
                m_segments.Add(newSeg);
            }
        }

        /// <summary>
        /// Stops both sounds at once but leaves the status unchanged, so Update may still post a
        /// stop event later.
        /// </summary>
        public void HardStopSfx()
        {
            m_waveAppearSfx.Stop(m_sfxAttachPoint.gameObject);
            m_waveVanishSfx.Stop(m_sfxAttachPoint.gameObject);
        }
    }
}
