/*
 * Contracts for the UI layer: views set up from data, optionally animated through an
 * IAnimationProcess that gathers tasks; list models, selection lists and their listeners; custom
 * EventSystem drag and drop handlers; event providers, listeners and state queries around
 * UIEventData; and widgets that show and hide asynchronously with cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Receives the same instant flag and animation process that animated setups take, so a
    /// listener can add its own task to the caller's process.
    /// </summary>
    public delegate void DataChangeDelegate(bool instant, IAnimationProcess process);

    public struct DataListIndex
    {
        public int Index;
    }

    /// <summary>
    /// Animated setup: a view may add tasks to process rather than finish at once;
    /// cancellationToken defaults to CancellationToken.None, which never cancels.
    /// </summary>
    public interface IAnimatedSetupable<TData> : IGenericSetupable
    {
        void Setup(TData data, IAnimationProcess process, bool instant, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Tasks go in through Add, and Wait returns a Task that the caller awaits.
    /// </summary>
    public interface IAnimationProcess
    {
        void Add(Task task);
        Task Wait();
    }

    public interface IClearable
    {
        void Clear(bool instant, IAnimationProcess process);
    }

    public interface IDataGettable<TData>
    {
        TData Data { get; }
    }

    public interface IDataReceiver
    {
        void RegisterDataChange(DataChangeDelegate listener);
        void ReleaseDataChange(DataChangeDelegate listener);
        bool HasData { get; }
    }

    public interface IDraggable
    {
        RectTransform RectTransform { get; }
        void Accept();
    }

    /// <summary>
    /// Adds a typed payload to IDraggable, so a drop target that knows TData can read Data without
    /// a cast.
    /// </summary>
    public interface IDraggable<TData> : IDraggable
    {
        TData Data { get; }
    }

    public interface IFloatProvider
    {
        float CurrentValue { get; }
        void Register(FloatBehaviour behaviour);
        void Release(FloatBehaviour behaviour);
    }

    /// <summary>
    /// Every list model is reorderable, so Move(from, to) always comes with Count.
    /// </summary>
    public interface IListModel : IReorderable
    {
        int Count { get; }
    }

    /// <summary>
    /// OnRemoved passes the item together with its index, and OnMoved passes both positions.
    /// </summary>
    public interface IListModelListener<TData>
    {
        void OnAdded(TData data);
        void OnRemoved(TData data, int index);
        void OnMoved(TData data, int from, int to);
    }

    /// <summary>
    /// Disposable: the owner of a list view model must call Dispose. SetIndexes takes a function
    /// that maps one index to another.
    /// </summary>
    internal interface IListViewModel : IDisposable
    {
        void Update(int index);
        void SetIndexes(Func<int, int> getIndex);
    }

    /// <summary>
    /// Custom EventSystem handler: Unity's input modules do not call it, so code must raise it
    /// through ExecuteEvents with its own callback.
    /// </summary>
    public interface IPointerRightClickHandler : IEventSystemHandler
    {
        void OnPointerRightClick(PointerEventData eventData);
    }

    public interface IPooled
    {
        void OnStore();
    }

    /// <summary>
    /// Like the right-click handler, these three potential-drop handlers are raised only by code
    /// that executes them itself.
    /// </summary>
    public interface IPotentialDropEnterHandler : IEventSystemHandler
    {
        void OnPotentialDropEnter(PointerEventData eventData);
    }

    public interface IPotentialDropExitHandler : IEventSystemHandler
    {
        void OnPotentialDropExit(PointerEventData eventData);
    }

    public interface IPotentialDropMoveHandler : IEventSystemHandler
    {
        void OnPotentialDropMove(PointerEventData eventData);
    }

    public interface IRefreshable
    {
        void Refresh(IAnimationProcess process, bool instant);
    }

    public interface IReorderable
    {
        void Move(int from, int to);
    }

    /// <summary>
    /// Selected is an untyped object, so callers cast it; instant defaults to false in each
    /// selecting method.
    /// </summary>
    public interface ISelectionList
    {
        void Select(int index, bool instant = false);
        void SelectWithoutNotify(int index, bool instant = false);
        void Deselect(bool instant = false);
        bool HasSelected { get; }
        int SelectedIndex { get; }
        object Selected { get; }
        event Action<int, bool> OnSelect;
        event Action<int> OnAdded;
        event Action<int> OnRemoved;
        event Action OnSort;
        int Count { get; }
        void Setup<TComponent>(TComponent component, int index) where TComponent : Component;
        void ISetup<TComponent>(TComponent component, int index) where TComponent : Component;
        void SelectFirst(bool instant = false);
    }

    public interface ISetupable<TData> : IGenericSetupable
    {
        void Setup(TData data);
    }

    public interface ISimpleReactor
    {
        void SetState(UIEventData evtData);
    }

    public interface ITargetReactor
    {
        UnityEngine.Object Target { get; }
    }

    public interface ITargetsReactor
    {
        UnityEngine.Object[] Targets { get; }
    }

    public interface ITweenReactor
    {
        Tween GetTweenForEvent(UIEventData evtData);
    }

    /// <summary>
    /// Built-in providers report a UIEvent flag mask, while custom ones report the Type of an extra
    /// enum.
    /// </summary>
    public interface IUIBuiltinEventProvider : IUIEventProvider
    {
        UIEvent BuiltInEvents { get; }
    }

    public interface IUICustomEventProvider : IUIEventProvider
    {
        Type AdditionalEvents { get; }
    }

    public interface IUIElement
    {
        IUIElementInstance Create(Transform parent);
    }

    public interface IUIElementInstance
    {
        RectTransform RectTransform { get; }
        void Destroy();
    }

    public interface IUIElementInstanceIndex
    {
        int ElementIndex { get; set; }
    }

    public interface IUIElementList
    {
        RectTransform PrefabRect { get; }
        int Count { get; }
        IUIElement this[int index] { get; }
        event Action Updated;
    }

    public interface IUIElementListView
    {
        void Setup(IUIElementList list);
    }

    public interface IUIElementSelectableList : IUIElementList
    {
        void Select(int index);
    }

    public interface IUIEventListener
    {
        void ReceiveEvent(UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken = default);
    }

    public interface IUIEventProvider
    {
        UIEventDispatcher LinkedDispatcher { get; }
    }

    /// <summary>
    /// State is kept per enum type id: UIEvent overloads check built-in flags, int overloads check
    /// a custom enum by typeId and value, and the generic forms require an unmanaged enum.
    /// </summary>
    public interface IUIEventState
    {
        bool ContainsMask(UIEventMask mask);
        bool ContainsMask(int typeId, int mask);
        bool IsActive(UIEvent evt);
        bool IsActive(int typeId, int evt);
        bool IsActive<TEnum>(TEnum evt) where TEnum : unmanaged, Enum;
        /// <summary>
        /// Try pattern: returns false when no state exists for typeId.
        /// </summary>
        bool TryGetState(int typeId, out int state);
        T GetState<T>() where T : struct, Enum;
    }

    /// <summary>
    /// Cancel returns nothing, while CancelWait returns a Task the caller can await.
    /// </summary>
    public interface IUIProcess
    {
        bool Finished { get; }
        CancellationToken Token { get; }
        void Cancel();
        Task CancelWait();
    }

    /// <summary>
    /// Show and Hide are asynchronous and cancellable, while ShowInstant and HideInstant are
    /// synchronous; IsShowing and Busy report current state.
    /// </summary>
    public interface IUIWidget
    {
        event Action Shown;
        event Action Hidden;
        bool IsShowing { get; }
        bool Busy { get; }
        void ShowInstant();
        void HideInstant();
        Task Show(CancellationToken cancellationToken = default);
        Task Hide(CancellationToken cancellationToken = default);
        void AddChild(UIWidget child);
        void RemoveChild(UIWidget child);
    }

    public interface IValidable
    {
        bool IsValid();
    }

    public interface IViewComparer<TCompareData> : IViewComparer
    {
        void Clear(bool instant, IAnimationProcess process);
        void Compare(TCompareData compareData, bool instant, IAnimationProcess process);
    }

    public interface IViewFilter<TData>
    {
        void SetFilterData(TData data);
        void ClearFilterData();
    }

    /// <summary>
    /// Serializable so Duration and Ease can be edited in the Unity inspector and handed to a
    /// DOTween tween.
    /// </summary>
    [Serializable]
    public struct SimpleTweenParameter
    {
        public float Duration;
        public Ease Ease;
    }
}
