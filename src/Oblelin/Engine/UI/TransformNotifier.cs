using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
/// <summary>
/// Notify when UI hierarchy is changed
/// </summary>
public class TransformNotifier : MonoBehaviour
{
    /// <summary>
    /// This will be called when transform's child is added or removed or flips order
    /// </summary>
    public event Action OnChildrenChanged;

    /// <summary>
    /// List of child notifier will be used to listen all child components are changed
    /// </summary>
    [SerializeField]
    TransformNotifier[] m_childNotifier = new TransformNotifier[] {  };

    /// <summary>
    /// Filled in Awake, so NotifierTransform, ChildCount and the indexer read null before Awake
    /// runs or if this object has no RectTransform.
    /// </summary>
    [NonSerialized]
    RectTransform m_rectTransform;

    public RectTransform NotifierTransform => m_rectTransform;

    public int ChildCount => m_rectTransform.childCount;

    public RectTransform this[int index]
    {
        get
        {
            // Out-of-range indexes log an error and return null rather than throwing.
            if(index < 0 || index >= m_rectTransform.childCount)
            {
                Debug.LogError($"index_{index} out of range_{m_rectTransform.childCount}");
                return null;
                }
            return m_rectTransform.GetChild(index) as RectTransform;
        }
    }

    void OnTransformChildrenChanged()
        {
            OnChildrenChanged?.Invoke();
        }

    /// <summary>
    /// Forwards a child notifier's change, so one listener here hears changes anywhere in the
    /// listed subtree.
    /// </summary>
    void NotifyChildNotifyerChanged()
    {
        OnChildrenChanged?.Invoke();
    }

    void OnEnable()
        {
        foreach (var notifier in m_childNotifier)
            notifier.OnChildrenChanged += NotifyChildNotifyerChanged;

        // Raised on enable so listeners rebuild against the current children.
        OnChildrenChanged?.Invoke();
        }

    void OnDisable()
    {
        // Unsubscribes exactly what OnEnable added, so a disabled notifier never forwards child
        // events.
        foreach (var notifier in m_childNotifier)
            notifier.OnChildrenChanged -= NotifyChildNotifyerChanged;
        OnChildrenChanged?.Invoke();
    }

    void Awake()
        {
        m_rectTransform = transform as RectTransform;
        }
    }
}
