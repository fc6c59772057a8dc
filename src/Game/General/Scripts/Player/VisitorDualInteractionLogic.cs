/*
 * Pairs two visitors for a timeline-driven conversation: when another visitor enters the trigger,
 * a 20% roll, a line-of-sight ray and both being free make this one the inviter and put both into
 * InteractWithVisitor. StartDualInteraction then picks a random timeline, binds the inviter and
 * receiver tracks to the two animators, plays it and waits until the director stops, and
 * FinishDualInteraction returns both to NoInteraction. The component also keeps one reserved
 * VisitorInteractable, released on reset or disable, and a player interaction path that clears
 * both partners first.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Game.Visitor;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Game.General.Scripts.Player
{
    public class VisitorDualInteractionLogic : MonoBehaviour
    {
        [SerializeField] List<TimelineAsset> m_timelineAssets = new();
        [SerializeField] TriggerCallback m_triggerCallback;

        const string RECEIVER_TRACK = "ReceiverTrack";
        const string INVITER_TRACK = "InviterTrack";
        const float TALK_CHANCE = 0.2f;
        const float RECAST_CHECK_DISTANCE = 10f;
        private readonly static Vector3 RAY_OFFSET = new Vector3(0, 0.5f, 0);

        VisitorInteractable m_reservedInteractable;

        CancellationTokenSource m_dualInteractionToken;

        public VisitorLogic Owner { get; set; }
        public Animator Animator { get; set; }
        public bool IsInteracting { get; set; }
        public VisitorInteractState InteractionState { get; set; }
        public bool IsInviter { get; set; }
        public VisitorDualInteractionLogic DualPartner { get; set; }
        public PlayableDirector Director { get; set; }
        public Task CurrentTask { get; set; }

        /// <summary>
        /// Director stays null without a PlayableDirector; only ResetInteraction checks for that.
        /// </summary>
        void Awake()
        {
            Director = GetComponent<PlayableDirector>();

            m_triggerCallback.OnEnter += OnEnter;
        }

        /// <summary>
        /// Releases any reserved interactable so it does not stay reserved by a disabled visitor,
        /// and clears the interaction state.
        /// </summary>
        void OnDisable()
        {
            FreeInteractable();
        }

        void OnDestroy()
        {
            m_triggerCallback.OnEnter -= OnEnter;

            // Cancelling ends a pending StartDualInteraction wait before the source is disposed.
            if (m_dualInteractionToken != null)
            {
                m_dualInteractionToken.Cancel();
                m_dualInteractionToken.Dispose();
                m_dualInteractionToken = null;
            }
        }

        void OnEnter(Collider other)
        {
            // No pairing without an owner or while the agent is crossing an off-mesh link.
            if (Owner == null || (Owner.NavMeshAgent != null && Owner.NavMeshAgent.isOnOffMeshLink)) { return; }
            var visitorInteractionLogic = other.GetComponent<VisitorDualInteractionLogic>();
            if (visitorInteractionLogic == null) { return; }

            // The non-short-circuit & evaluates every condition, including the raycast, on each
            // entry. When both visitors detect each other, whichever runs first sets both states,
            // so the other sees InteractWithVisitor and does not pair again.
            if (Random.Range(0f, 1f) < TALK_CHANCE
                & CheckRaycast(other.transform)
                & InteractionState == VisitorInteractState.NoInteraction
                & visitorInteractionLogic.InteractionState == VisitorInteractState.NoInteraction)
            {
                IsInviter = true;
                DualPartner = visitorInteractionLogic;
                visitorInteractionLogic.DualPartner = this;
                visitorInteractionLogic.InteractionState = InteractionState = VisitorInteractState.InteractWithVisitor;
            }
        }

        public void ResetInteraction()
        {
            FreeInteractable();
            InteractionState = VisitorInteractState.NoInteraction;
            IsInviter = false;
            DualPartner = null;
            if (Director != null) { Director.Stop(); }
        }

        /// <summary>
        /// Passing false releases the reservation but keeps the current interaction state.
        /// </summary>
        public void FreeInteractable(bool resetInteractionState = true)
        {
            if (m_reservedInteractable)
            {
                m_reservedInteractable.Free();
                m_reservedInteractable = null;
            }

            if (resetInteractionState) { InteractionState = VisitorInteractState.NoInteraction; }
        }

        /// <summary>
        /// Picks a random timeline and binds only the inviter track to this visitor's animator.
        /// </summary>
        public void InteractWithPlayer()
        {
            foreach (var track in GetTracks())
            {
                var trackName = track.name;

                if (trackName == INVITER_TRACK) { Director.SetGenericBinding(track, Animator); }
            }

            Director.Play();
        }

        /// <summary>
        /// The partner is reset first so it does not stay paired with a visitor that moved on to
        /// the player.
        /// </summary>
        public void OnInteractWithPlayer()
        {
            if (DualPartner != null) { DualPartner.ResetInteraction(); }

            ResetInteraction();

            InteractionState = VisitorInteractState.InteractWithPlayer;
        }

        /// <summary>
        /// GetTracks assigns the playable asset as a side effect, so it must run before binding;
        /// DualPartner must be set.
        /// </summary>
        public async Task StartDualInteraction()
        {
            foreach (var track in GetTracks())
            {
                var trackName = track.name;

                if (trackName == INVITER_TRACK) { Director.SetGenericBinding(track, Animator); }

                if (trackName == RECEIVER_TRACK) { Director.SetGenericBinding(track, DualPartner.GetComponent<Animator>()); }
            }

            Director.Play();

            // Stored so OnDestroy can cancel the wait below.
            m_dualInteractionToken = new CancellationTokenSource();

            // The wait ends as soon as the director is no longer playing, whether the timeline
            // finished or was stopped.
            await TaskUtils.WaitUntil(() => Director.state != PlayState.Playing, m_dualInteractionToken.Token);
        }

        public void FinishDualInteraction()
        {
            // Unity's null check also treats a destroyed partner as absent.
            if (!DualPartner) { return; }

            if (m_dualInteractionToken != null)
            {
                m_dualInteractionToken.Dispose();
                m_dualInteractionToken = null;
            }

            DualPartner.InteractionState = InteractionState = VisitorInteractState.NoInteraction;
            IsInviter = false;
        }

        /// <summary>
        /// The reservation is released through FreeInteractable, from ResetInteraction or
        /// OnDisable.
        /// </summary>
        public void ReserveInteractable(VisitorInteractable interactable)
        {
            m_reservedInteractable = interactable;
            m_reservedInteractable.Reserve();
        }

        IEnumerable<TrackAsset> GetTracks()
        {
            // The int overload excludes the maximum, so three timelines give an index from 0 to 2;
            // an empty list makes the indexing throw.
            var randomTimelineIndex = Random.Range(0, m_timelineAssets.Count);
            var timelineAsset = m_timelineAssets[randomTimelineIndex];

            Director.playableAsset = timelineAsset;

            var timelineAssetInfo = Director.playableAsset as TimelineAsset;
            return timelineAssetInfo.GetOutputTracks();
        }

        /// <summary>
        /// Casts from half a unit above this visitor toward the target, flattened by XZ, up to 10
        /// units against this object's layer only, ignoring triggers; true only when the first hit
        /// is the target itself.
        /// </summary>
        bool CheckRaycast(Transform target)
        {
            var rayDirection = (target.position - transform.position).XZ().normalized;

            if (Physics.Raycast(new Ray(transform.position + RAY_OFFSET, rayDirection)
                    , out var hit, RECAST_CHECK_DISTANCE, 1 << gameObject.layer, QueryTriggerInteraction.Ignore)
                && hit.transform == target)
            {
                return true;
            }

            return false;
        }
    }
}
