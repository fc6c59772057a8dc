/*
 * Base for components that watch one named Animator state on one layer and raise Event while a
 * coroutine observes it. Awake caches the Animator and hashes the state name. Subclasses implement
 * Track as a looping coroutine that StartTracking launches and StopTracking halts. Track uses the
 * IsInState and NotInState helpers, which compare the layer's current short name hash against the
 * stored hash.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Oblelin.Game.AnimatorEvents {
    
    [RequireComponent(typeof(Animator))]
    public abstract class AnimatorEvent : MonoBehaviour {
        
        #region Variables
        
        protected const float MIN_RANGE_VALUE = 0.0f;
        protected const float MAX_RANGE_VALUE = 1.0f;
        /// <summary>
        /// The layer is read on every state check; the state name is compared against
        /// shortNameHash, so it is matched without a layer prefix.
        /// </summary>
        [SerializeField] private int m_layerIndex;
        [SerializeField] private string m_stateName;
        
        #endregion

        #region Events

        public event Action<AnimatorEventArgs> Event;

        #endregion

        #region Properties

        protected Animator Animator { get; private set; }
        protected int LayerIndex => m_layerIndex;
        protected int StateNameHash { get; private set; }
        protected Coroutine TrackCoroutine { get; private set; }

        #endregion
        
        #region Methods
        
        protected virtual void Awake()
        {
            Animator  = GetComponent<Animator>();
            StateNameHash   = Animator.StringToHash(m_stateName);
        }

        protected abstract IEnumerator Track();

        protected virtual void Invoke(AnimatorEventArgs args)
        {
            Event?.Invoke(args);
        }

        protected bool IsInState(out AnimatorStateInfo stateInfo)
        {
            stateInfo = Animator.GetCurrentAnimatorStateInfo(LayerIndex);
            return stateInfo.shortNameHash == StateNameHash;
        }

        protected bool IsInState()
        {
            return IsInState(out _);
        }

        protected bool NotInState(out AnimatorStateInfo stateInfo)
        {
            return !IsInState(out stateInfo);
        }

        protected bool NotInState()
        {
            return !IsInState();
        }

        public virtual void StartTracking()
        {
            // Pair each call with StopTracking: the handle is overwritten, so StopTracking only
            // halts the coroutine started last.
            TrackCoroutine = StartCoroutine(Track());
        }

        public virtual void StopTracking()
        {
            StopCoroutine(TrackCoroutine);
        }
        #endregion
    }
    
    /// <summary>
    /// Empty base for payloads; each subclass carries the fields its event type reports.
    /// </summary>
    public abstract class AnimatorEventArgs { }
}
