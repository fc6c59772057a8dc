using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Interactions;
using Oblelin.Game.Interactions.InteractionRequirements;
using Oblelin.Game.UI;
using General.DataStructures;
using Game.General.Scripts.New_Interactions;
using Game.General.Scripts.Player.Base;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Interactions
{
    /// <summary>
    /// Represents an object that can be interacted with, which is composed of an interaction executor and an interaction visual.
    /// </summary>
    [RequireComponent(typeof(Collider), typeof(ReferenceMonoComponent))]
    public class InteractableObject : MonoBehaviour, IContextualInteraction
    {
        /// <summary>
        /// If next 2 collections are not empty, then run action logics and run action configs.
        /// <para/>
        /// Action logics are typically run before any other logic, and action configs are usually used for cinematic sequences.
        /// </summary>
        [SerializeField] private List<ActionLogic> m_actionLogics = new();
        
        /// <summary>
        /// Run in list order together with m_actionLogics when the interaction starts, after the
        /// logics have run.
        /// </summary>
        [SerializeField] private List<ActionConfig> m_actions = new();
        
        /// <summary>
        /// If next 2 collections are not empty, then run action logics and run action configs.
        /// <para/>
        /// Action logics are typically run before any other logic, and action configs are usually used for cinematic sequences.
        /// </summary>
        [SerializeField] private List<ActionLogic> m_actionLogicsOnFinish = new();
        
        /// <summary>
        /// Run when the executor raises OnFinished, after the end sound plays and before
        /// ON_INTERACT_FINISHED is dispatched.
        /// </summary>
        [SerializeField] private List<ActionConfig> m_actionsOnFinish = new();
        
        [SerializeField] private BaseInteractionExecutor m_interactionExecutor;
        [SerializeField] private BaseInteractionView m_interactionVisual;
        /// <summary>
        /// If true, then the interactable is interactable.
        /// </summary>
        [SerializeField] private bool m_isInteractableFromStart = true;
        [SerializeField] private InteractionSound m_interactionSound;
        
        [SerializeField] private bool m_isDroneInteraction;
        
        /// <summary>
        /// If true, container object will be ref component on some ecs entity excluded from subscene in hierarchy.
        /// 
        /// Somehow for these objects we can't 'just' use Awake or Start to initialize interactable and expect to have ECS entity.
        /// After some testing I didn't managed to find out proper order how ECS entities are being initialized on scene load.
        /// </summary>
        [SerializeField] private bool m_expectContainerObject;
        /// <summary>
        /// When set, initialization waits for this object's entity to be ready, and its
        /// InteractionTooltipSelectableObject drives tooltip show and hide.
        /// </summary>
        [SerializeField] private GameObject m_containerObject;
        [SerializeField] private bool m_isZoneObject = true;
        [SerializeField] private Vector3 m_uiOffset = new Vector3(0, 0, 0);
        [SerializeField] private Vector3 m_minimapOffset = new Vector3(0, 0, 0);

        /// <summary>
        /// Set by SetContext and cleared by ResetContext; it stays null until a provider is given.
        /// </summary>
        private object m_interactionContext;
        private InteractionTooltipSelectableObject m_selectableObject;
        
        private ReferenceMonoComponent m_referenceMonoComponent;
        
        private bool m_isInteractable = true;

        public bool IsInited { get; private set; }

        /// <summary>
        /// Determines whether the object can be interacted with.
        /// If this value is false, the object cannot be interacted with at all.
        /// </summary>
        public bool CanExecute => m_interactionExecutor.CanExecute();

        /// <summary>
        /// A fresh list is built on every read, and each requirement's IsMet is evaluated again.
        /// </summary>
        public IReadOnlyList<BaseInteractionRequirement> UnmetRequirements => m_interactionExecutor.RequirementContainer.GetUnmetRequirements();

        public InteractionType InteractionType => m_interactionExecutor.InteractionType;
        
        public BuildingConsoleType BuildingConsoleType => m_interactionExecutor.BuildingConsoleType;
        
        public Vector3 UIPosition => transform.position + m_uiOffset;

        /// <summary>
        /// The offset is rotated with the object, unlike m_uiOffset which is added in world space.
        /// </summary>
        public Vector3 MinimapPosition => transform.position + transform.rotation * m_minimapOffset;
        
        /// <summary>
        /// Determines is interaction available for usage when player piloting the drone.
        /// </summary>
        public bool IsDroneInteraction => m_isDroneInteraction;

        /// <summary>
        /// All of these forward to the executor, so they must not be read while
        /// m_interactionExecutor is unassigned.
        /// </summary>
        public ConfigId ConfigId => m_interactionExecutor.ConfigId;

        public string ActionName => SingletonScriptableObject<GlobalUIConfig>.Instance.GetInteractionName(InteractionType);

        public string ObjectName => m_interactionExecutor.ObjectName;

        public uint APCost => m_interactionExecutor.APCost;

        /// <summary>
        /// An AP cost of 0 means the interaction is free.
        /// </summary>
        public bool HasCost => APCost != 0;
        
        public InteractionViewState ViewState { get; private set; }
        
        public bool HasContainerObject => m_containerObject != null;
        public GameObject ContainerObject
        {
            get => m_containerObject;
            // Assigning a container always subscribes for its entity initialization, even if one
            // was already set, so initialization runs again once that entity is ready.
            set
            {
                m_containerObject = value;
                InitInteractable();
            }
        }

        /// <summary>
        /// Determines whether the interactable object is currently interactable.
        /// If this value is false, the object cannot be interacted with at all.
        /// </summary>
        public bool IsInteractable
        {
            get => m_isInteractable;
            // Dispatches ON_INTERACTABLE_ACTIVE_CHANGED on every assignment, even when the value
            // does not change.
            set
            {
                m_isInteractable = value;
                
                OnInteractableActiveStateChanged(m_isInteractable);
            }
        }

        public object InteractionContext => m_interactionContext;
        public UniqueId UniqueId => m_referenceMonoComponent.Value;

        #region Init/Deinit
        
        private void Awake()
        {
            m_referenceMonoComponent = GetComponent<ReferenceMonoComponent>();
            // Broadcasts the starting active state, so listeners see each object once on Awake.
            IsInteractable = m_isInteractableFromStart;
        }

        private void OnEnable()
        {
            m_interactionExecutor.OnFinished += OnFinished;
            
            // The executor subscription comes before initialization, so a finish raised during
            // Init still reaches OnFinished.
            InitInteractableOnEnable();
        }

        private void OnDisable()
        {
            m_interactionExecutor.OnFinished -= OnFinished;

            // m_selectableObject is only set in the container path, so it is null for objects
            // initialized directly.
            if (m_selectableObject != null)
            {
                m_selectableObject.OnSelected -= OnSelected;
                m_selectableObject.OnUnselected -= OnUnselected;
            }

            // Disabling always reports the object as inactive, whatever IsInteractable holds.
            OnInteractableActiveStateChanged(false);
            
            InteractableObjectContainer.Deregister(this);
        }

        private void OnDestroy()
        {
            EventBus.Dispatch(InteractionEvents.ON_INTERACTABLE_DESTROYED, this);
        }

        private void InitInteractableOnEnable()
        {
            // Objects that expect a container wait for the ContainerObject setter, so skipping
            // here avoids a second Init.
            if (m_expectContainerObject)
            {
                // Hack to prevent duplicated initializations
                if (IsInited)
                {
                    if (m_selectableObject != null)
                    {
                        m_selectableObject.OnSelected -= OnSelected;
                        m_selectableObject.OnUnselected -= OnUnselected;
                        m_selectableObject.OnSelected += OnSelected;
                        m_selectableObject.OnUnselected += OnUnselected;
                    }

                    InteractableObjectContainer.Register(this);
                }
                return;
            }
            
            // Zone objects with a container defer Init until the container's entity exists. Only
            // this path and the setter register with InteractableObjectContainer.
            if (m_isZoneObject && HasContainerObject)
            {
                EntityRefHandlerInitRegistry.AddListener(m_containerObject, ContainerObjectInitialized);
                return;
            }
            
            m_interactionExecutor.Init(this);
            m_interactionVisual?.Init(this);
            IsInited = true;
        }

        private void InitInteractable()
        {
            EntityRefHandlerInitRegistry.AddListener(m_containerObject, ContainerObjectInitialized);
        }

        /// <summary>
        /// Runs Init, hooks tooltip selection, registers the object, then unsubscribes so a later
        /// entity initialization does not repeat this.
        /// </summary>
        private void ContainerObjectInitialized((Entity entity, GameObject gameObject) data)
        {
            m_interactionExecutor.Init(this);
            m_interactionVisual?.Init(this);

            m_selectableObject = m_containerObject.GetComponent<InteractionTooltipSelectableObject>();
            if (m_selectableObject != null)
            {
                m_selectableObject.OnSelected += OnSelected;
                m_selectableObject.OnUnselected += OnUnselected;
            }
            
            InteractableObjectContainer.Register(this);
            EntityRefHandlerInitRegistry.RemoveListener(m_containerObject, ContainerObjectInitialized);
            IsInited = true;
        }

        /// <summary>
        /// Spends what the requirements cost. Callers check CanExecute first, because consuming
        /// does not recheck.
        /// </summary>
        public void ProcessRequirements()
        {
            m_interactionExecutor.ConsumeRequirements();
        }

        public void Interact(MapNullable<BaseCharacterLogic> character)
        {
            // Visual feedback and start actions run before the executor starts, because an
            // executor may finish synchronously and trigger the on-finish actions.
            OnStarted();
            
            m_interactionExecutor.OnInteractStart(character);
            m_interactionSound.PlayStart();
        }

        public void OnInteractFailed()
        {
            m_interactionExecutor.OnInteractFailed();
            m_interactionSound.PlayFailed();
        }
        
        public void ChangeViewState(InteractionViewState state)
        {
            // Before Init the visual has no renderers, so state changes are dropped and ViewState
            // is left as it was.
            if(!IsInited)
            {
                return;
            }
            
            // The visual receives the previous state before ViewState is overwritten.
            m_interactionVisual?.ChangeState(ViewState, state);
            ViewState = state;
            EventBus.Dispatch(InteractionEvents.ON_INTERACTABLE_VIEW_STATE_CHANGED, this);
        }
        
        #endregion

        #region Event handlers

        private void OnInteractableActiveStateChanged(bool active)
        {
            EventBus.Dispatch(InteractionEvents.ON_INTERACTABLE_ACTIVE_CHANGED, (this, active));
        }

        private void OnStarted()
        {
            m_interactionVisual?.OnInteracted();
            
            ExecuteActions();

            EventBus.Dispatch(InteractionEvents.ON_INTERACT_STARTED, this);
        }

        private void OnFinished()
        {
            m_interactionSound.PlayEnd();

            ExecuteActionsOnFinish();
            
            EventBus.Dispatch(InteractionEvents.ON_INTERACT_FINISHED, this);
        }

        #endregion

        #region Action system

        private void ExecuteActions()
        {
            ActionSystem.ExecuteActionLogics(gameObject, m_actionLogics);
            ActionSystem.ExecuteActionConfigs(name, m_actions);
        }

        private void ExecuteActionsOnFinish()
        {
            ActionSystem.ExecuteActionLogics(gameObject, m_actionLogicsOnFinish);
            ActionSystem.ExecuteActionConfigs(name, m_actionsOnFinish);
        }

        #endregion

        private void OnSelected()
        {
            EventBus.Dispatch(InteractionEvents.SHOW_INTERACTABLE_TOOLTIP, this);
        }

        private void OnUnselected()
        {
            EventBus.Dispatch(InteractionEvents.HIDE_INTERACTABLE_TOOLTIP, this);
        }
        
        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawWireSphere(transform.position + m_uiOffset, 0.2f);
            Gizmos.DrawSphere(MinimapPosition, 0.1f);
        }

        public void SetContext(IInteractionContextProvider provider)
        {
            m_interactionContext = provider.InteractionContext;
        }

        public void ResetContext()
        {
            m_interactionContext = null;
        }
    }
}
