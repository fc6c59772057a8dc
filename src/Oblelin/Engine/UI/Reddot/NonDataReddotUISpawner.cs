/*
 * Shows a red dot over a tagged UI element whenever ReddotManager reports that the element's tag
 * path is active. While enabled, it reacts to the manager's highlight events and to UITag add and
 * remove events. Each event re-checks NeedDot and either takes a dot from UIPool or destroys the
 * current one. On first enable, spawning waits for Start; on later enables, OnEnable spawns
 * directly. Interacting with a dot destroys it and deactivates its path, unless the path is an
 * activated branch node. Subclasses change NeedDot, TrySetDotDeactivation and SpawnDot/DestoryDot,
 * and add setup through the OnMono hooks.
 */
using System.Threading;
using UnityEngine;

namespace Oblelin.Engine.UI.Reddot
{
    public class NonDataReddotUISpawner : MonoBehaviour
    {
        [SerializeField]
        private UITag m_tag;

        /// <summary>
        /// Non-null means a dot is currently shown by this spawner. Every spawn and destroy check
        /// uses null to mean no dot.
        /// </summary>
        [SerializeField]
        protected ReddotUI m_dotInstance;

        [SerializeField]
        private ReddotUIOption m_dotOption;
        /// <summary>
        /// Keeps the first OnEnable from spawning, because Start does it after setup.
        /// </summary>
        private bool m_hasStarted = false;
        /// <summary>
        /// Token for the current non-instant hide. It is replaced on each non-instant destroy and
        /// cancelled on disable.
        /// </summary>
        private CancellationTokenSource m_dotHideTokenSource;

        public ReddotUIOption DotOption => m_dotOption;

        public UITag Tag => m_tag;

        public ReddotUI DotInstance => m_dotInstance;

		public virtual void SpawnDot(bool instant = false)
        {
            var target = DotOption.PositionTarget;

            // A missing prefab or target skips the spawn silently and leaves m_dotInstance null.
            if (m_dotInstance == null && DotOption.DotPrefab != null && target != null)
            {
                m_dotInstance = MonoSingleton<UIPool>.Instance.Get(DotOption.DotPrefab, target);
                
                if(instant)
                {
                    m_dotInstance.ShowInstant();
                }
                else
                {
                    m_dotInstance.Show();
                }
                // Setup receives the option from GetUpdatedOption, not the serialized option
                // itself.
                var option = ReddotUIOption.GetUpdatedOption(m_dotOption);
                m_dotInstance.Setup(option);

                var dotRectTransform = m_dotInstance.ReddotRectTransfrom;
                // Interacting with the dot runs OnDotInteracted.
                m_dotInstance.OnDotInteracted += OnDotInteracted;

                UIUtility.SetUIElementPosition(dotRectTransform, option.PostionOffsetType, option.DotPivot, target, option.ExtraPositionOffset);
            }
        }

        public virtual void DestoryDot(bool instant = false)
        {
            if (m_dotInstance != null)
            {
                m_dotInstance.Release();

                if (instant)
                {
                    m_dotInstance.HideInstant();
                }
                else
                {
                    // Any earlier hide is cancelled and disposed, so only the latest hide keeps a
                    // live token.
                    if (m_dotHideTokenSource != null)
                    {
                        m_dotHideTokenSource.Cancel();
                        m_dotHideTokenSource.Dispose();
                    }

                    m_dotHideTokenSource = new CancellationTokenSource();

                    m_dotInstance.Hide(m_dotHideTokenSource.Token);
                }

                // The dot goes back to the pool right after its hide starts, and the reference is
                // cleared so the next SpawnDot creates a new one.
                MonoSingleton<UIPool>.Instance.Store(m_dotInstance, instant);
                m_dotInstance = null;
            }
        }

        /// <summary>
        /// Protected wrapper so subclasses that create dots themselves can route interaction to the
        /// private handler.
        /// </summary>
        protected void NotifyInteracted() => OnDotInteracted();

        #region MonoFunctions

        private void OnEnable()
        {
            ReddotManager.OnPathHighlightActivated += OnPathHighlightActivated;
            ReddotManager.OnPathHighlightDeactivated += OnPathHighlightDeactivated;

            UITag.TaggedObjectAdded += OnTaggedObjectAdded;
            UITag.TaggedObjectRemoved += OnTaggedObjectRemoved;
            // The subclass hook runs before the spawn check, so its subscriptions, such as a data
            // source, are in place.
            OnMonoEnable();

            if(m_hasStarted)
            {
                SpawnIfContextActivated();
            }
        }

        private void Start()
        {
            m_hasStarted = true;
            // The first spawn check happens here, before OnMonoStart.
            SpawnIfContextActivated();
            OnMonoStart();
        }

        private void OnDisable()
        {
            // A pending hide is cancelled and disposed so its token does not outlive the enabled
            // period.
            if (m_dotHideTokenSource != null)
            {
                m_dotHideTokenSource.Cancel();
                m_dotHideTokenSource.Dispose();
                m_dotHideTokenSource = null;
            }

            ReddotManager.OnPathHighlightActivated -= OnPathHighlightActivated;
            ReddotManager.OnPathHighlightDeactivated -= OnPathHighlightDeactivated;

            UITag.TaggedObjectAdded -= OnTaggedObjectAdded;
            UITag.TaggedObjectRemoved -= OnTaggedObjectRemoved;


            if (m_dotInstance != null)
            {
                // For Wait-type dots, disabling counts as an interaction and can deactivate the
                // path. Other types are only removed instantly.
                if (m_dotOption.ReddotType == ReddotInteractType.Wait)
                {
                    OnDotInteracted();
                }
                else
                {
                    DestoryDot(true);
                }
            }
			
			// The subclass hook runs after the dot has been handled.
			OnMonoDisable();
		}

		protected virtual void OnMonoEnable() { }
		protected virtual void OnMonoDisable() { }
		protected virtual void OnMonoStart() { }


		public void SpawnIfContextActivated(bool instant = false)
        {
            // Nothing happens when a dot already exists, so repeated events never create
            // duplicates.
            if (NeedDot())
            {
                if (DotInstance == null)
                {
                    SpawnDot(instant);
                }
            }
        }

        protected virtual bool NeedDot()
        {
            // An activated node is enough. Otherwise the result falls back to the manager's
            // empty-context check for the same path.
            if (ReddotManager.TryGetNodeByPath(Tag.RefTag, out var nodeOption))
            {
                if (nodeOption.IsActivated)
                {
                    return true;
                }
            }

            return ReddotManager.IsDotActivateWithEmptyContext(Tag.RefTag);
        }

        #endregion MonoFunctions

        #region Reddot Event Handler

        /// <summary>
        /// The arguments are ignored, and any activation re-checks this spawner's own tag.
        /// </summary>
        private void OnPathHighlightActivated(string fullPath, object context)
        {
            SpawnIfContextActivated();
        }

        private void OnPathHighlightDeactivated(string fullPath, object context)
        {
            if (m_dotInstance != null)
            {
                // Because path deactivate notification will send once context empty, we need invoke it again once only destory leaf node
                if (NeedDot())
                {
                    return;
                }

                // Disable inactivate dot
                DestoryDot();
            }
        }

        private void OnTaggedObjectAdded(string newTag, UITag tagComponent)
        {
            // Only events for this spawner's own UITag component count.
            if(m_tag == tagComponent)
            {
                SpawnIfContextActivated();
            }
        }

        private void OnTaggedObjectRemoved(string newTag, UITag tagComponent)
        {
            if (m_tag == tagComponent)
            {
                DestoryDot();
            }
        }

        private void OnDotInteracted()
        {
            // For a path the manager does not know, nothing happens and the dot stays.
            if (ReddotManager.TryGetNodeByPath(m_tag.RefTag, out ReddotNode node))
            {
                // Branch node, cannot get destory by directly activated, only leaf node
                if (!node.IsLeafNode)
                {
                    if (node.IsActivated)
                    {
                        return;
                    }
                }

                DestoryDot();
                // The dot is destroyed first, then the path is deactivated through the overridable
                // method, which data subclasses extend with their key.
                TrySetDotDeactivation(m_tag.RefTag);
            }
        }

        #endregion Reddot Event Handler

        protected virtual bool TrySetDotDeactivation(string tag)
        {
            // The base version deactivates the path with an empty context.
            return ReddotManager.TrySetDotActivationByPathWithEmptyContext(tag, false);
        }
    }
}
