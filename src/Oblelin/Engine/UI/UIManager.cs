/*
 * Keeps a stack of UI screens and runs each change to it (push, set, switch, pop, pop back to,
 * clear) as one async operation that first awaits the one before. Each public operation replaces
 * the shared CancellationTokenSource, cancelling the previous token, and stores its task in
 * m_currentOperation, which IsBusy and the next operation read. Screens are taken from and given
 * back to one of two containers, picked by whether the type derives from WorldSpaceUIScreen. After
 * a stack change, NotifyScreenChanged informs the top screen, every stacked screen and outside
 * listeners. Each frame, Update sets the UI camera and the canvas render mode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Cinemachine;
using Oblelin.Engine.Events;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Oblelin.Engine.UI
{
	/// <summary>
	/// Through ICancelHandler, OnCancel passes a cancel to the top screen.
	/// </summary>
	public class UIManager : MonoSingleton<UIManager>, ICancelHandler
	{
		[SerializeField]
		private UIPool        m_pool;
		[SerializeField]
		private Canvas        m_rootCanvas;
		[SerializeField]
		private Camera        m_uiCamera;
		[SerializeField]
		private RectTransform m_dragAndDropContainer;
		/// <summary>
		/// Handed to LazySceneManager.Prepare by PrepareUIScenes, in player builds only.
		/// </summary>
		[SerializeField]
		private UnityEngine.AddressableAssets.AssetReference[] m_sceneDependencies;

		/// <summary>
		/// Used for screens that are not WorldSpaceUIScreen; PushScreen and StoreScreen choose
		/// between this and m_worldSpaceContainer by type.
		/// </summary>
		[SerializeField]
		private UIScreenContainer m_screenContainer;
		[SerializeField]
		private UIScreenContainer m_worldSpaceContainer;

		[SerializeField]
		private CanvasGroup m_screensCanvasGroup;
		[SerializeField]
		private float       m_fadeDuration = 1.0f;

		/// <summary>
		/// The top of the stack is CurrentScreen; Screens enumerates it from top to bottom, the
		/// order in which items would be popped.
		/// </summary>
		private Stack<UIScreen> m_screens = new Stack<UIScreen>();
		public Canvas RootCanvas => m_rootCanvas;
		public Camera UICamera => m_uiCamera;
		public RectTransform DragAndDropContainer => m_dragAndDropContainer;
		public UIScreen      CurrentScreen        => m_screens.Count > 0 ? m_screens.Peek() : null;

		public event Action<UIScreen> CurrentScreenChanged;

		public IReadOnlyCollection<UIScreen> Screens    => m_screens;
		public int                           StackSize  => m_screens.Count;
		public bool                          IsBoostEnabled() => m_isBoostEnabled;


		/// <summary>
		/// Starts as a completed task, so the first operation's await continues at once.
		/// </summary>
		private Task m_currentOperation = Task.CompletedTask;
		/// <summary>
		/// True only while the last started operation has not finished in any way.
		/// </summary>
		public  bool IsBusy => m_currentOperation != null && !(m_currentOperation.IsCompleted || m_currentOperation.IsFaulted || m_currentOperation.IsCanceled);

		public RectTransform ScreenContainer => (RectTransform)m_screenContainer.transform;

		/// <summary>
		/// Tests only the top screen; IsOpen searches the whole stack.
		/// </summary>
		public static bool IsCurrent<T>() where T : UIScreen => Instance.CurrentScreen is T;

		public void SetScreensActive(bool value)
		{
			int alphaTarget = value ? 1 : 0;
			// SetUpdate(true) runs the DOTween fade on unscaled time, so it still plays while
			// Time.timeScale is 0.
			m_screensCanvasGroup.DOFade(alphaTarget, m_fadeDuration).SetUpdate(true);
		}

		/// <summary>
		/// Keyed by screen instance; StoreScreen invokes and removes the entry when that screen
		/// leaves the stack, and ClearTask drops any that remain.
		/// </summary>
		private Dictionary<UIScreen, Action> m_closeCallbacks = new Dictionary<UIScreen, Action>();

		/// <summary>
		/// Looked up once per screen instance; a null result is cached as well, so later pushes
		/// skip the search.
		/// </summary>
		private Dictionary<UIScreen, UICanvasLayeringController> m_canvasLayers = new Dictionary<UIScreen, UICanvasLayeringController>();

		private void Start()
		{
			// Keeps the manager's GameObject, and with it the screen stack, across scene loads.
			DontDestroyOnLoad(this);
		}

		public void PrepareUIScenes()
		{
			if (!Application.isEditor)
			{
				for (int i = 0; i < m_sceneDependencies.Length; ++i)
				{
					LazySceneManager.Instance.Prepare(m_sceneDependencies[i]);
				}
			}
		}

		#region MonoBehavior

		protected override void OnMonoDestroy()
		{
			base.OnMonoDestroy();
			// Cancels the running operation's token so tasks holding it see the cancellation when
			// the manager is destroyed.
			if(m_currentOperationCancellation != null)
			{
				m_currentOperationCancellation.Cancel();
				m_currentOperationCancellation.Dispose();
			}
		}

		#endregion // MonoBehavior

		#region API

		public bool IsOpen<TScreen>() where TScreen : UIScreen
		{
			foreach(var screen in Screens)
			{
				if(screen is TScreen)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the topmost matching screen, or false with null.
		/// </summary>
		public bool IsOpen<TScreen>(out TScreen resultScreen) where TScreen : UIScreen
		{
			foreach(var screen in Screens)
			{
				if(screen is TScreen match)
				{
					resultScreen = match;
					return true;
				}
			}

			resultScreen = default;

			return false;
		}

		public bool TryPush<T>(TransitionType transition = TransitionType.DontHide, Action<T> onOpen = null, Action onClose = null) where T : UIScreen
		{
			// A refused push still runs onClose at once, so a caller waiting for the close is not
			// left waiting.
			if(IsBusy)
			{
				onClose?.Invoke();
				return false;
			}
			Push<T>(transition, onOpen, onClose);
			return true;
		}

		/// <summary>
		/// Pushes only if idle and the top screen is TCurrent; unlike the other overload, onClose
		/// is not run on refusal.
		/// </summary>
		public bool TryPush<TCurrent, TNext>(TransitionType transition = TransitionType.DontHide, Action<TNext> onOpen = null, Action onClose = null)
			where TCurrent : UIScreen
			where TNext : UIScreen
		{
			// 중복 호출 예방을 위해, 마지막까지 Busy인지 다시 확인한다.
			if(IsBusy || !(this.CurrentScreen is TCurrent))
			{
				return false;
			}
			Push<TNext>(transition, onOpen, onClose);
			return true;
		}

		/// <summary>
		/// Does not check IsBusy: it cancels the running operation's token, and the new PushTask
		/// awaits that operation before touching the stack. Calls made before this task finishes
		/// await it in turn, since each reads m_currentOperation.
		/// </summary>
		public Task<T> Push<T>(TransitionType transition = TransitionType.DontHide, Action<T> onOpen = null, Action onClose = null) where T : UIScreen
		{
			Log($"Pushing screen {typeof(T).Name}");
			m_currentOperationCancellation = this.GetNextTokenSource(true);
			var opTask = this.PushTask(transition, onOpen, onClose, m_currentOperationCancellation.Token).UnityDebugCatch<T, Exception>();
			m_currentOperation = opTask;
			return opTask;
		}

		/// <summary>
		/// hidePrevious true hides the covered screen instantly; false leaves it visible under the
		/// new one.
		/// </summary>
		public Task<T> Push<T>(bool hidePrevious, Action<T> onOpen = null, Action onClose = null) where T : UIScreen
		{
			return Push(hidePrevious ? TransitionType.HideInstant : TransitionType.DontHide, onOpen, onClose);
		}

		/// <summary>
		/// Pops screens until one of type T is on top or the stack is empty, then pushes T if none
		/// was found.
		/// </summary>
		public Task<T> SetScreen<T>(TransitionType transition = TransitionType.HideInstant, Action<T> onOpen = null) where T : UIScreen
		{
			Log($"Set screen {typeof(T).Name}:{transition}");
			m_currentOperationCancellation = this.GetNextTokenSource(true);
			var opTask = this.SetScreenTask(transition, m_currentOperationCancellation.Token, onOpen).UnityDebugCatch<T, Exception>();
			m_currentOperation = opTask;
			return opTask;
		}

		public Task SwitchScreen<T>(bool instant = false, Action<T> onOpen = null, Action onClose = null) where T : UIScreen
		{
			// The stack must not be empty: building the log string calls CurrentScreen.GetType().
			Log($"Switch screen from {CurrentScreen.GetType()} to {typeof(T).Name}");
			m_currentOperationCancellation = this.GetNextTokenSource(true);
			var opTask = this.SwitchScreenTask(instant, onOpen, onClose, m_currentOperationCancellation.Token).UnityDebugCatch<T, Exception>();
			m_currentOperation = opTask;
			return opTask;
		}

		private async Task<T> SwitchScreenTask<T>(bool instant, Action<T> onOpen, Action onClose, CancellationToken cancellationToken) where T : UIScreen
		{
			// Read before the pop below starts; the pop reads the same previous task, because
			// m_currentOperation is replaced only after this method returns.
			var previousOperation = m_currentOperation;
			// Not awaited: the pop waits on the previous operation, and its first await after that
			// lets PushTask run next and push the new screen while the old one is still being stored.
			this.PopScreenTask(PopTransitionType.Sequential, instant, false, cancellationToken);
			await previousOperation;
			// waitPrevious is false because the previous operation was awaited just above. The pop
			// runs with notify false, so this push's NotifyScreenChanged is the only notification.
			return await Instance.PushTask(instant ? TransitionType.Instant : TransitionType.DontHide, onOpen, onClose, cancellationToken, false);
		}

		public Task PopScreen(bool instant = false)
		{
			return PopScreen(PopTransitionType.Sequential, instant);
		}

		/// <summary>
		/// Unlike Push, refuses while busy and returns a completed task; the stack must not be
		/// empty, as the log line reads CurrentScreen.name.
		/// </summary>
		public Task PopScreen(PopTransitionType transitionType, bool instant = false)
		{
			Log($"Pop screen {this.CurrentScreen.name}");
			if(IsBusy)
			{
				return Task.CompletedTask;
			}
			m_currentOperationCancellation = this.GetNextTokenSource(true);
			m_currentOperation = this.PopScreenTask(transitionType, instant, true, m_currentOperationCancellation.Token).UnityDebugCatch<Exception>();
			return m_currentOperation;
		}

		/// <summary>
		/// Pops every screen above the topmost TScreen and shows it again; logs an error and
		/// changes nothing if none is open.
		/// </summary>
		public Task PopBackTo<TScreen>(bool instant = false) where TScreen : UIScreen
		{
			Log($"Pop back to screen {typeof(TScreen).Name}");
			m_currentOperationCancellation = this.GetNextTokenSource(true);
			m_currentOperation = this.PopBackToTask<TScreen>(instant, m_currentOperationCancellation.Token).UnityDebugCatch<Exception>();
			return m_currentOperation;
		}

		public Task Clear(bool instant = false)
		{
			Log($"Close all screen");
			m_currentOperationCancellation = this.GetNextTokenSource(true);
			m_currentOperation = this.ClearTask(instant, m_currentOperationCancellation.Token).UnityDebugCatch<Exception>();
			return m_currentOperation;
		}
		#endregion // API

		#region Implementation

		[SerializeField]
		private LayerMask m_uiMask = 1 << 5;

		private CancellationTokenSource m_currentOperationCancellation;

		/// <summary>
		/// Disposes the current source, cancelling it first when cancelPrevious is true, and
		/// returns a new one that the caller stores back into m_currentOperationCancellation.
		/// </summary>
		private CancellationTokenSource GetNextTokenSource(bool cancelPrevious)
		{
			if(m_currentOperationCancellation != null)
			{
				if(cancelPrevious)
				{
					m_currentOperationCancellation.Cancel();
				}
				m_currentOperationCancellation.Dispose();
			}
			return new CancellationTokenSource();
		}

		/// <summary>
		/// Runs synchronously. The sort offset is the stack count after the push, so pushing onto a
		/// stack of two screens gives offset 3. Throws when the container returns no screen of type
		/// T.
		/// </summary>
		private T PushScreen<T>() where T : UIScreen
		{
			UIScreenContainer container = m_screenContainer;
			if(typeof(WorldSpaceUIScreen).IsAssignableFrom(typeof(T)))
			{
				container = m_worldSpaceContainer;
			}
			if(container.Get(out T screen))
			{
				Log($"adding {screen} to screen stack.");
				m_screens.Push(screen);
				if(!m_canvasLayers.TryGetValue(screen, out UICanvasLayeringController layeringController))
				{
					layeringController = screen.GetComponentInChildren<UICanvasLayeringController>();
					m_canvasLayers.Add(screen, layeringController);
				}

				if(layeringController != null)
				{
					layeringController.SetSortOffset(m_screens.Count);
				}
				
				// A failing Open is logged, and the screen stays on the stack.
				try
				{
					screen.Open();
				}
				catch(Exception ex)
				{
					Debug.LogException(ex, screen);
				}
				return screen;
			}

			throw new Exception($"Could not find prefab for screen of type {typeof(T)}");
		}

		private async Task<T> PushTask<T>(TransitionType transitionType, Action<T> onOpen, Action onClose, CancellationToken cancellationToken, bool waitPrevious = true) where T : UIScreen
		{
			// False only when the caller has already awaited the previous operation itself.
			if(waitPrevious)
			{
				Log($"Push {typeof(T)}: Waiting for previous operation: {m_currentOperation.Id}");
				await m_currentOperation;
				Log($"Push {typeof(T)}: Previous operation finished");
			}

			// 지금 켜져있는 스크린이 있으면서
			if(m_screens.Count > 0)
			{
				UIScreen nextScreen = m_screens.Peek();
				// If a T is already on top, no new instance is taken: onOpen gets the existing one
				// and onClose is not registered.
				if(nextScreen is T nextScreenAsType)
				{
					onOpen?.Invoke(nextScreenAsType);
					NotifyScreenChanged();
					return nextScreenAsType;
				}
				else
				{
					// Sequential waits for the covered screen's hide before pushing, Parallel
					// starts the hide and goes on, and every other type not listed here leaves it
					// visible.
					switch(transitionType)
					{
					case TransitionType.HideInstant:
					case TransitionType.Instant:
						nextScreen.HideInstant();
						break;
					case TransitionType.Sequential:
						await nextScreen.Hide(cancellationToken);
						break;
					case TransitionType.Parallel:
						_ = nextScreen.Hide(cancellationToken);
						break;
					default:
						break;
					}
				}
			}

			T instance = this.PushScreen<T>();

			Log($"Push {typeof(T)}: Pushed");

			if(onClose != null)
			{
				// StoreScreen runs it when this instance leaves the stack.
				m_closeCallbacks[instance] = onClose;
			}
			onOpen?.Invoke(instance);

			// Instant and ShowInstant skip the show transition; any other type awaits Show, so the
			// operation stays busy until the show ends.
			if(transitionType == TransitionType.Instant || transitionType == TransitionType.ShowInstant)
			{
				instance.ShowInstant();
			}
			else
			{
				await instance.Show(cancellationToken);
			}

			Log($"Push {typeof(T)}: Operation finished");
			NotifyScreenChanged();
			return instance;
		}

		private async Task ClearTask(bool instant, CancellationToken cancellationToken)
		{
			await m_currentOperation;
			await HideAllScreen(instant, cancellationToken);
			m_closeCallbacks.Clear();
		}

		/// <summary>
		/// Pops from the top and awaits each store in turn, so close callbacks run top to bottom.
		/// The single notification at the end raises CurrentScreenChanged with null.
		/// </summary>
		private async Task HideAllScreen(bool instant, CancellationToken cancellationToken)
		{
			while(m_screens.Count > 0)
			{
				var screen = m_screens.Pop();
				await this.StoreScreen(screen, instant, cancellationToken);
			}
			NotifyScreenChanged();
		}

		/// <summary>
		/// Example: stack A, B, C with C on top and SetScreen&lt;A&gt;: C and B are popped and
		/// stored, then A is found on top, gets onOpen and is returned with no push, show or
		/// notification. With no A in the stack, every screen is stored and T is pushed onto the
		/// empty stack.
		/// </summary>
		private async Task<T> SetScreenTask<T>(TransitionType transition, CancellationToken cancellationToken, Action<T> onOpen = null, Action onClose = null) where T : UIScreen
		{
			await m_currentOperation;

			while(m_screens.Count > 0)
			{
				if(m_screens.Peek() is T peekScreenAsType)
				{
					onOpen?.Invoke(peekScreenAsType);
					if(onClose != null)
					{
						m_closeCallbacks[peekScreenAsType] = onClose;
					}
					return peekScreenAsType;
				}
				var screen = m_screens.Pop();
				// Only Sequential awaits each store; with the other types the stores overlap.
				bool hideInstant = transition.IsHidePreviousInstant();
				Log($"Store screen {screen}:{transition}:{hideInstant}");
				var hideTask = this.StoreScreen(screen, hideInstant, cancellationToken);
				if(transition == TransitionType.Sequential)
				{
					await hideTask;
				}
			}

			return await this.PushTask(transition, onOpen, onClose, cancellationToken, false);
		}

		private async Task PopScreenTask(PopTransitionType transitionType, bool instant, bool notify, CancellationToken cancellationToken)
		{
			await m_currentOperation;

			// 다 내려갈때까지 기다린다
			var screen = m_screens.Pop();
			// Parallel goes on without waiting for the store, so the screen below can start
			// showing while this one is still leaving.
			if(transitionType == PopTransitionType.Parallel)
			{
				_ = this.StoreScreen(screen, instant, cancellationToken).UnityDebugCatch<Exception>();
			}
			else
			{
				await this.StoreScreen(screen, instant, cancellationToken);
			}

			if(m_screens.Count > 0)
			{
				if(notify)
				{
					NotifyScreenChanged();
				}
				// 계속 할게 남아있는 상황인데, 아래에 올라올 스크린이 아무 전이도 하지 않은 상황이라면
				if(!m_screens.Peek().IsShowing)
				{
					await m_screens.Peek().Show(cancellationToken);
				}
			}
		}

		private async Task PopBackToTask<TScreen>(bool instant, CancellationToken cancellationToken) where TScreen : UIScreen
		{
			await m_currentOperation;

			if(!this.IsOpen<TScreen>())
			{
				Debug.LogError($"No screen of type {typeof(TScreen).Name}");
				return;
			}

			// Example: stack A, B, C, D with D on top and PopBackTo<B>: pops receives D then C. C,
			// with more than one left, is hidden and stored instantly; D, the screen that was on
			// top, is stored last with the transition and awaited unless instant.
			var pops = new Stack<UIScreen>();

			// 다 내려가기
			while(!(this.CurrentScreen is TScreen))
			{
				pops.Push(m_screens.Pop());
			}

			while(pops.Count > 1)
			{
				var screen = pops.Pop();
				screen.HideInstant();
				_ = this.StoreScreen(screen, true, cancellationToken).UnityDebugCatch<Exception>();
			}
			if(pops.Count == 1)
			{
				var screen = pops.Pop();
				var task = this.StoreScreen(screen, instant, cancellationToken).UnityDebugCatch<Exception>();
				if(!instant)
				{
					await task;
				}
			}

			// Listeners are notified before the target is shown again.
			NotifyScreenChanged();
			
			// The non-instant Show gets the default token, so it is not tied to this operation's
			// cancellation.
			if(instant)
			{
				// 그냥 바로 보여주고
				m_screens.Peek().ShowInstant();
			}
			else
			{
				// 전이해서 보여주고
				await m_screens.Peek().Show(default);
			}
		}

		/// <summary>
		/// Runs the screen's onClose before handing it back to its container. Any exception,
		/// including one from the callback, is logged against the screen and not rethrown, so the
		/// loops that call this keep going.
		/// </summary>
		private async Task StoreScreen(UIScreen target, bool instant, CancellationToken cancellationToken)
		{
			try
			{
				var screenAction = target is WorldSpaceUIScreen ? m_worldSpaceContainer : m_screenContainer;
				
				if(m_closeCallbacks.TryGetValue(target, out Action closeCallback))
				{
					closeCallback?.Invoke();
					m_closeCallbacks.Remove(target);
				}
				await screenAction.Store(target, instant, cancellationToken);
			}
			catch(Exception ex)
			{
				Debug.LogException(ex, target);
			}
		}

		/// <summary>
		/// Starts true; this class only stores it and hands it out through IsBoostEnabled.
		/// </summary>
		private bool m_isBoostEnabled = true;

		public void SetBoostEnabled(bool enableBoost)
		{
			m_isBoostEnabled = enableBoost;
		}

		// ICancelHandler
		public void OnCancel(BaseEventData eventData)
		{
			// Ignored on an empty stack; otherwise the top screen runs its cancel checks and close
			// logic.
			if(m_screens.Count > 0)
			{
				m_screens.Peek().Cancel();
			}
		}

		public bool ScreenPointToRootCanvasPoint(Vector2 screenPoint, out Vector2 point)
		{
			// Converts through the UI camera into the root canvas's local space; false when the
			// point cannot be projected onto the canvas plane.
			return RectTransformUtility.ScreenPointToLocalPointInRectangle(m_rootCanvas.transform as RectTransform, screenPoint, m_uiCamera, out point);
		}

		#endregion // Implementation

		#region Unity Messages

		public void Update()
		{
			// Camera.main while any Cinemachine brain exists, else the current cinematic camera if
			// there is one, else null.
			Camera worldCam = null;

			// 시네머신 카운트로 카메라가 있는지를 판단한다.
			if(CinemachineCore.Instance.BrainCount > 0)
			{
				worldCam = Camera.main;
			}
			else if(Oblelin.Game.Cinematic.SlateCinematicCameraLogic.Current != null)
			{
				worldCam = Oblelin.Game.Cinematic.SlateCinematicCameraLogic.Current;
			}

			// 카메라가 있고, UI 카메라가 꺼져있으면 카메라로 렌더링
			// 카메라가 없으면 오버레이로 화면에 표시한다.
			m_uiCamera.enabled = worldCam == null;
			// An empty stack switches the root canvas to screen space overlay; any open screen
			// switches it to world space.
			m_rootCanvas.renderMode = m_screens.Count == 0 ? RenderMode.ScreenSpaceOverlay : RenderMode.WorldSpace;
		}

		#endregion // Unity Messages

		/// <summary>
		/// Order: the top screen's OnCurrent, OnScreenStackChanged on each stacked screen from top
		/// to bottom, CurrentScreenChanged (null on an empty stack), then the EventBus dispatch,
		/// skipped when the stack is empty.
		/// </summary>
		private void NotifyScreenChanged()
		{
			if(this.CurrentScreen != null)
			{
				this.CurrentScreen.OnCurrent();
			}

			foreach(var screen in Screens)
			{
				screen.OnScreenStackChanged();
			}

			CurrentScreenChanged?.Invoke(CurrentScreen);
			
			if(this.CurrentScreen != null)
			{
				EventBus.Dispatch<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, CurrentScreen);
			}
		}

		/// <summary>
		/// A non-null camera gets the UI layer added to its HDRP volume layers and removed from its
		/// culling mask; then the canvas uses it, and canvases and the root layout are rebuilt at
		/// once.
		/// </summary>
		private void SetWorldCamera(Camera camera)
		{
			if(camera != null)
			{
				var hdCamData = camera.GetComponent<HDAdditionalCameraData>();
				hdCamData.volumeLayerMask |= m_uiMask;
				camera.cullingMask &= ~m_uiMask.value;
			}
			m_rootCanvas.worldCamera = camera;
			Canvas.ForceUpdateCanvases();
			LayoutRebuilder.ForceRebuildLayoutImmediate(m_rootCanvas.transform as RectTransform);
		}

		/// <summary>
		/// The body is empty, so nothing is logged, though each call site still builds its
		/// interpolated string.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void Log(string log)
		{
		}
	}
}
